/*
 * Singleton holding the gameplay camera's state: Awake caches this transform, the pivot, the
 * inverse rotation, the raycast camera and the starting field of view, and it hooks Stage and
 * resolution events that OnDestroy releases. Many queries return fixed permissive answers that
 * derived classes can override. Geometry helpers project points from the camera onto the y = 0
 * plane and clamp them to the screen.
 */
using UnityEngine;

/// <summary>
/// Class which manages camera behaviour in game mode (vertical scroll)
/// </summary>

public class GameCamera : TSingleton<GameCamera>
{
	#region TYPES

	public class ColliderTarget
	{
		public Transform transform;
		public Collider collider;

		public ColliderTarget(Transform transform, Collider collider)
		{
			this.transform = transform;
			this.collider = collider;
		}
	}

	public static event System.Action<bool> EventGameCameraEnabled;

	#endregion

	#region PUBLIC INTERFACE

	//Transform that camera focus
	public Transform _Pivot;

	/// <summary>
	/// Awake substitutes this transform when _Pivot is unset, so reading this before Awake throws.
	/// </summary>
	public Vector3 PivotPosition { get {return _Pivot.position;} }

	//camera position
	public Vector3 Position {
		get { return m_coTransform.position; }
		set { m_coTransform.position = value; }
	}

	//camera position
	public Vector3 LocalPosition {
		get { return m_coTransform.localPosition; }
		set { m_coTransform.localPosition = value; }
	}

	public virtual int FastPos
	{
		get { return 0; }
	}

	public virtual Vector3 PositionPrzyklejona 
	{
		get { return Position; }
	}

	//camera rotation
	public Quaternion Rotation {
		get { return m_coTransform.rotation; }
	}

	//inverse camera rotation
	public Quaternion InverseRotation {
		// Captured once in Awake, so later rotation of this transform is not reflected here.
		get { return m_qInverseRotation; }
	}

	//real camera position
	public Vector3 CameraPosition { 
		get { return MainCameraTransform.position; }
		set { MainCameraTransform.position = value; }
	}

	//camera raycasting position
	public static Camera CoRaycastCamera {
		// Static and assigned from _MainCamera in Awake, so if several instances wake, the last
		// one sets it.
		get { return m_coRaycastCamera; }
	}

	[HideInInspector]
	public float cameraFogOffset;

	[Header("Cameras")]
	public Camera _MainCamera;

	//main camera component
	public Camera MainCamera {
		get { return _MainCamera; }
	}

	//main camera transform
	public Transform MainCameraTransform {
		get {
			if (m_coMainCameraTransform == null)
				m_coMainCameraTransform = _MainCamera.transform;

			return m_coMainCameraTransform;
		}
	}

	public Transform CoTransform { get {return m_coTransform;} }

	//camera vertical scroll override
	public virtual float ScrollSpeedUp { get { return 0.0f; } set{} }

	//offset of camera from its original position
	public Vector3 CameraOffset { get { return m_vCameraOffset; } }

	//camera scroll speed vector
	public static Vector3 ScrollSpeed { get { return m_vScrollSpeed; } }

    public Vector2 MainPlaneMinMaxZ { get { return m_vMainPlaneMinMaxZ; } }

    #endregion

    #region IMPLEMENTATION

    protected float m_fFovChangeSmoothTime = 0.5f;

    #region SINGLETON INTERFACE

    /// <summary>
    /// Runs the base singleton Awake first; the Stage handlers registered here are removed in
    /// OnDestroy.
    /// </summary>
    protected override void Awake()
	{
		base.Awake();

		var sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        m_vMainPlaneMinMaxZ = new Vector2(-100f, 100f);

		m_coTransform = transform;

		if (!_Pivot)
			_Pivot = m_coTransform;

		//cache inverse camera rotation
		m_qInverseRotation = Quaternion.Inverse(m_coTransform.rotation);

		m_coRaycastCamera = _MainCamera;

		//set starting Fov
		m_fStartFOV = m_fCurrentFOV = _MainCamera.fieldOfView;
		m_fTargetFOV = m_fStartFOV;

		//cache current size of the screen
		m_vScreenSize = new Vector2(ScreenManager.Width, ScreenManager.Height);

		// For example, selected stage 2 in a scene named Stage_0 still starts enabled; otherwise
		// Update waits for EvStartGame.
		enabled = GameSettings.SelectedStage == 0 || sceneName == "Stage_0";

		Stage.EventStartGame += EvStartGame;
		Stage.EventGameOver += EvGameOver;
		Stage.EventStageCompleted += EvGameOver;
		Stage.EventQuitGame += EvQuitGame;
		Stage.EventCleanupStage += EvCleanupStage;

		ScreenManager.ResolutionChangedEvent += EvResolutionChanged;
	}

	/// <summary>
	/// Outside the intro stage, this forces a far clip of at least 40 and a field of view of 35,
	/// while m_fStartFOV keeps the value cached in Awake.
	/// </summary>
	protected override void SingletonStart()
	{
		base.SingletonStart();

		m_bBonusStage = Stage.singleton._BonusStage;

		if (!Stage._IntroStage)
		{
			_MainCamera.farClipPlane =  Mathf.Max(40f, _MainCamera.farClipPlane);
			_MainCamera.fieldOfView = 35f;
		}
	}

	private void Grab()
	{
		string szFilename = "grab_" + m_nCameraLicznik.ToString("0000") + (string)".png";
		m_nCameraLicznik++;
		Application.CaptureScreenshot(szFilename, 2);
	}

	protected override void OnDestroy()
	{
		Stage.EventStartGame -= EvStartGame;
		Stage.EventGameOver -= EvGameOver;
		Stage.EventStageCompleted -= EvGameOver;
		Stage.EventQuitGame -= EvQuitGame;
		Stage.EventCleanupStage -= EvCleanupStage;

		ScreenManager.ResolutionChangedEvent -= EvResolutionChanged;

		base.OnDestroy();
	}

	#endregion

	protected virtual void Update()
	{
		Vector3 playerPosition = Player.singleton.Position;

		//X - camera pan
		if (Time.deltaTime > 0.01f && !m_bGameOver)
		{
			// Pans toward half the sum of the player, camera, move target and offset x, e.g. 2, 0,
			// 1 and 0 give 1.5, reached fully at time scale 1; the pan is skipped for frames of
			// 0.01 s or less and after game over.
			playerPosition.x = Mathf.Lerp(playerPosition.x,
				(playerPosition.x + this.Position.x + Player.singleton.MoveTarget.x + Player.singleton.MoveTargetOffset.x) * 0.5f, Mathf.Clamp01(Time.timeScale));
		}

		Vector3 vViewportPosition = _MainCamera.WorldToViewportPoint(playerPosition);
	}

	public virtual int DistanceToFastPos(float distance)
	{
		return 0;
	}

	public virtual bool IsVisible(Vector3 point)
	{
		return true;
	}

	public virtual bool IsInsideFrustrum(Vector3 point, float radius,bool wide = false) 
	{
		return true;
	}

	public virtual bool IsInsideBox(Vector3 point)
	{
		return true;
	}

	public virtual bool IsInsideBox(Vector3 point, float radius, float fOffset = 0f)
	{
		return true;
	}

	public virtual bool IsBehindPlayer (Vector3 point, float radius) {
		return false;
	}

	/// <summary>
	/// Follows the line from the camera through pos down to y = 0, e.g. camera (0,10,0) and pos
	/// (1,5,0) give (2,0,0); pos must differ from the camera in height, because that difference is
	/// a divisor.
	/// </summary>
	public Vector3 GetMainPlanePosition(Vector3 pos)
	{
		Vector3 vCameraToPos = MainCameraTransform.position - pos;

		Vector3 posProj = new Vector3(pos.x - pos.y / vCameraToPos.y * vCameraToPos.x, 0f,
			pos.z - pos.y / vCameraToPos.y * vCameraToPos.z);

		return posProj;
	}

	public static Vector3 GetMainPlanePosition(Vector3 cameraPos, Vector3 pos)
	{
		Vector3 cameraToPos = cameraPos - pos;
		
		Vector3 posProj = new Vector3(pos.x - pos.y / cameraToPos.y * cameraToPos.x, 0f,
		                              pos.z - pos.y / cameraToPos.y * cameraToPos.z);
		
		return posProj;
	}

	public static float GetFastPosWaterOffset(Vector3 pos) 
	{
		{
			// Below -5.9 it returns the depth past that level times m_fFastPosAlpha, e.g. y -7.9
			// with alpha 0.5 gives -1; with the initial alpha of 0 every result is 0.
			if (pos.y < -5.9f)
				return (pos.y + 5.9f) * m_fFastPosAlpha;
		}

		return 0f;
	}

	public static float GetFastPosOffset(Vector3 pos)
	{
		{
			if (pos.y < 0f)
				return pos.y * m_fFastPosAlpha;
		}

		return 0f;
	}

	#region DEPTH CLAMPING

	/// <summary>
	/// Clamps item position to safe depth area to fit on screen
	/// </summary>
	public Vector3 ClampScreenPosition(Vector3 pos)
	{
		return ClampScreenPosition(pos, 0.02f);
	}

	public Vector3 ClampScreenPosition(Vector3 pos, float margin)
	{
		Vector3 vCameraToPos = MainCameraTransform.position - pos;

		Vector3 posProj = new Vector3(pos.x - pos.y / vCameraToPos.y * vCameraToPos.x, 0f,
			pos.z - pos.y / vCameraToPos.y * vCameraToPos.z);

		Vector3 screenPos = GameCamera.CoRaycastCamera.WorldToScreenPoint(posProj);

		Rect r = CoRaycastCamera.rect;
		// Horizontal limits come from the raycast camera's viewport rect in Screen.width pixels,
		// e.g. a full rect on a 1000-pixel screen with margin 0.02 clamps x to 20..980; vertical
		// limits use ScreenManager.Height.
		float xMargin = r.width * Screen.width * margin;
		float xmin = r.min.x * Screen.width;
		float xmax = r.max.x * Screen.width;

		screenPos.x = Mathf.Clamp(screenPos.x, xmin + xMargin, xmax - xMargin);
		screenPos.y = Mathf.Clamp(screenPos.y, ScreenManager.Height * margin, ScreenManager.Height * (1f - margin));

		// The screen z from the forward conversion holds the depth, so converting back lands near
		// the projected point; y is then forced to 0.
		posProj = GameCamera.CoRaycastCamera.ScreenToWorldPoint(screenPos);
		posProj.y = 0f;

		return posProj;
	}

	//smarter version for stars movement
	public Vector3 ClampStarsPosition(Vector3 pos) 
	{
		pos.y = 0;
		Vector3 newPos = this.ClampScreenPosition(pos);

		// The result's z never drops below the input's, so clamping can only push a point toward
		// +z.
		newPos.z = Mathf.Max(pos.z, newPos.z);
		newPos.y = 0;

		return newPos;
	}


	#endregion

	public virtual Vector3 FixPopupVelocity(Vector3 position, Vector3 velocity, float margin)
	{
		return velocity;
	}

	/// <summary>
	/// bEnable gives audio to the main camera and otherwise to the GUI camera, while bCutscene
	/// silences both; the GUI camera clears only depth when the game camera or a cutscene shows,
	/// and otherwise paints black. bSceneObjects also toggles this GameObject.
	/// </summary>
	public virtual void EnableCameras(bool bEnable = true, bool bSceneObjects = true, bool bCutscene = false)
	{
		_MainCamera.enabled = bEnable;

		//disable or enable all objects depending on camera
		if (bSceneObjects)
			gameObject.SetActive(bEnable);

		//disable this camera's listener
		_MainCamera.GetComponent<AudioListener>().enabled = bEnable && !bCutscene;

		//enable nor disable gui camera's listener
		GUICamera.singleton.gameObject.GetComponent<AudioListener>().enabled = !bEnable && !bCutscene;

		if (bEnable || bCutscene)
		{
			GUICamera.singleton._GUICamera.clearFlags = CameraClearFlags.Depth;
		}
		else
		{
			GUICamera.singleton._GUICamera.backgroundColor = Color.black;
			GUICamera.singleton._GUICamera.clearFlags = CameraClearFlags.Color;
		}

		if (EventGameCameraEnabled != null)
		{
			EventGameCameraEnabled(bEnable);
		}
	}

	public virtual void CleanupScene()
	{
		Destroy(this.gameObject);
	}

	public void SetFov(float fTargetFOV, float fTime, float fSmoothTime)
	{
		// Mathf.Lerp clamps fTime to 0..1, and a result is kept only if it is not above the
		// current target, e.g. start 60 and target 40 at time 0.5 give 50, kept when the target is
		// 55; a later 52 is rejected.
		float fCurrentFOV = Mathf.Lerp(m_fStartFOV, fTargetFOV, fTime);
		if(fCurrentFOV <= m_fTargetFOV + Mathf.Epsilon)
		{
			m_fTargetFOV = fCurrentFOV;

			m_fFovChangeSmoothTime = fSmoothTime;
		}
	}

	public void SetFov(float fFOV)
	{
		// Resets start and target together with no smoothing, which also resets the value the
		// other overload compares against, so the FOV can rise again from here.
		m_fFovChangeSmoothTime = 0f;
		m_fStartFOV = m_fTargetFOV = fFOV;
	}

	protected static Vector3 m_vScrollSpeed = Vector3.zero;

	protected static float m_fFastPosAlpha = 0f;

	#region PROTECTED MEMBERS

	//cached size of the screen for recalculating 
	protected Vector2 m_vScreenSize;
	protected float m_fStartFOV;
	protected float m_fTargetFOV;
	protected float m_fCurrentFOV;
	protected float m_fFovChangeVelocity;

	//Camera used for raycasting of item positions
	private static Camera m_coRaycastCamera;

	protected bool m_bBonusStage;

	/// <summary>
	/// Set by EvGameOver and not cleared in this class; once it is set, Update stops panning.
	/// </summary>
	protected bool m_bGameOver;

	protected Vector2 m_vMainPlaneMinMaxZ;

	protected Transform m_coTransform;

	protected Quaternion m_qInverseRotation;

	private int m_nCameraLicznik;

	private Vector3 m_vCameraOffset = Vector3.zero;

	Transform m_coMainCameraTransform;

	#endregion

	#region EVENT LISTENERS

	protected virtual void EvStartGame()
	{
		enabled = true;
	}

	protected virtual void EvQuitGame()
	{
		EnableCameras(false);
	}

	protected void EvCleanupStage()
	{
		// Unsubscribes before destroying; the repeated removal in OnDestroy then does nothing.
		Stage.EventCleanupStage -= EvCleanupStage;
		CleanupScene();
	}

	protected virtual void EvGameOver()
	{
		// Restores time scale 1 and a 0.02 s physics step on both game over and stage completion.
		Time.timeScale = 1f;
		Time.fixedDeltaTime = 0.02f;
		m_bGameOver = true;
	}

	private void EvResolutionChanged(int nWidth, int nHeight)
	{
		m_vScreenSize = new Vector2(nWidth, nHeight);
	}

	#endregion

	#endregion
}
