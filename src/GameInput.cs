using System;
using System.Collections.Generic;
using UnityEngine;
using Rewired;

// The game's input layer over Rewired: turns each player's actions into virtual buttons, the pointer (the mouse
// here, the Siri remote's touch on tvOS) into touches, and keeps the control settings. It starts on first use:
// a hidden object kept across scenes polls Rewired every frame and raises the events.
public static class GameInput
{
	// Buttons the game reacts to; each is a Rewired action (None first: a field left at its default means none)
	public enum EVirtualButton
	{
		None,
		Up,
		Down,
		Left,
		Right,
		Select,
		Back,
		Fire,
		Laser,
		Shield,
		Megabomb,
		Pause,
		Hangar
	}

	// Joystick map categories: None is the menus' map (Rewired's Default category), Default the in-game map
	public enum EJoystickMapCategory
	{
		None = RewiredConsts.Category.Default,
		Default = RewiredConsts.Category.InGame
	}

	// Rewired action of each virtual button, by EVirtualButton value
	private static readonly int[] s_anButtonActions =
	{
		-1,
		RewiredConsts.Action.Up,
		RewiredConsts.Action.Down,
		RewiredConsts.Action.Left,
		RewiredConsts.Action.Right,
		RewiredConsts.Action.Select,
		RewiredConsts.Action.Back,
		RewiredConsts.Action.Fire,
		RewiredConsts.Action.Laser,
		RewiredConsts.Action.Shield,
		RewiredConsts.Action.Megabomb,
		RewiredConsts.Action.Pause,
		RewiredConsts.Action.Hangar
	};

	// Pixels the pointer may move between down and up and still click
	private const float CLICK_MAX_DISTANCE = 10.0f;

	// Player who owns the pointer (the Siri remote's player on tvOS); the pointer's touch id is the same
	public const int siriRewiredPlayerId = RewiredConsts.Player.Player0;

	private static Updater m_COUpdater;

	private static bool m_bIsActive = true;
	private static bool m_bAllControllersEnabled = true;
	private static int m_nControllingPlayerId = -1;
	private static ControllerType m_eMainControllerType;
	private static bool m_bMainControllerLost;
	private static int[] m_nMapCategories;		// joystick map category of each player
	private static int[] m_nJoystickCounts;		// joysticks each player had in the last frame
	private static bool[,] m_bPressDelivered;	// [player, button]: its press went to EventVirtualButtonPressed
	private static Vector2[] m_vLastAxes;		// last touchpad axes of each player
	private static bool[] m_bAxesMoved;
	private static bool m_bTouchDelivered;
	private static Vector3 m_vTouchDownPos;

	#region Events
	private static Action<EVirtualButton, int> m_evVirtualButtonPressed;
	private static Action<EVirtualButton, int> m_evVirtualButtonReleased;
	private static Action<EVirtualButton, int> m_evVirtualButtonPressedInactive;
	private static Action<bool> m_evSkipPressed;
	private static Action<int> m_evTouchDown;
	private static Action<int> m_evTouchDownEx;
	private static Action<int> m_evTouchPressed;
	private static Action<int> m_evTouchUp;
	private static Action<Vector2, bool, int> m_evGamePadAxisUpdated;
	private static Action<ControllerType> m_evControllerTypeChanged;
	private static Action m_evControllersChanged;
	private static Action m_evMainControllerDisconnected;
	private static Action m_evControllersRestored;

	// A virtual button went down (button, Rewired player id)
	public static event Action<EVirtualButton, int> EventVirtualButtonPressed
	{
		add { Init(); m_evVirtualButtonPressed += value; }
		remove { m_evVirtualButtonPressed -= value; }
	}

	// A virtual button whose press was told went up
	public static event Action<EVirtualButton, int> EventVirtualButtonReleased
	{
		add { Init(); m_evVirtualButtonReleased += value; }
		remove { m_evVirtualButtonReleased -= value; }
	}

	// A virtual button went down while the input is not active
	public static event Action<EVirtualButton, int> EventVirtualButtonPressedInactive
	{
		add { Init(); m_evVirtualButtonPressedInactive += value; }
		remove { m_evVirtualButtonPressedInactive -= value; }
	}

	// Any press, active or not, that may skip a sequence (true: the pointer, false: a button)
	public static event Action<bool> EventSkipPressed
	{
		add { Init(); m_evSkipPressed += value; }
		remove { m_evSkipPressed -= value; }
	}

	// A touch went down and no dialog took it (touch id)
	public static event Action<int> EventTouchDown
	{
		add { Init(); m_evTouchDown += value; }
		remove { m_evTouchDown -= value; }
	}

	// A touch went down, taken by a dialog or not
	public static event Action<int> EventTouchDownEx
	{
		add { Init(); m_evTouchDownEx += value; }
		remove { m_evTouchDownEx -= value; }
	}

	// A touch is held, every frame after its down
	public static event Action<int> EventTouchPressed
	{
		add { Init(); m_evTouchPressed += value; }
		remove { m_evTouchPressed -= value; }
	}

	public static event Action<int> EventTouchUp
	{
		add { Init(); m_evTouchUp += value; }
		remove { m_evTouchUp -= value; }
	}

	// Touchpad swipe: its axes, true while it moves and once false when it stops, the Rewired player id
	public static event Action<Vector2, bool, int> EventGamePadAxisUpdated
	{
		add { Init(); m_evGamePadAxisUpdated += value; }
		remove { m_evGamePadAxisUpdated -= value; }
	}

	// The main player's controller changed type (keyboard <-> joystick)
	public static event Action<ControllerType> EventControllerTypeChanged
	{
		add { Init(); m_evControllerTypeChanged += value; }
		remove { m_evControllerTypeChanged -= value; }
	}

	// A joystick was plugged, unplugged or moved to another player
	public static event Action EventControllersChanged
	{
		add { Init(); m_evControllersChanged += value; }
		remove { m_evControllersChanged -= value; }
	}

	// The main player lost the joystick it played with
	public static event Action EventMainControllerDisconnected
	{
		add { Init(); m_evMainControllerDisconnected += value; }
		remove { m_evMainControllerDisconnected -= value; }
	}

	// The main player has a joystick again after losing it
	public static event Action EventControllersRestored
	{
		add { Init(); m_evControllersRestored += value; }
		remove { m_evControllersRestored -= value; }
	}
	#endregion

	#region State
	// False while a dialog or a loading screen holds the input: presses go to EventVirtualButtonPressedInactive
	public static bool IsActive
	{
		get { return m_bIsActive; }
		set { Init(); m_bIsActive = value; }
	}

	// False: only the controlling player's controllers give input (single player); true: every player's do
	public static bool AllControllersEnabled
	{
		get { return m_bAllControllersEnabled; }
		set { Init(); m_bAllControllersEnabled = value; }
	}

	// Rewired player who last pressed in the menus while every controller was enabled, -1 before any
	public static int ControllingPlayerId
	{
		get { return m_nControllingPlayerId; }
	}

	public static int MaxPlayers
	{
		get { return ReInput.players.Players.Count; }
	}

	// Type of the controller the main player last used
	public static ControllerType MainControllerType
	{
		get { return m_eMainControllerType; }
	}

	// Set when the player rebinds a control in the controls dialog
	public static bool ControlsRemapped { get; set; }
	#endregion

	#region Settings
	// Rewired player whose ship follows the mouse, -1 for none
	public static int MousePlayerId
	{
		get { return PlayerPrefsWrapper.GetInt("MousePlayerId", -1); }
		set { PlayerPrefsWrapper.SetInt("MousePlayerId", value); }
	}

	// Autofire of player 1 and player 2 on the keyboard, and on a gamepad
	public static bool P1Autofire
	{
		get { return GetSetting("P1Autofire", true); }
		set { SetSetting("P1Autofire", value); }
	}

	public static bool P1AutofirePad
	{
		get { return GetSetting("P1AutofirePad", false); }
		set { SetSetting("P1AutofirePad", value); }
	}

	public static bool P2Autofire
	{
		get { return GetSetting("P2Autofire", true); }
		set { SetSetting("P2Autofire", value); }
	}

	public static bool P2AutofirePad
	{
		get { return GetSetting("P2AutofirePad", false); }
		set { SetSetting("P2AutofirePad", value); }
	}

	// Gamepad vibration of player 1 and player 2
	public static bool P1Vibration
	{
		get { return GetSetting("P1Vibration", true); }
		set { SetSetting("P1Vibration", value); }
	}

	public static bool P2Vibration
	{
		get { return GetSetting("P2Vibration", true); }
		set { SetSetting("P2Vibration", value); }
	}

	// Autofire of a Rewired player (0: player 1, others: player 2), for the controller it last used
	public static bool AutoFire(int nPlayerId)
	{
		bool bPad = GetControllerType(nPlayerId) == ControllerType.Joystick;
		if (nPlayerId == RewiredConsts.Player.Player0)
			return bPad ? P1AutofirePad : P1Autofire;
		return bPad ? P2AutofirePad : P2Autofire;
	}

	// Vibration of a Rewired player (0: player 1, others: player 2)
	public static bool Vibration(int nPlayerId)
	{
		return nPlayerId == RewiredConsts.Player.Player0 ? P1Vibration : P2Vibration;
	}

	private static bool GetSetting(string strKey, bool bDefault)
	{
		return PlayerPrefsWrapper.GetInt(strKey, bDefault ? 1 : 0) != 0;
	}

	private static void SetSetting(string strKey, bool bValue)
	{
		PlayerPrefsWrapper.SetInt(strKey, bValue ? 1 : 0);
	}
	#endregion

	#region Queries
	// Held now by a player whose controllers are enabled
	public static bool GetVirtualKey(EVirtualButton eButton)
	{
		if (eButton == EVirtualButton.None)
			return false;

		foreach (Rewired.Player player in ReInput.players.Players)
		{
			if (IsPlayerEnabled(player.id) && player.GetButton(s_anButtonActions[(int)eButton]))
				return true;
		}
		return false;
	}

	// Screen position of a touch; the pointer is the only touch here
	public static Vector3 GetPosition(int nTouchID)
	{
		return Input.mousePosition;
	}

	// Where the touch last went down
	public static Vector3 GetTouchDownPos(int nTouchID)
	{
		return m_vTouchDownPos;
	}

	// The pointer's button, for the player who owns the pointer
	public static bool GetMouseButton(int nPlayerId)
	{
		return nPlayerId == siriRewiredPlayerId && Input.GetMouseButton(0);
	}

	public static bool GetMouseButtonDown(int nPlayerId)
	{
		return nPlayerId == siriRewiredPlayerId && Input.GetMouseButtonDown(0);
	}

	public static bool GetMouseButtonUp(int nPlayerId)
	{
		return nPlayerId == siriRewiredPlayerId && Input.GetMouseButtonUp(0);
	}
	#endregion

	// Sets the map category (RewiredConsts.Category) of one player's joysticks (-1: all players): in the menus' map
	// a press takes control, in the in-game map it doesn't (the stand-in's maps have nothing to switch)
	public static void SetJoystickMapCategory(int nCategory, int nPlayerId)
	{
		Init();
		for (int i = 0; i < m_nMapCategories.Length; ++i)
		{
			if (nPlayerId < 0 || nPlayerId == i)
				m_nMapCategories[i] = nCategory;
		}
	}

	public static void SetJoystickMapCategory(EJoystickMapCategory eCategory)
	{
		SetJoystickMapCategory((int)eCategory, -1);
	}

	// Starts on first use, and again in a new world (the hidden object went with the old one)
	private static void Init()
	{
		if (m_COUpdater != null)
			return;

		int nPlayers = MaxPlayers;
		m_bIsActive = true;
		m_bAllControllersEnabled = true;
		m_nControllingPlayerId = -1;
		m_eMainControllerType = ControllerType.Keyboard;
		m_bMainControllerLost = false;
		m_nMapCategories = new int[nPlayers];
		m_nJoystickCounts = new int[nPlayers];
		m_bPressDelivered = new bool[nPlayers, s_anButtonActions.Length];
		m_vLastAxes = new Vector2[nPlayers];
		m_bAxesMoved = new bool[nPlayers];
		m_bTouchDelivered = false;
		m_vTouchDownPos = Vector3.zero;
		ControlsRemapped = false;

		for (int i = 0; i < nPlayers; ++i)
		{
			m_nMapCategories[i] = (int)EJoystickMapCategory.None;
			m_nJoystickCounts[i] = ReInput.players.GetPlayer(i).controllers.joystickCount;
		}

		GameObject go = new GameObject("GameInput");
		go.hideFlags = HideFlags.HideInHierarchy;
		UnityEngine.Object.DontDestroyOnLoad(go);
		m_COUpdater = go.AddComponent<Updater>();
	}

	private static bool IsPlayerEnabled(int nPlayerId)
	{
		return m_bAllControllersEnabled || m_nControllingPlayerId < 0 || nPlayerId == m_nControllingPlayerId;
	}

	// The player whose controller is the main one
	private static int MainPlayerId
	{
		get { return m_nControllingPlayerId >= 0 ? m_nControllingPlayerId : RewiredConsts.Player.Player0; }
	}

	private static ControllerType GetControllerType(int nPlayerId)
	{
		Rewired.Player player = ReInput.players.GetPlayer(nPlayerId);
		Controller controller = player != null ? player.controllers.GetLastActiveController() : null;
		return controller != null ? controller.type : ControllerType.Keyboard;
	}

	#region Update
	// Once a frame, from the hidden object
	private static void Tick()
	{
		IList<Rewired.Player> listPlayers = ReInput.players.Players;
		UpdateControllers(listPlayers);

		for (int i = 0; i < listPlayers.Count && i < m_nMapCategories.Length; ++i)
		{
			UpdateButtons(listPlayers[i]);
			UpdateAxes(listPlayers[i]);
		}

		UpdatePointer();
	}

	private static void UpdateButtons(Rewired.Player player)
	{
		int nPlayerId = player.id;
		for (int i = 1; i < s_anButtonActions.Length; ++i)
		{
			if (player.GetButtonDown(s_anButtonActions[i]))
			{
				if (IsPlayerEnabled(nPlayerId))
					Press((EVirtualButton)i, nPlayerId);
			}
			else if (player.GetButtonUp(s_anButtonActions[i]) && m_bPressDelivered[nPlayerId, i])
			{
				// the release of a press that was told always goes out, so no button stays held
				m_bPressDelivered[nPlayerId, i] = false;
				if (m_evVirtualButtonReleased != null)
					m_evVirtualButtonReleased((EVirtualButton)i, nPlayerId);
			}
		}
	}

	private static void Press(EVirtualButton eButton, int nPlayerId)
	{
		if (m_evSkipPressed != null)
			m_evSkipPressed(false);

		if (!m_bIsActive)
		{
			if (m_evVirtualButtonPressedInactive != null)
				m_evVirtualButtonPressedInactive(eButton, nPlayerId);
			return;
		}

		// in the menus, whoever presses takes control
		if (m_bAllControllersEnabled && m_nMapCategories[nPlayerId] == (int)EJoystickMapCategory.None)
			m_nControllingPlayerId = nPlayerId;

		m_bPressDelivered[nPlayerId, (int)eButton] = true;
		if (m_evVirtualButtonPressed != null)
			m_evVirtualButtonPressed(eButton, nPlayerId);
	}

	// Touchpad swipes (TouchpadX/Y actions)
	private static void UpdateAxes(Rewired.Player player)
	{
		int nPlayerId = player.id;
		if (!IsPlayerEnabled(nPlayerId))
			return;

		Vector2 vAxes = new Vector2(player.GetAxis(RewiredConsts.Action.TouchpadX), player.GetAxis(RewiredConsts.Action.TouchpadY));
		if (vAxes != Vector2.zero)
		{
			m_vLastAxes[nPlayerId] = vAxes;
			m_bAxesMoved[nPlayerId] = true;
			RaiseAxes(vAxes, true, nPlayerId);
		}
		else if (m_bAxesMoved[nPlayerId])
		{
			m_bAxesMoved[nPlayerId] = false;
			RaiseAxes(m_vLastAxes[nPlayerId], false, nPlayerId);
		}
	}

	private static void RaiseAxes(Vector2 vAxes, bool bMoved, int nPlayerId)
	{
		if (!m_bIsActive)
			return;

		if (TSingleton<DialogManager>.IsSingletonCreated)
			TSingleton<DialogManager>.singleton.EvAxisUpdated(vAxes, bMoved, nPlayerId);
		if (m_evGamePadAxisUpdated != null)
			m_evGamePadAxisUpdated(vAxes, bMoved, nPlayerId);
	}

	// The pointer: to the dialogs first, then to the touch listeners
	private static void UpdatePointer()
	{
		int nTouchID = siriRewiredPlayerId;
		Vector3 vPos = Input.mousePosition;
		bool bDialogs = TSingleton<DialogManager>.IsSingletonCreated;

		if (Input.GetMouseButtonDown(0))
		{
			if (m_evSkipPressed != null)
				m_evSkipPressed(true);

			if (m_bIsActive)
			{
				m_bTouchDelivered = true;
				m_vTouchDownPos = vPos;

				bool bTaken = bDialogs && TSingleton<DialogManager>.singleton.EvMouseButtonDown(nTouchID, vPos);
				if (m_evTouchDownEx != null)
					m_evTouchDownEx(nTouchID);
				if (!bTaken && m_evTouchDown != null)
					m_evTouchDown(nTouchID);
			}
		}
		else if (Input.GetMouseButton(0) && m_bTouchDelivered)
		{
			if (bDialogs)
				TSingleton<DialogManager>.singleton.EvMouseButton(nTouchID, vPos);
			if (m_evTouchPressed != null)
				m_evTouchPressed(nTouchID);
		}
		else if (Input.GetMouseButtonUp(0) && m_bTouchDelivered)
		{
			m_bTouchDelivered = false;

			bool bClicked = (vPos - m_vTouchDownPos).magnitude <= CLICK_MAX_DISTANCE;
			if (bDialogs)
				TSingleton<DialogManager>.singleton.EvMouseButtonUp(nTouchID, vPos, bClicked);
			if (m_evTouchUp != null)
				m_evTouchUp(nTouchID);
		}
	}

	// Joysticks plugged, lost or moved, and the type of the main controller
	private static void UpdateControllers(IList<Rewired.Player> listPlayers)
	{
		bool bChanged = false;
		bool bMainLost = false;
		for (int i = 0; i < listPlayers.Count && i < m_nJoystickCounts.Length; ++i)
		{
			int nCount = listPlayers[i].controllers.joystickCount;
			if (nCount != m_nJoystickCounts[i])
			{
				if (i == MainPlayerId && nCount == 0 && m_eMainControllerType == ControllerType.Joystick)
					bMainLost = true;

				m_nJoystickCounts[i] = nCount;
				bChanged = true;
			}
		}

		if (bChanged)
		{
			if (m_evControllersChanged != null)
				m_evControllersChanged();

			if (bMainLost && !m_bMainControllerLost)
			{
				m_bMainControllerLost = true;
				if (m_evMainControllerDisconnected != null)
					m_evMainControllerDisconnected();
			}
			else if (m_bMainControllerLost && m_nJoystickCounts[MainPlayerId] > 0)
			{
				m_bMainControllerLost = false;
				if (m_evControllersRestored != null)
					m_evControllersRestored();
			}
		}

		// a lost controller keeps its type until another one is used
		Controller controller = ReInput.players.GetPlayer(MainPlayerId).controllers.GetLastActiveController();
		if (controller != null && controller.type != m_eMainControllerType)
		{
			m_eMainControllerType = controller.type;
			if (m_evControllerTypeChanged != null)
				m_evControllerTypeChanged(m_eMainControllerType);
		}
	}
	#endregion

	// Hidden object that ticks the input each frame, kept across scenes
	private sealed class Updater : MonoBehaviour
	{
		private void Update()
		{
			Tick();
		}
	}
}
