/*
 * Keeps an endless stage looping ahead of the camera. Start collects child Wave transforms and
 * turns humans, boxes, cannons, star generators, power stations and other enemies into inactive
 * "_source" templates, destroying the originals. On each Stage.EventEndlessLap, OnLap raises
 * difficulty values and, through UpdatedPositionOnLap, moves every template forward by
 * level_length and clones it there. CheckWaves pushes waves that fell behind the camera forward by
 * the same length and destroys tracked clones behind it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Rewired;

public class WaveLooper : MonoBehaviour {

	public MapLooper _Map;
	public Transform _CameraPivot;
	/// <summary>
	/// Distance along z behind _CameraPivot after which waves are moved and clones are destroyed.
	/// </summary>
	public float _WavesRefreshRange = 20;
	public bool _BezStrzelania;
	public int _PunktowNaSekunde;
	
	//on lap
	public float _DurabilityMultiplierNormalInc = 1.0f;
	public float _BulletsSpeedMultipierInc = 0.5f;
	public float _ScrollInc = 0.1f;
	public float _DamageMultiplierInc = 1.0f;
	public float _AggressivityScaleInc = 0.1f;
	public float _ScoreMultiplierInc = 1.0f;
	public float _StarsMultiplierInc = 1.0f;

	/// <summary>
	/// Loop length along z; it is still 0 during Start's first placement pass and is taken from
	/// _Map afterwards.
	/// </summary>
	float level_length;

	#region debug
	[Header("Debug")]
	public GameObject[] _Powerstations;
	public GameObject[] _Humans;
	public GameObject[] _Boxes;
	public GameObject[] _Towers;
	public GameObject[] _Enemies;
	public GameObject[] _StarGenerators;
	#endregion

	//geography
	List<Transform> waves = new List<Transform>();

    // to avoid memory leaks
    List<GameObject> garbage = new List<GameObject>();

	//dynamic points
	float points_timer = 0.0f;

	/// <summary>
	/// Maps each template to the component type it was gathered as; the type picks the box-specific
	/// step in UpdatedPositionOnLap.
	/// </summary>
	public Dictionary<GameObject, Type> m_vLoopObjects = new Dictionary<GameObject, Type>();

	/// <summary>
	/// Shared by all instances, reset in Start, and clamped to 0..1 in OnLap; listeners get each
	/// new value through FireRateChangedEvent.
	/// </summary>
	public static float _FireRateLerp = 0;
	public static event Action<float> FireRateChangedEvent;

	// Use this for initialization
	void Start () {
		_FireRateLerp = 0;
		TSingleton<GlobalGameData>.singleton.ResetTournament();

		Wave[] Waves = GetComponentsInChildren<Wave>(false);
		for(int i=0; i!=Waves.Length; i++) {
			waves.Add(Waves[i].transform);
		}

		_Humans = CreateLapObjects<Human>(GetComponentsInChildren<Human>(false));
		_Boxes = CreateLapObjects<EnemyBox>(GetComponentsInChildren<EnemyBox>(false));
		_Towers = CreateLapObjects<EnemyCannon>(GetComponentsInChildren<EnemyCannon>(false));
		_StarGenerators = CreateLapObjects<StarsGenerator>(GetComponentsInChildren<StarsGenerator>(false));
		_Powerstations = CreateLapObjects<PowerStation>(GetComponentsInChildren<PowerStation>(false));

		Enemy[] Enemies = GetComponentsInChildren<Enemy>(false);
		List<Enemy> EnemiesTmp = new List<Enemy>();
		foreach(Enemy e in Enemies)
		{
			// Destroy takes effect at the end of the frame, so the boxes and cannons already
			// templated above are still found here and must be skipped.
			if(e.GetType() != typeof(EnemyCannon) && e.GetType() != typeof(EnemyBox))
			{
				EnemiesTmp.Add(e);
			}
		}
		_Enemies = CreateLapObjects<Enemy>(EnemiesTmp.ToArray());

		Stage.EventEndlessLap += OnLap;
		InvokeRepeating("CheckWaves", 1, 2);

		//level straegy settings

		Player.singleton._BezStrzelania = _BezStrzelania;

		DialogConsoleStageFriendsToBeat.EventDialogActivated += EvDialogActivated;
		DialogConsoleSelectStage.EventStartInitializing += EvDialogSelectStageMobileStartInitializing;

		var iter = m_vLoopObjects.GetEnumerator();

		level_length = 0.0f;

		// With level_length at 0, each template stays put and a clone is made at its original
		// spot, in place of the destroyed original.
		while(iter.MoveNext())
		{
			UpdatedPositionOnLap(iter.Current.Key, iter.Current.Value);
		}

		level_length = _Map.GetEndlessStageLength();
	}

	GameObject[] CreateLapObjects<T>(MonoBehaviour[] tObjects) {
		List<GameObject> TmpObjects = new List<GameObject>();
		for(int i=0;i!=tObjects.Length;i++) 
		{
			bool bReparent = true;

			// Boxes with _Reparent unset are left in the scene as they are and are never looped.
			if( typeof(T) == typeof(EnemyBox) )
			{
				EnemyBox eneo = (EnemyBox)(object)tObjects[i];
				bReparent = eneo._Reparent;
			}
			if( bReparent ) 
			{
				GameObject obj = Instantiate(tObjects[i].gameObject);

				obj.name = tObjects[i].gameObject.name + "_source";

				obj.SetActive(false);

				TmpObjects.Add(obj);
				m_vLoopObjects.Add(obj, typeof(T));

				garbage.Add(tObjects[i].gameObject);
				Destroy(tObjects[i].gameObject);
			}
			
		}
		return TmpObjects.ToArray();
	}
	

	void OnDestroy()
	{
		DialogConsoleStageFriendsToBeat.EventDialogActivated -= EvDialogActivated;
		DialogConsoleSelectStage.EventStartInitializing -= EvDialogSelectStageMobileStartInitializing;
	}

	void OnDisable()
	{
		Stage.EventEndlessLap -= OnLap;
	}
	
	// Update is called once per frame
	void Update () {
		if( _BezStrzelania && Stage.singleton.isGameOver()==false ) {
			points_timer += Time.deltaTime;
			if(points_timer>=1.0f) {
				Stage.singleton.UpdateTimePoints(_PunktowNaSekunde);
				points_timer = 0.0f;
			}
		}
	}

	void CheckWaves() {

		for(int i=0; i!=waves.Count;i++) {
			
			// A negative dz means the wave is behind the pivot; with range 20, a wave at z 5 and
			// the pivot at z 30 give dz -25, so the wave jumps forward.
			float dz = waves[i].position.z - _CameraPivot.position.z;
			
			if(dz<-_WavesRefreshRange) 
			{
				waves[i].position += Vector3.forward * level_length;

				Wave wave = waves[i].GetComponent<Wave>();

				if(wave != null)
					wave.Reset();
			}
			
		}

        // Destroyed objects compare equal to null in Unity and are dropped first, so the distance
        // pass below reads only live objects.
        for (int i = garbage.Count - 1; i >= 0; i--)
        {
            if (garbage[i] == null)
                garbage.RemoveAt(i);
        }

        for (int i = garbage.Count - 1; i >= 0; i--) 
        { 
			float dz = garbage[i].transform.position.z - _CameraPivot.position.z;
			
			if(dz<-_WavesRefreshRange) {
                Destroy(garbage[i]);
                garbage.RemoveAt(i);
            }
        }
    }

    void OnLap() {
		TSingleton<StageParams>.singleton.DurabilityMultiplier += _DurabilityMultiplierNormalInc;
		// Set from the base each lap rather than accumulated, unlike the other multipliers.
		TSingleton<StageParams>.singleton.BulletsSpeedMultipier = TSingleton<StageParams>.singleton.BulletsSpeedMultipierBase + _BulletsSpeedMultipierInc;
		((GameCamera_Scrolling)TSingleton<GameCamera>.singleton).AddScrollSpeed(_ScrollInc);
		
		TSingleton<GlobalGameData>.singleton.TournamentDifficulty.damageMultiplier += _DamageMultiplierInc;
		// With an increment of 0.1, the value reaches 1 after ten laps and stays there.
		_FireRateLerp = Mathf.Clamp01(_FireRateLerp + _AggressivityScaleInc);

		if(FireRateChangedEvent != null)
			FireRateChangedEvent(_FireRateLerp);

		TSingleton<GlobalGameData>.singleton.TournamentDifficulty.scoreMultiplier += _ScoreMultiplierInc;
		TSingleton<GlobalGameData>.singleton.TournamentDifficulty.starsMultiplier += _StarsMultiplierInc;

		var iter = m_vLoopObjects.GetEnumerator();

		while(iter.MoveNext())
		{
			if(iter.Current.Key != null)
				UpdatedPositionOnLap(iter.Current.Key, iter.Current.Value);
		}
	}

	/// <summary>
	/// The template itself is moved before cloning, so offsets add up: after n laps it sits n times
	/// level_length past its start.
	/// </summary>
	private void UpdatedPositionOnLap(GameObject gameObject, Type type)
	{
		Vector3 new_position = gameObject.transform.position;
		new_position.z += level_length;
		gameObject.transform.position = new_position;

        // clon
        GameObject current_object = Instantiate(gameObject, new_position, gameObject.transform.localRotation);

        if (type == typeof(EnemyBox))
		{
			EnemyBox[] boxes = current_object.GetComponentsInChildren<EnemyBox>();
			foreach(EnemyBox box in boxes)
			{
				box.RandomizeBonus(false, false, false, false);
			}
		}
		
		// destroy all weapons attached to enemies...
		Weapon[] weapons = current_object.GetComponentsInChildren<Weapon>(true);
		// Weapons are searched with inactive children included, and only on the clone, not the
		// template.
		for(int j = 0; j < weapons.Length; j++)
		{
			if( weapons[j] != null && weapons[j].gameObject)
				Destroy(weapons[j].gameObject);
		}

		Transform model = current_object.transform;
		Enemy enemy_component = current_object.GetComponent<Enemy>();
		// The culling node gets the enemy's Model when there is one, otherwise the clone's root;
		// an existing node is re-initialised with its own bounds extents.
		if(enemy_component && enemy_component.Model)
			model = enemy_component.Model;

		CullingNode culling_node = current_object.GetComponent<CullingNode>();
		if(culling_node == null) {
			culling_node = current_object.AddComponent<CullingNode>();
			culling_node.Init(model, Vector3.one);
		} else
			culling_node.Init(null, culling_node._Bounds.extents);

        // Tracked so CheckWaves destroys the clone once it falls behind the camera.
        garbage.Add(current_object);
    }
	 
	private void EvDialogSelectStageMobileStartInitializing(DialogConsoleSelectStage coDialog)
	{
		CancelInvoke();
		enabled = false;
		gameObject.SetActive(false);
	}
	 
	private void EvDialogActivated()
	{
		CancelInvoke();
		enabled = false;
		gameObject.SetActive(false);
	}
}
