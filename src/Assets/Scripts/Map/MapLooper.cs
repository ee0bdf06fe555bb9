/*
 * Streams a level's tiles and the objects on them in and out around a scrolling camera, then loops
 * the boss tiles as a treadmill and lays the final tiles after the boss falls. Start gathers
 * renderers, particles, enemies and power stations from fixed scene roots and files each one under
 * a tile by its z, keyed in two per-tile dictionaries. The start event runs Init once, which hides
 * everything and begins a coroutine calling SetTiles every _UpdateInterval seconds. SetTiles
 * toggles tiles by distance and hands object visibility to ActivateTile and UpdateCulling. Those
 * defer each change through two pending lists, tested against the camera's up and down frustum
 * planes using cached SimpleBounds keyed by instance ID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Rewired;

public class MapLooper : MonoBehaviour
{
	[Header( "Main Camera" )]
	public Transform		_CameraTransform;
	
	[Header( "Tiles Setup" )]
	public Transform[]		_LevelTiles;
	public Transform[]		_BossTiles;
	/// <summary>
	/// Pushed 1000 units along z during setup, then placed behind the boss tiles when the boss is
	/// destroyed.
	/// </summary>
	public Transform[]		_FinalTiles;
	/// <summary>
	/// Level tiles show while their absolute z distance to the camera is below this; boss tiles
	/// wrap once they are this far behind it. Intro stages overwrite it every tick.
	/// </summary>
	public float			_ViewDistance;
	public Vector3			_BossTileTranslation;
	public Vector3			_FinalTilesTranslation;
	/// <summary>
	/// When set, or forced by QualityManager, attached scene objects are parented under their tile
	/// and the terrain root is deactivated.
	/// </summary>
	public bool				_ReparentTerrainObjects;

	[Header( "Debug" )]
	public bool				_DebugCulling;

	/// <summary>
	/// Latches when the last level tile first comes into range; m_Boss latches once that tile then
	/// leaves range, and SetTiles never returns to level mode.
	/// </summary>
	private bool						m_LastLevelTile = false;
	private bool						m_Boss = false;
	private List< Transform >			m_AllTiles;
	/// <summary>
	/// Objects here go through ActivateTile and its plane-deferred culling; terrain objects in the
	/// next dictionary are switched with SetActive directly.
	/// </summary>
	private Dictionary< GameObject, List< GameObject > >	m_SceneObjectsDictionary = new Dictionary< GameObject, List< GameObject > > ();
	private Dictionary< GameObject, List< GameObject > >	m_TerrainObjectsDictionary = new Dictionary< GameObject, List< GameObject > > ();
	private bool						m_bInitialized;
	private bool						m_bMissionStarted = false;
	private float						m_fBossTilesTargetScrollSpeed = 0f;
	private float						m_fBossTilesScrollSpeed = 0f;
	private float						m_fBossTilesScrollChangeVel = 0f;
	private float						m_fBossTilesScrollSmoothTime = 0f;
	private Bounds						m_CameraBounds;
	private GameCamera_Scrolling		m_coGameCamera;
	/// <summary>
	/// Read only in Awake to build the cached wait, so changing it later does not alter the
	/// coroutine interval.
	/// </summary>
	public float						_UpdateInterval = 1f;
	private GameObject					m_goTerrain;
	private GameObject					m_goWave;
	private WaitForSeconds				m_pDelayUpdateCulling;
	/// <summary>
	/// UpdateCulling indexes this without a ContainsKey check, so every object placed in either
	/// pending list needs an entry here.
	/// </summary>
	private SortedDictionary<int, SimpleBounds>	m_vSimpleBoundsDict = new SortedDictionary<int, SimpleBounds>();
	/// <summary>
	/// Objects that should be shown but whose min point has not yet crossed the up plane.
	/// </summary>
	private List<GameObject>			m_vDelayedActivate = new List<GameObject>();
	/// <summary>
	/// Active objects waiting for their max point to leave the positive side of the down plane
	/// before they are hidden; objects activated by UpdateCulling are added here.
	/// </summary>
	private List<GameObject>			m_vDelayedDeactivate = new List<GameObject>();
	private Plane						m_CameraUpPlane;
	private Plane						m_CameraDownPlane;

	#region Properties
	GameCamera_Scrolling CoGameCamera
	{
		get
		{
			if ( m_coGameCamera == null )
			{
				m_coGameCamera = ( GameCamera_Scrolling )TSingleton< GameCamera >.singleton;
			}
			return m_coGameCamera;
		}
	}
	#endregion

	#region MonoBehaviour Implementation
	void Awake()
	{
		// One WaitForSeconds is reused for every coroutine iteration instead of being allocated
		// each loop.
		m_pDelayUpdateCulling = new WaitForSeconds ( _UpdateInterval );

		// These three stay subscribed while the component is disabled; they are removed in
		// OnDestroy, and Disable also drops the dialog ones.
		Stage.EventBossDestroyed += BossDestroyedEvent;
		DialogGameOver.EventEndShowing += EvDialogGameOverEndShowing;
		DialogConsolePauseMenu.EventQuitStage+= EQuitStage;
	}

	void OnEnable()
	{
		Intro.EventIntroStarted += EvStartGame;
		Stage.EventStartGame += EvStartGame;
		Stage.EventGameOver += EvGameOver;
		Stage.EventQuitGame += EvQuitGame;
		ButtonGamePanelCollect.EventBtnNextPressed += EvQuitGame;
		CullingNode.EventCullingNodeCreated += EvCullingNodeCreated;
		CullingNode.EventCullingNodeRemoved += EvCullingNodeRemoved;
	}

	void OnDisable()
	{
		Intro.EventIntroStarted -= EvStartGame;
		Stage.EventStartGame -= EvStartGame;
		Stage.EventGameOver -= EvGameOver;
		Stage.EventQuitGame -= EvQuitGame;
		ButtonGamePanelCollect.EventBtnNextPressed -= EvQuitGame;
		CullingNode.EventCullingNodeCreated -= EvCullingNodeCreated;
		CullingNode.EventCullingNodeRemoved -= EvCullingNodeRemoved;
	}

	void setupTiles ()
	{
		// Scene objects are attached before the final tiles move, so they are filed by their
		// original positions.
		AttachSceneObjects();

		foreach ( Transform t in _FinalTiles )
		{
			Vector3 pos = t.position;
			pos.z += 1000.0f;
			t.position = pos;
			// The shifted tile's own z always passes the z plus 10 test, so it is filed under some
			// tile (given it is active in the hierarchy) and gets transform-based bounds of its
			// own.
			AttachObject( t.gameObject, t.position.z - 2.5f );
		}
	}

	void OnDestroy()
	{
		
		Stage.EventBossDestroyed -= BossDestroyedEvent;
		DialogGameOver.EventEndShowing -= EvDialogGameOverEndShowing;
		DialogConsolePauseMenu.EventQuitStage-= EQuitStage;
	}

	IEnumerator updateTiles ()
	{	
		// The flag is read after each wait, so clearing it in BossDestroyedEvent ends the loop
		// before the next SetTiles.
		while ( m_bMissionStarted )
		{
			SetTiles();
				
			yield return m_pDelayUpdateCulling;
		}
	}

	// Use this for initialization
	void Start ()
	{
		if(QualityManager._ForceReparentObjects)
		{
			_ReparentTerrainObjects = true;
		}
		
		// Dictionary.Add throws on a duplicate key, so a tile listed twice across these arrays
		// makes Start fail.
		m_AllTiles = new List< Transform >( _LevelTiles );
		foreach ( Transform t in _LevelTiles )
		{
			m_SceneObjectsDictionary.Add( t.gameObject, new List< GameObject >() );
			m_TerrainObjectsDictionary.Add( t.gameObject, new List< GameObject >() );
		}
		foreach ( Transform t in _BossTiles )
		{
			m_SceneObjectsDictionary.Add( t.gameObject, new List< GameObject >() );
			m_TerrainObjectsDictionary.Add( t.gameObject, new List< GameObject >() );
			m_AllTiles.Add( t );
		}
		foreach( Transform t in _FinalTiles )
		{
			m_SceneObjectsDictionary.Add( t.gameObject, new List< GameObject >() );
			m_TerrainObjectsDictionary.Add( t.gameObject, new List< GameObject >() );
			m_AllTiles.Add( t );
		}

		// Init can run from this Start, before any SetTiles, and ActivateTile needs these planes.
		m_CameraBounds = CoGameCamera.CameraBounds;
		m_CameraUpPlane = CoGameCamera.FrustrumUpPlane;
		m_CameraDownPlane = CoGameCamera.FrustrumDownPlane;
		setupTiles ();		

		// Tournament and intro stages wait for Intro or Stage to raise the start event; other
		// stages begin at once.
		if ( !GameSettings.IsSelectedTournamentStage && !Stage._IntroStage )
		{
			EvStartGame();
		}
	}

	void Update()
	{ 
		// Eases the speed toward its target, moving every boss tile back along z by speed times
		// deltaTime; at speed 10 and 0.02 s that is 0.2 units per frame. It stops once speed and
		// target differ by no more than Epsilon.
		if ( Mathf.Abs( m_fBossTilesTargetScrollSpeed - m_fBossTilesScrollSpeed ) > Mathf.Epsilon )
		{
			float fDelta = Time.deltaTime;
			m_fBossTilesScrollSpeed = Mathf.SmoothDamp( m_fBossTilesScrollSpeed, m_fBossTilesTargetScrollSpeed, ref m_fBossTilesScrollChangeVel, m_fBossTilesScrollSmoothTime );
			foreach( Transform tr in _BossTiles )
			{
				Vector3 vFinalPos = tr.position;
				vFinalPos.z -= m_fBossTilesScrollSpeed * fDelta;
				tr.position = vFinalPos;
			}
		}
	}
	#endregion

	#region Methods
	private void Init()
	{
		// Showing then hiding gets past showTile's activeSelf guard whatever the start state, so
		// every tile and object passes through ActivateTile and ends inactive.
		foreach( Transform t in m_AllTiles )
		{
			showTile( t.gameObject, true );
			showTile( t.gameObject, false );
		}

		// Objects that ActivateTile kept active because they were still above the down plane are
		// forced off, so play begins with everything hidden and SetTiles reveals what is in range.
		foreach ( GameObject go in m_vDelayedDeactivate )
		{
			go.SetActive( false );
		}
		m_vDelayedDeactivate.Clear();

		// Guards against starting a second coroutine.
		if ( !m_bMissionStarted )
		{
			m_bMissionStarted = true;
			StartCoroutine( updateTiles() );
		}
	}

	private void SetTiles()
	{
		// The camera moves between ticks, so the planes used by culling are re-read every time.
		m_CameraBounds = CoGameCamera.CameraBounds;
		m_CameraUpPlane = CoGameCamera.FrustrumUpPlane;
		m_CameraDownPlane = CoGameCamera.FrustrumDownPlane;
		float viewDistance = _ViewDistance;
		// View distance follows camera pitch: InverseLerp maps 45 to 80 degrees onto 0 to 1, and
		// Lerp maps that onto 58 down to 35. A pitch of 62.5 gives t 0.5 and distance 46.5;
		// eulerAngles runs 0 to 360, so a slightly negative pitch reads near 360 and clamps to 35.
		if(Stage._IntroStage)
		{
			Vector3 rot = _CameraTransform.rotation.eulerAngles;
			float tV = Mathf.InverseLerp(45.0f,80.0f, rot.x);
			viewDistance = _ViewDistance = Mathf.Lerp(58.0f,35.0f, tV );
		}
		if ( !m_Boss )
		{
			for ( int i = 0; i < _LevelTiles.Length; ++i )
			{
				// Signed distance, but the absolute value is compared, so tiles behind the camera
				// stay visible within the same range.
				float fDistanceToCamera = _LevelTiles[ i ].position.z - _CameraTransform.position.z;
	
				if ( Mathf.Abs( fDistanceToCamera ) < viewDistance )
				{
					showTile( _LevelTiles[ i ].gameObject, true );
					// The first time the last level tile comes into range the sub-stage advances
					// and all boss tiles are shown; the latch stops this from repeating on later
					// ticks.
					if ( i == _LevelTiles.Length - 1 )
					{
						if ( !m_LastLevelTile && WrecksManager.singleton )
						{
							WrecksManager.singleton.NextSubStage();
						}

						for ( int j = 0; j < _BossTiles.Length; ++j )
						{
							if ( !m_LastLevelTile )
							{
								showTile( _BossTiles[ j ].gameObject, true );
							}
						}

						m_LastLevelTile = true;
					}
				}
				else
				{
					showTile( _LevelTiles[ i ].gameObject, false );
					// The last level tile dropping out of range after having been seen switches to
					// boss mode and advances the sub-stage a second time.
					if ( i == _LevelTiles.Length - 1 && m_LastLevelTile )
					{
						m_Boss = true;

						if ( WrecksManager.singleton != null )
						{
							WrecksManager.singleton.NextSubStage();
						}
					}
				}
			}
		}
		else
		{
			for ( int i = 0; i < _BossTiles.Length; ++i )
			{
				Transform Tile = _BossTiles[ i ];
				if ( Tile )
				{
					if ( ( _CameraTransform.position.z - Tile.position.z ) > viewDistance )
					{
						// Jumps the tile past the others in local space, making an endless loop;
						// with 4 tiles and a translation of (0,0,50) it moves 200. A tile more
						// than one cycle behind only moves one step per tick.
						Tile.localPosition += _BossTileTranslation * _BossTiles.Length;
						
						// With 5 tiles the tile at index 2 triggers EndlessLoop, so it fires once
						// per full cycle; with 1 to 3 tiles index 0 is used.
						if ( i == (Mathf.Max ( 0, _BossTiles.Length - 3 )) ) 
						{
							Stage.singleton.EndlessLoop();
						}
						
						GameObject tileGo = Tile.gameObject;
						if ( m_TerrainObjectsDictionary.ContainsKey( tileGo ) )
						{
							List< GameObject > innerObjects = m_SceneObjectsDictionary[ tileGo ];
							for ( int j = 0; j < innerObjects.Count; ++j )
							{
								if ( innerObjects[ j ] != null )
								{
									innerObjects[ j ].SetActive( true );
								}
							}
						}
						
						// Objects with bounds on the wrapped tile get their bounds rebuilt at the
						// new position and are queued so they reappear once they reach the up
						// plane.
						if ( m_SceneObjectsDictionary.ContainsKey( tileGo ) )
						{
							List< GameObject > innerObjects = m_SceneObjectsDictionary[ tileGo ];
							for ( int j =  0; j < innerObjects.Count; ++j )
							{
								int iInstanceID = innerObjects[j].GetInstanceID();
								if(m_vSimpleBoundsDict.ContainsKey(iInstanceID))
								{
									m_vSimpleBoundsDict[iInstanceID].RefreshBounds();
									if ( !m_vDelayedActivate.Contains( innerObjects[ j ] ) )
									{
										m_vDelayedActivate.Add( innerObjects[ j ] );
									}
								}
							}
						}
					}
				}
			}
		}
		// Runs every tick in both level and boss mode.
		UpdateCulling();
	}
	
	private void UpdateCulling()
	{
		// Deactivation is processed before activation, so an object activated below is not tested
		// for hiding in the same tick. Both loops run backwards so RemoveAt does not skip entries;
		// null entries are skipped and stay in the list.
		for ( int i = m_vDelayedDeactivate.Count - 1; i >= 0; --i )
		{
			if ( m_vDelayedDeactivate[ i ] != null )
			{
				SimpleBounds coBounds = m_vSimpleBoundsDict[ m_vDelayedDeactivate[ i ].GetInstanceID() ];
				coBounds.RefreshBoundsAnimated();
				// Hidden once its max point is no longer on the positive side of the down plane.
				if ( !m_CameraDownPlane.GetSide( coBounds.MaxPos ) )
				{
					m_vDelayedDeactivate[ i ].SetActive( false );
					if ( coBounds.CoCullingNode != null )
					{
						coBounds.CoCullingNode.FireEventShown( false );
					}
					m_vDelayedDeactivate.RemoveAt( i );
				}
			}
		}
		for ( int i = m_vDelayedActivate.Count - 1; i >= 0; --i )
		{
			if ( m_vDelayedActivate[ i ] != null )
			{
				SimpleBounds coBounds = m_vSimpleBoundsDict[ m_vDelayedActivate[ i ].GetInstanceID() ];
				coBounds.RefreshBoundsAnimated();
				// Shown once its min point is on the positive side of the up plane, and moved to
				// the deactivate list so it is hidden again when it leaves.
				if ( m_CameraUpPlane.GetSide( coBounds.MinPos ) )
				{
					m_vDelayedActivate[ i ].SetActive( true );
					m_vDelayedDeactivate.Add( m_vDelayedActivate[ i ] );
					if ( coBounds.CoCullingNode != null )
					{
						coBounds.CoCullingNode.FireEventShown( true );
					}
					m_vDelayedActivate.RemoveAt( i );
				}
			}
		}
	}

	private void showTile( GameObject tile, bool show )
	{
		// A tile already in the requested state is a no-op, so calling this each tick neither
		// repeats work nor re-queues objects. The dictionary lookups throw for a GameObject that
		// is not one of the three tile arrays.
		if ( tile.activeSelf != show )
		{
			ActivateTile( tile, show );
			List< GameObject > innerObjects = m_SceneObjectsDictionary[ tile ];
			for ( int i = 0; i < innerObjects.Count; ++i )
			{
				if ( innerObjects[ i ] != null )
				{
					ActivateTile( innerObjects[ i ], show );
				}
			}

			innerObjects = m_TerrainObjectsDictionary[ tile ];
			for ( int i = 0; i < innerObjects.Count; ++i )
			{
				if ( innerObjects[ i ] != null )
				{
					innerObjects [ i ].SetActive( show );
				}
			}
		}
	}

	private void AttachObject( GameObject coGameObject, float fPosZ, Transform coPivotTransform = null )
	{
		// Inactive objects are never attached. Example with tiles at z 0, 100, 200: an object at
		// 105 fails 0+10, passes 100+10 and is filed under the tile at 100; anything past the last
		// tile's z plus 10 is not filed.
		if ( coGameObject.activeInHierarchy )
		{
			for ( int i = 0; i < m_AllTiles.Count; ++i )
			{
				Transform tr = m_AllTiles[ i ];
				if ( fPosZ <= tr.position.z + 10.0f )
				{
					int iInstanceID = coGameObject.GetInstanceID();
					// Bounds are created only once per instance ID; the pivot, when given, is
					// tracked instead of the object's own transform.
					if(!m_vSimpleBoundsDict.ContainsKey(iInstanceID))
					{
						Transform coSimpleBoundsTransform = coPivotTransform ? coPivotTransform : coGameObject.transform;
						SimpleBounds coNewBounds = new SimpleBounds( coSimpleBoundsTransform );
						m_vSimpleBoundsDict.Add( iInstanceID, coNewBounds );
					}
					m_SceneObjectsDictionary[ tr.gameObject ].Add( coGameObject );
					break;
				}
			}
		}
	}

	private void AttachTerrainObject( GameObject coGameObject, float fPosZ )
	{
		if ( coGameObject.activeInHierarchy )
		{
			for ( int i = 0; i < m_AllTiles.Count; ++i )
			{
				Transform tr = m_AllTiles[ i ];
				if ( fPosZ <= tr.position.z + 10.0f )
				{
					m_TerrainObjectsDictionary[ tr.gameObject ].Add( coGameObject );
					break;
				}
			}
		}
	}
	
	private void AttachObject( Renderer rend )
	{
		// Uses the renderer's world-space bounds minimum z as the object's position.
		AttachObject( rend.gameObject, rend.bounds.min.z  );
	}

	private void BossDestroyedEvent()
	{
		// Does nothing unless both boss and final tiles exist.
		if ( _BossTiles.Length > 0 && _FinalTiles.Length > 0 )
		{
			m_bMissionStarted = false;

			if ( WrecksManager.singleton )
			{
				WrecksManager.singleton.NextSubStage();
			}

			int iBossTilesLength = _BossTiles.Length;
			Transform[] arrBossTilesSorted = new Transform[ iBossTilesLength ];
			for ( int i = 0; i < iBossTilesLength; ++i )
			{
				arrBossTilesSorted[ i ] = _BossTiles[ i ];
			}
			
			// Exchange sort of the boss tiles by world z, nearest first.
			for ( int i = 0; i < iBossTilesLength; ++i )
			{
				for ( int j = i + 1; j < iBossTilesLength; ++j )
				{
					if ( arrBossTilesSorted[ j ].position.z < arrBossTilesSorted[ i ].position.z )
					{
						Transform trBuffer = arrBossTilesSorted[ i ];
						arrBossTilesSorted[ i ] = arrBossTilesSorted[ j ];
						arrBossTilesSorted[ j ] = trBuffer;
					}
				}
			}
			
			// One boss step in world units, scaled by this object's lossy scale; translation is in
			// local units for placement, while the frustum tests use world positions.
			Vector3 vBossTileAmount = Vector3.Scale ( transform.lossyScale, _BossTileTranslation );
			
			// If no tile is found out of view, the final tiles follow the farthest boss tile at
			// one step apart.
			Vector3 vOutTilePos = arrBossTilesSorted[ iBossTilesLength - 1 ].localPosition;
			bool bAllOut = false;
			
			for ( int i = 0; i < arrBossTilesSorted.Length; ++i )
			{
				Transform tr = arrBossTilesSorted[ i ];
				
				if ( bAllOut )
				{
					showTile( tr.gameObject, false );
				}
				else
				{
					// The first tile, ahead of the player, whose point half a step back is already
					// outside the frustum is hidden whole, and all tiles after it are hidden too.
					// With a step of (0,0,40) and the tile at local z 200, the first final tile
					// goes to 200.
					Vector3 vPos = tr.position - ( vBossTileAmount * 0.5f );
					if ( ( vPos.z > Player.singleton.Position.z ) && !TSingleton< GameCamera >.singleton.IsInsideFrustrum( vPos, 0f ) )
					{
						vOutTilePos = tr.localPosition - _BossTileTranslation;
						showTile( tr.gameObject, false );
						bAllOut = true;
					}
					else
					{
						vPos += ( vBossTileAmount * 0.5f );
						// Otherwise, if the tile's own point is ahead of the player and out of
						// view, the tile is halved in z, moved back a quarter step and its texture
						// halved. From z 200 the tile moves to 190 and the first final tile goes
						// to 220.
						if ( ( vPos.z > Player.singleton.Position.z ) && !TSingleton< GameCamera >.singleton.IsInsideFrustrum( vPos, 0f ) )
						{
							vOutTilePos = tr.localPosition - ( _BossTileTranslation * 0.5f );

							//hacky way, still some diff
							Vector3 trLocalScale = tr.localScale;
							trLocalScale.z *= 0.5f;
							tr.localScale = trLocalScale;

							tr.localPosition -= _BossTileTranslation * 0.25f;

							if ( tr.GetComponent< Renderer >() ) 
							{
								// Reading Renderer.material gives this renderer its own material
								// instance, so only this tile's texture scale changes.
								tr.GetComponent< Renderer >().material.SetTextureScale( "_MainTex", new Vector2( 1, 0.5f ) );
							}
							bAllOut = true;
						}
					}
				}
			}
			
			for( int i =0; i < _FinalTiles.Length; ++i )
			{
				// Final tile i sits i+1 steps after vOutTilePos, then is shown through normal
				// culling.
				_FinalTiles[ i ].localPosition = vOutTilePos + _BossTileTranslation * ( i + 1 );
				showTile( _FinalTiles[ i ].gameObject, true );
			}
		}
	}

	private void AttachRenderers( GameObject go )
	{
		if ( go )
		{
			MeshRenderer[] MeshRenderers = go.GetComponentsInChildren< MeshRenderer >();

			 foreach( Renderer renderer in MeshRenderers )
			{
				if(renderer.gameObject.activeInHierarchy && renderer.gameObject.activeSelf)
				{
					int iInstanceID = renderer.gameObject.GetInstanceID();
					// Mesh renderers get renderer-based bounds here first, so the transform
					// fallback in AttachObject is skipped for them.
					if(!m_vSimpleBoundsDict.ContainsKey(iInstanceID))
					{
						SimpleBounds coSimpleBounds = new SimpleBounds( renderer );
						m_vSimpleBoundsDict.Add(iInstanceID, coSimpleBounds );
					}
					AttachObject( renderer );
				}
			}

			 ParticleSystem[] Particles = go.GetComponentsInChildren< ParticleSystem >();
				foreach( ParticleSystem renderer in Particles )
				{
					
					int iInstanceID = renderer.gameObject.GetInstanceID();
					if(!m_vSimpleBoundsDict.ContainsKey(iInstanceID))
					{
						// Particle systems have no renderer bounds here; they get a
						// transform-based footprint of 2.5 by 2.5 and are filed at 2.5 before
						// their position.
						SimpleBounds coSimpleBounds = new SimpleBounds( renderer.transform );
						m_vSimpleBoundsDict.Add(iInstanceID, coSimpleBounds );
					}
					AttachObject( renderer.gameObject, renderer.transform.position.z - 2.5f  );
				}
		}
	}

	private void AttachTerrainRenderers( GameObject go )
	{
		if ( go )
		{
			MeshRenderer[] MeshRenderers = go.GetComponentsInChildren< MeshRenderer >();
			
			foreach( Renderer renderer in MeshRenderers )
			{
				if(renderer.gameObject.activeInHierarchy && renderer.gameObject.activeSelf)
				{
					AttachTerrainObject( renderer.gameObject, renderer.bounds.min.z );
				}
			}
			
			ParticleSystem[] Particles = go.GetComponentsInChildren< ParticleSystem >();
			foreach( ParticleSystem renderer in Particles )
			{
				AttachTerrainObject( renderer.gameObject, renderer.transform.position.z - 2.5f );
			}
		}
	}
	
	private void AttachSceneObjects()
	{
		// The terrain root is kept for reparenting and Disable even when its renderers are not
		// attached, which happens outside tournament stages.
		GameObject go = GameObject.Find( "/Terrain" );
		m_goTerrain = go;
		
		if ( go && GameSettings.IsSelectedTournamentStage )
		{
			AttachRenderers( go );
		}
		
		go = GameObject.Find( "/Assets_intro" );
		AttachRenderers( go );
		
		go = GameObject.Find( "/Bkg/Clouds" );
		AttachRenderers( go );
		
		go = GameObject.Find( "/Lights" );
		if ( go )
		{
			// Light components whose GameObject lacks a StageLight are destroyed before the light
			// objects' renderers are attached.
			Light[] lights = go.GetComponentsInChildren< Light >() ;
			foreach ( Light light in lights ) 
			{
				StageLight lightTemp = light.gameObject.GetComponent< StageLight >();
				if ( lightTemp == null )
				{
					Destroy ( light );
				}
			}

			AttachRenderers( go );
		}
		
		go = GameObject.Find( "/Bkg/Overlay" );
		AttachRenderers( go );

		bool animatedVegetation = true;
		if (QualityManager._Selected != null) {
			animatedVegetation = QualityManager._Selected.AnimatedVegetation;
		}

		// Only objects attached so far are reparented; Wave objects below and the final tiles in
		// setupTiles are attached later and stay where they are.
		if(_ReparentTerrainObjects)
		{
			foreach ( KeyValuePair< GameObject, List< GameObject > > pair in m_SceneObjectsDictionary )
			{
				GameObject parent = pair.Key;
				GameObject[] children = pair.Value.ToArray();
				if(_ReparentTerrainObjects)
				{
					foreach ( GameObject child in children )
					{
						child.transform.parent = parent.transform;
					}
				}
			}

			if ( m_goTerrain )
			{
				m_goTerrain.SetActive( false );
			}
		}

		go = GameObject.Find( "/Wave" );
		m_goWave = go;
		
		if( go )
		{
			Enemy[] aEnemies = go.GetComponentsInChildren<Enemy>();
			foreach( Enemy coEnemy in aEnemies )
			{
				if( coEnemy.Model )
				{
					bool bAtachModel = true;
					if(coEnemy.transform.parent)
					{
						// An enemy under a CullingNode is linked to it; when that node deactivates
						// simultaneously the enemy is not attached on its own, leaving the node in
						// control.
						CullingNode coCullingNode = coEnemy.transform.parent.gameObject.GetComponent<CullingNode>();
						if ( coCullingNode != null )
						{
							coEnemy.SetCullingNode( coCullingNode );
							bAtachModel = !coCullingNode._DeactivateSimultaneously;
						}
					}
					if(bAtachModel)
					{
						// Bounds follow the enemy's Model transform, and the enemy is filed at 2.5
						// before the model's z.
						AttachObject( coEnemy.gameObject, coEnemy.Model.position.z - 2.5f, coEnemy.Model );
					}
				}
			}

			{
				PowerStation[] aPowerStations = go.GetComponentsInChildren<PowerStation>();
				if( aPowerStations != null )
				{
					for ( int i = 0; i < aPowerStations.Length; i++ )
					{
						aPowerStations[ i ].Init();
					}
					AttachGameObjects( aPowerStations );
				}
			}

			{
				PowerStation_Cargo[] aPowerStations = go.GetComponentsInChildren<PowerStation_Cargo>();
				if( aPowerStations != null )
				{
					for ( int i = 0; i < aPowerStations.Length; i++ )
					{
						aPowerStations[ i ].Init();
					}
					AttachGameObjects( aPowerStations );
				}
			}
		}
	}

	private void AttachGameObjects( MonoBehaviour[] tObjects )
	{
		foreach ( MonoBehaviour gm in tObjects )
		{
			AttachObject( gm.gameObject, gm.transform.position.z - 2.5f );
		}
	}

	private void SetBossLoopScrollSpeed( float[] param )
	{
		// param[0] is the target boss scroll speed in units per second and param[1] the SmoothDamp
		// time, so the array needs at least two values.
		m_fBossTilesTargetScrollSpeed = param[ 0 ];
		m_fBossTilesScrollSmoothTime = param[ 1 ];
	}
	
	private void DisableScroll()
	{
		// Only a forward-moving loop is eased to a stop, over a smooth time of one second.
		if ( m_fBossTilesScrollSpeed > 0 )
		{
			m_fBossTilesTargetScrollSpeed = 0f;
			m_fBossTilesScrollSmoothTime = 1f;
		}
	}
	#endregion

	#region Events
	private void EvStartGame()
	{
		// Both Intro and Stage raise start events, so this latch keeps Init to a single run.
		if ( !m_bInitialized ) 
		{
			m_bInitialized = true;
			Init();
		}
	}

	private void EvGameCompleted()
	{
		DisableScroll();
	}

	private void EvGameOver()
	{
		DisableScroll();
	}

	private void EvQuitGame()
	{
		DisableScroll();
	}

	void EvCullingNodeCreated( GameObject go, CullingNode coCullingNode )
	{
		// The node is queued so UpdateCulling shows it when it reaches the up plane; its bounds
		// are added below unless an entry already exists.
		if(!m_vDelayedActivate.Contains( go ) )
		{
			m_vDelayedActivate.Add( go ) ;
		}
		if(!m_vSimpleBoundsDict.ContainsKey(go.GetInstanceID()))
		{
			// handle children objdets
			SortedDictionary<int, SimpleBounds>.Enumerator coBoundsEnumerator = m_vSimpleBoundsDict.GetEnumerator();
			Transform coTransform = go.transform;
			List<GameObject> vObjectsToRemove = new List<GameObject>();
			while(coBoundsEnumerator.MoveNext())
			{
				if(!GameSettings.IsSelectedTournamentStage)
				{
					if((coBoundsEnumerator.Current.Value != null) && (coBoundsEnumerator.Current.Value.CoTransform != null))
					{
						if(coBoundsEnumerator.Current.Value.CoTransform.IsChildOf(coTransform))
						{
							// Nodes that deactivate simultaneously take their children out of
							// culling: the children are forced active, dropped from both pending
							// lists and later from the bounds map. Otherwise the children become
							// animated and are refreshed every culling tick.
							if(coCullingNode._DeactivateSimultaneously)
							{
								GameObject coBoundsGameObject = coBoundsEnumerator.Current.Value.CoGameObject;
								if(m_vDelayedActivate.Contains(coBoundsGameObject))
								{
									coBoundsGameObject.SetActive(true);
									m_vDelayedActivate.Remove(coBoundsGameObject);
								}

								if(m_vDelayedDeactivate.Contains(coBoundsGameObject))
								{
									coBoundsGameObject.SetActive(true);
									m_vDelayedDeactivate.Remove(coBoundsGameObject);
								}
								vObjectsToRemove.Add(coBoundsGameObject);
							}
							else
							{
								coBoundsEnumerator.Current.Value.Animated = true;
							}
						}
					}
				}
			}
			
			// Removal happens after enumeration, because changing a SortedDictionary while
			// enumerating it throws.
			foreach(GameObject go2 in vObjectsToRemove)
			{
				int iInstanceID = go2.GetInstanceID();
				if(m_vSimpleBoundsDict.ContainsKey(iInstanceID))
				{
					m_vSimpleBoundsDict.Remove(iInstanceID);
				}
			}

			// create my bounds
			SimpleBounds coNewBounds = new SimpleBounds( coCullingNode );
			m_vSimpleBoundsDict.Add( go.GetInstanceID(), coNewBounds );
		}
	}

	void EvCullingNodeRemoved( GameObject go )
	{
		// Clears every reference so UpdateCulling never looks up bounds that no longer exist.
		if(m_vDelayedActivate.Contains( go ) )
		{
			m_vDelayedActivate.Remove( go ) ;
		}
		if(m_vDelayedDeactivate.Contains( go ) )
		{
			m_vDelayedDeactivate.Remove( go ) ;
		}
		int iInstanceID = go.GetInstanceID();
		if(m_vSimpleBoundsDict.ContainsKey(iInstanceID))
		{
			m_vSimpleBoundsDict.Remove( iInstanceID ) ;
		}
	}
	#endregion

	#region Public Methods
	public float GetEndlessStageLength()
	{
		// World z span from the first level tile to the last boss tile in array order; it changes
		// as boss tiles wrap and throws if either array is empty.
		return _BossTiles[_BossTiles.Length - 1].transform.position.z - _LevelTiles[0].transform.position.z;
	}
	#endregion

	#region Private Methods
	void ActivateTile( GameObject tile, bool bActive)
	{
		int iInstanceID = tile.GetInstanceID();
		// Objects without bounds are switched at once. With bounds, hiding is held back while the
		// max point is still on the positive side of the down plane, and showing is held back
		// until the min point is on the positive side of the up plane. The held object is queued
		// for UpdateCulling to finish the change.
		if ( m_vSimpleBoundsDict.ContainsKey( iInstanceID ) )
		{
			if ( tile.activeSelf && !bActive )
			{
				SimpleBounds coBounds = m_vSimpleBoundsDict[ iInstanceID ];
				bActive = m_CameraDownPlane.GetSide( coBounds.MaxPos );
				if ( bActive && !m_vDelayedDeactivate.Contains( tile ) )
				{
					m_vDelayedDeactivate.Add( tile );
				}
			}
			else if ( !tile.activeSelf && bActive )
			{
				SimpleBounds coBounds = m_vSimpleBoundsDict[ iInstanceID ];
				bActive = m_CameraUpPlane.GetSide( coBounds.MinPos );
				if ( !bActive && !m_vDelayedActivate.Contains( tile ) )
				{
					m_vDelayedActivate.Add( tile );
				}
			}
		}

		tile.SetActive( bActive );
	}
	#endregion

	#region Dialog game over Events
	private void EvDialogGameOverEndShowing()
	{
		// Disable unsubscribes both dialog handlers, so only the first of these events acts;
		// OnDestroy removing them again is harmless.
		Disable();
	}

	private void EQuitStage()
	{
		Disable();
	}
	#endregion
	#region Debug
	void OnDrawGizmos()
	{
		if(_DebugCulling)
		{
			Color coCol = Color.yellow;
			coCol.a = 0.25f;
			Gizmos.color = coCol;
			// Pending activations are drawn in yellow, pending deactivations in magenta, with
			// spheres at the min and max points used by the plane tests.
			foreach ( GameObject go in m_vDelayedActivate )
			{
				int iGoID = go.GetInstanceID();
				if(m_vSimpleBoundsDict.ContainsKey( iGoID ))
				{
					SimpleBounds coBounds = m_vSimpleBoundsDict[ iGoID ];
					Gizmos.DrawWireCube( coBounds.Position + coBounds.Center, coBounds.Extents * 2f );
					Gizmos.DrawSphere( coBounds.MinPos, 0.25f );
					Gizmos.DrawSphere( coBounds.MaxPos, 0.25f );
				}
			}
			coCol = Color.magenta;
			coCol.a = 0.25f;
			Gizmos.color = coCol;
			foreach ( GameObject go in m_vDelayedDeactivate )
			{
				int iGoID = go.GetInstanceID();
				if(m_vSimpleBoundsDict.ContainsKey( iGoID ))
				{
					SimpleBounds coBounds = m_vSimpleBoundsDict[ iGoID ];
					Gizmos.DrawWireCube( coBounds.Position + coBounds.Center, coBounds.Extents * 2f  );
					Gizmos.DrawSphere( coBounds.MinPos, 0.25f );
					Gizmos.DrawSphere( coBounds.MaxPos, 0.25f );
				}
			}
		}
	}

	private void Disable()
	{
		DialogGameOver.EventEndShowing-= EvDialogGameOverEndShowing;
		DialogConsolePauseMenu.EventQuitStage-= EQuitStage;
		// Tiles are hidden through showTile, then anything still held active is forced off and
		// both pending lists are emptied.
		foreach ( Transform t in m_AllTiles )
		{
			if(t && t.gameObject)
			{
				showTile( t.gameObject, false );
			}
		}

		foreach ( GameObject go in m_vDelayedDeactivate )
		{
			if ( go )
			{
				go.SetActive( false );
			}
		}
		m_vDelayedDeactivate.Clear();
		m_vDelayedActivate.Clear();

		if ( m_goWave )
		{
			m_goWave.SetActive( false );
		}
		
		if ( m_goTerrain )
		{
			m_goTerrain.SetActive( false );
		}
		// Stops Update and triggers OnDisable, which drops the start, game-over and culling-node
		// handlers.
		enabled = false;
	}
	#endregion
	#region Inner classes


	/// <summary>
	/// Caches two points on the bottom face of an object's box for the frustum plane tests;
	/// Position, Center and Extents are also kept for the gizmos.
	/// </summary>
	public class SimpleBounds
	{
		Renderer		m_coRenderer;
		Transform		m_coTransform;
		Vector3			m_vMinPos;
		Vector3			m_vMaxPos;

		CullingNode		m_coCullingNode;
		Vector3			m_vPosition;
		Vector3			m_vCenter;
		Vector3			m_vExtents;
		bool			m_bAnimated;

		GameObject		m_coGameObject;

		public SimpleBounds( Renderer coRenderer )
		{
			m_coGameObject = coRenderer.gameObject;
			m_coRenderer = coRenderer;
			m_coTransform = coRenderer.transform;
			RefreshBounds();
		}

		/// <summary>
		/// Gives a flat 2.5 by 2.5 footprint around the transform, marked animated so it follows a
		/// moving object.
		/// </summary>
		public SimpleBounds( Transform coTransform )
		{
			m_coGameObject = coTransform.gameObject;
			m_coTransform = coTransform;
			m_vCenter = Vector3.zero;
			m_vExtents = new Vector3( 2.5f, 0.0f, 2.5f );
			m_bAnimated = true;
			RefreshBounds();
		}

		public SimpleBounds( CullingNode coCullingNode )
		{
			m_coGameObject = coCullingNode.gameObject;
			m_coCullingNode = coCullingNode;
			m_coTransform = coCullingNode.Pivot;
			m_vCenter = coCullingNode.Center;
			m_vExtents = coCullingNode.Extents;
			m_bAnimated = true;
			RefreshBounds();
		}

		public Vector3 Position
		{
			get
			{
				return m_vPosition;
			}
		}

		public Vector3 Center
		{
			get
			{
				return m_vCenter;
			}
		}

		public Vector3 Extents
		{
			get
			{
				return m_vExtents;
			}
		}

		public Vector3 MinPos
		{
			get
			{
				return m_vMinPos;
			}
		}

		public Vector3 MaxPos
		{
			get
			{
				return m_vMaxPos;
			}
		}

		public CullingNode CoCullingNode
		{
			get
			{
				return m_coCullingNode;
			}
		}

		public bool Animated
		{
			get
			{
				return m_bAnimated;
			}
			set
			{
				m_bAnimated = value;
			}
		}

		public Transform CoTransform
		{
			get
			{
				return m_coTransform;
			}
		}

		public GameObject CoGameObject
		{
			get
			{
				return m_coGameObject;
			}
		}

		public void RefreshBoundsAnimated()
		{
			// Called every culling tick; non-animated bounds keep their last values until
			// RefreshBounds is called directly.
			if ( m_bAnimated )
			{
				RefreshBounds();
			}
		}

		public void RefreshBounds()
		{
			if ( m_coRenderer )
			{
				Bounds bounds = m_coRenderer.bounds;
				// MaxPos takes MinPos's y, so both points lie on the bottom face; center (0,1,10)
				// with extents (2,1,3) gives min (-2,0,7) and max (2,0,13).
				m_vMinPos = m_vMaxPos = bounds.center;
				m_vMinPos -= bounds.extents;
				m_vMaxPos += bounds.extents;
				m_vMaxPos.y = m_vMinPos.y;
			}
			else if ( m_coTransform )
			{
				// Transform-based bounds are rebuilt from the current position plus Center, plus
				// or minus Extents.
				m_vPosition = m_coTransform.position;
				m_vMinPos = m_vMaxPos = m_vPosition + m_vCenter;
				m_vMinPos -= m_vExtents;
				m_vMaxPos += m_vExtents;
				m_vMaxPos.y = m_vMinPos.y;
			}
		}
	}
	#endregion
}
