/*
 * Turns touch or mouse drags and the virtual Select/Back buttons into choices among four
 * slow-motion menu buttons. Each BtnData owns one button's focus visuals, eases the button toward
 * its rest position plus an accumulated drag, and raises EventFocusChanged when the drag passes
 * its limit toward an active neighbour. The controller answers by moving the selection there. On
 * release, a fast enough swipe is turned into a drag past the limit, so a short flick also moves
 * focus. Select raises the event for the focused button and Back raises resume, and virtual-button
 * listening stops until slow motion is enabled again.
 */
using UnityEngine;
using System.Collections;
using System;

public class SlomoPowerupsInputController : MonoBehaviour
{
    public static event Action EventBtnLaserPressed;
    public static event Action EventBtnEShieldPressed;
    public static event Action EventBtnMegaBombPressed;
    public static event Action EventBtnResumePressed;

    /// <summary>
    /// Per-button state and drag behaviour. Init must run before EvEnabled, because EvEnabled
    /// restores the rest position that Init recorded.
    /// </summary>
    [System.Serializable]
    public class BtnData
    {
        public GameObject _Button;
        public GameObject _FocusOff;
        public GameObject _FocusOn;
        public GameObject[] _FocusUp;
        public GameObject[] _FocusDown;
        public GameObject[] _FocusLeft;
        public GameObject[] _FocusRight;

        public float _DragSpeed = 5f;
        public Vector2 _MaxDragDist = new Vector2(5f, 5f);

        private bool m_bSelected = false;
        private bool m_bActive = false;
        /// <summary>
        /// Drag offset from rest; EvDeltaDrag clamps each axis to plus or minus _MaxDragDist.
        /// </summary>
        private Vector3 m_vDeltaDrag = Vector3.zero;
        private Vector3 m_vInitLocalPos;

        //Event
        public event Action<GameObject> EventFocusChanged;

        public string Name { get { return _Button.name; } }
        /// <summary>
        /// Setting this clears the drag offset, so the button eases back to rest, and it swaps the
        /// on and off focus visuals.
        /// </summary>
        public bool Selected { get { return m_bSelected; } set { m_bSelected = value; m_vDeltaDrag = Vector3.zero; _FocusOff.SetActive(!value); _FocusOn.SetActive(value); } }
        /// <summary>
        /// True when any vertical neighbour is configured, active or not; EvTouchUp uses it to let
        /// vertical swipes win.
        /// </summary>
        public bool HasDragUpDown { get { return _FocusUp.Length > 0 || _FocusDown.Length > 0; } }

        public void Init()
        {
            m_vInitLocalPos = _Button.transform.localPosition;
        }

        public void EvEnabled()
        {
            // Only a button active at this moment follows drags in Update; the flag holds until
            // the next EvEnabled.
            m_bActive = _Button.activeInHierarchy;
            m_vDeltaDrag = Vector3.zero;

            _Button.transform.localPosition = m_vInitLocalPos;
            _FocusOff.SetActive(true);
            _FocusOn.SetActive(false);
        }

        /// <summary>
        /// True when at least one candidate is active in the hierarchy; a null array gives false.
        /// </summary>
        private bool CanChangeFocus(GameObject[] go)
        {
            if (go != null)
            {
                for (int i = 0; i < go.Length; i++)
                {
                    if (go[i].activeInHierarchy)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first active candidate in array order, or null. Callers reach it only after
        /// CanChangeFocus has found one.
        /// </summary>
        private GameObject GetChangeFocus(GameObject[] go)
        {
            for (int i = 0; i < go.Length; i++)
            {
                if (go[i].activeInHierarchy)
                    return go[i];
            }
            return null;
        }

        /// <summary>
        /// Moves at most _DragSpeed units per unscaled second, so the easing is not slowed by
        /// Time.timeScale.
        /// </summary>
        public void Update()
        {
            if (m_bActive)
                _Button.transform.localPosition = Vector3.MoveTowards(_Button.transform.localPosition, m_vInitLocalPos + m_vDeltaDrag, _DragSpeed * Time.unscaledDeltaTime);
        }

        /// <summary>
        /// Checks run in the order up, down, right, left, and the first one that passes wins, so a
        /// diagonal drag past both limits favours vertical. Example with _MaxDragDist (5,5): an
        /// offset of (2,3) plus (1,3) gives (3,6); with an active up neighbour it clamps to (3,5)
        /// and requests focus there. With no listener or no active neighbour, the offset is only
        /// clamped, so the button stops at its limit.
        /// </summary>
        public void EvDeltaDrag(Vector3 vDeltaDrag)
        {
            m_vDeltaDrag += vDeltaDrag;

            if(m_vDeltaDrag.y >= _MaxDragDist.y && CanChangeFocus(_FocusUp) && EventFocusChanged != null)
            {
                m_vDeltaDrag.x = Mathf.Clamp(m_vDeltaDrag.x, -_MaxDragDist.x, _MaxDragDist.x);
                m_vDeltaDrag.y = Mathf.Clamp(m_vDeltaDrag.y, -_MaxDragDist.y, _MaxDragDist.y);
                EventFocusChanged(GetChangeFocus(_FocusUp));
            }
            else if(m_vDeltaDrag.y <= -_MaxDragDist.y && CanChangeFocus(_FocusDown)&& EventFocusChanged != null)
            {
                m_vDeltaDrag.x = Mathf.Clamp(m_vDeltaDrag.x, -_MaxDragDist.x, _MaxDragDist.x);
                m_vDeltaDrag.y = Mathf.Clamp(m_vDeltaDrag.y, -_MaxDragDist.y, _MaxDragDist.y);
                EventFocusChanged(GetChangeFocus(_FocusDown));
            }
            else if(m_vDeltaDrag.x >= _MaxDragDist.x && CanChangeFocus(_FocusRight)&& EventFocusChanged != null)
            {
                m_vDeltaDrag.x = Mathf.Clamp(m_vDeltaDrag.x, -_MaxDragDist.x, _MaxDragDist.x);
                m_vDeltaDrag.y = Mathf.Clamp(m_vDeltaDrag.y, -_MaxDragDist.y, _MaxDragDist.y);
                EventFocusChanged(GetChangeFocus(_FocusRight));
            }
            else if(m_vDeltaDrag.x <= -_MaxDragDist.x && CanChangeFocus(_FocusLeft)&& EventFocusChanged != null)
            {
                m_vDeltaDrag.x = Mathf.Clamp(m_vDeltaDrag.x, -_MaxDragDist.x, _MaxDragDist.x);
                m_vDeltaDrag.y = Mathf.Clamp(m_vDeltaDrag.y, -_MaxDragDist.y, _MaxDragDist.y);
                EventFocusChanged(GetChangeFocus(_FocusLeft));
            }
            else
            {
                m_vDeltaDrag.x = Mathf.Clamp(m_vDeltaDrag.x, -_MaxDragDist.x, _MaxDragDist.x);
                m_vDeltaDrag.y = Mathf.Clamp(m_vDeltaDrag.y, -_MaxDragDist.y, _MaxDragDist.y);
            }
        }
    }

    [Header("Buttons")]
    public BtnData _BtnResume;
    public BtnData _BtnLaser;
    public BtnData _BtnEShield;
    public BtnData _BtnMegabomb;
    
    /// <summary>
    /// Button that currently has focus. EvSlomotionEnabled sets it to resume before any touch
    /// handling.
    /// </summary>
    private BtnData m_Selectedbtn = null;
    /// <summary>
    /// Pointer position at the previous frame; a drag is the movement measured from it.
    /// </summary>
    private Vector3 m_vCurrentTouchPos;

    [Header("Settings")]
    public float _DragSensitivity = 1f;

    [Header ("Swipe Settings")]
    public float _MinSpeedForShortSwipe = 0.2f; // units/s
    /// <summary>
    /// Frames with small movement on both axes, counted without needing to be consecutive, after
    /// which the swipe totals are cleared.
    /// </summary>
    public int _NumFramesToClearDistance = 3;
    /// <summary>
    /// Per-frame movement at or below this counts as nearly still. A larger move against the summed
    /// direction restarts that axis's swipe total.
    /// </summary>
    public float _DistForStop = 10f;

    /// <summary>
    /// Per-axis sum of absolute movement since the totals were last cleared; the larger axis
    /// decides the swipe direction.
    /// </summary>
    private Vector2 m_vTotalDeltaSwipe = Vector2.zero;
    private Vector3 m_vLastMousePos = Vector3.zero;
    /// <summary>
    /// Signed movement summed over the gesture. It gives the direction when the final frame had no
    /// movement on the chosen axis.
    /// </summary>
    private Vector3 m_vDeltaPos = Vector3.zero;
    /// <summary>
    /// Set on pause, so Select and Back are ignored until slow motion is enabled again.
    /// </summary>
    private bool m_bDisableBtnResume = false;
    private int m_nNumFramesToZero = 0;

    private float m_fCurrentSpeed;
    private float m_fTimePressed;
    /// <summary>
    /// Focused button at touch down. A release counts as a swipe only if focus is still on it.
    /// </summary>
    private BtnData m_SelectedbtnOnDown = null;

    /// <summary>
    /// Swipe distance is divided by screen size, so speed is measured in screen widths or heights
    /// per second.
    /// </summary>
    private float TouchWidth { get { return Screen.width; } }
    private float TouchHeight { get { return Screen.height; } }

    /// <summary>
    /// Records each button's rest position and routes all four buttons' focus requests to
    /// EvFocusChanged.
    /// </summary>
    private void Awake()
    {
        _BtnResume.Init();
        _BtnResume.EventFocusChanged += EvFocusChanged;
        _BtnLaser.Init();
        _BtnLaser.EventFocusChanged += EvFocusChanged;
        _BtnEShield.Init();
        _BtnEShield.EventFocusChanged += EvFocusChanged;
        _BtnMegabomb.Init();
        _BtnMegabomb.EventFocusChanged += EvFocusChanged;

        DialogConsoleGamePanel.EventSloMotionEnabled += EvSlomotionEnabled;
        DialogConsoleGamePanel.EventBtnPausePressed += EvBtnPausePressed;
    }

    private void OnDestroy()
    {
        DialogConsoleGamePanel.EventSloMotionEnabled -= EvSlomotionEnabled;
        DialogConsoleGamePanel.EventBtnPausePressed -= EvBtnPausePressed;
        Stage.EventGameOver -= EvGameOver;
        Stage.EventStageCompleted -= EvGameCompleted;
        GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
    }

    private void UnregisterEvents()
    {
        DialogConsoleGamePanel.EventSloMotionEnabled -= EvSlomotionEnabled;
        DialogConsoleGamePanel.EventBtnPausePressed -= EvBtnPausePressed;
        Stage.EventGameOver -= EvGameOver;
        Stage.EventStageCompleted -= EvGameCompleted;
        GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
    }

    private void EvGameOver()
    {
        StopAllCoroutines();
        UnregisterEvents();
    }

    private void EvGameCompleted()
    {
        StopAllCoroutines();
        UnregisterEvents();
    }

    /// <summary>
    /// Blocks Select and Back and stops listening for game over and stage completion;
    /// EvSlomotionEnabled clears the block and adds those listeners again.
    /// </summary>
    private void EvBtnPausePressed()
    {
        m_bDisableBtnResume = true;
        Stage.EventGameOver -= EvGameOver;
        Stage.EventStageCompleted -= EvGameCompleted;
    }

    /// <summary>
    /// Resets every button, puts focus on resume, and re-adds the Stage listeners (removed first,
    /// so there are no duplicates).
    /// </summary>
    private void EvSlomotionEnabled()
    {
        m_bDisableBtnResume = false;
        _BtnResume.EvEnabled();
        _BtnLaser.EvEnabled();
        _BtnEShield.EvEnabled();
        _BtnMegabomb.EvEnabled();

        SelectBtn(_BtnResume._Button);
        
        // If the pointer is already down, a touch down is simulated, so a drag in progress is
        // measured from here instead of from stale positions.
        if(GameInput.GetMouseButtonDown(GameInput.siriRewiredPlayerId) || GameInput.GetMouseButton(GameInput.siriRewiredPlayerId))
            EvTouchDown();
      
        Stage.EventGameOver -= EvGameOver;
        Stage.EventStageCompleted -= EvGameCompleted;

        Stage.EventGameOver += EvGameOver;
        Stage.EventStageCompleted += EvGameCompleted;

        // Virtual-button listening begins only after one frame, so presses reported during the
        // enabling frame are not handled.
        StartCoroutine(DelayEnabled());
    }

    private IEnumerator DelayEnabled()
    {
        yield return null;
        GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
        GameInput.EventVirtualButtonPressed += GameInput_EventVirtualButtonPressed;
    }

    /// <summary>
    /// Back acts as resume whatever has focus. After Back, or a Select that matches a button, the
    /// handler removes itself, so at most one choice is handled per activation.
    /// </summary>
    private void GameInput_EventVirtualButtonPressed(GameInput.EVirtualButton eButton, int nCtrID)
    {
        if (eButton == GameInput.EVirtualButton.Select && !m_bDisableBtnResume)
            EvBtnPressed();
        else if(eButton == GameInput.EVirtualButton.Back && !m_bDisableBtnResume)
        {
            if (EventBtnResumePressed != null)
                EventBtnResumePressed();
            GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
        }
    }

    /// <summary>
    /// Release is checked before press and hold, so each frame runs at most one touch handler; all
    /// buttons are then eased.
    /// </summary>
    void Update () {
        if (GameInput.GetMouseButtonUp(GameInput.siriRewiredPlayerId))
            EvTouchUp();
        else if (GameInput.GetMouseButtonDown(GameInput.siriRewiredPlayerId))
            EvTouchDown();
        else if (GameInput.GetMouseButton(GameInput.siriRewiredPlayerId))
            EvTouchPressed();

        _BtnResume.Update();
        _BtnLaser.Update();
        _BtnEShield.Update();
        _BtnMegabomb.Update();
    }

    /// <summary>
    /// The old button is deselected before the new one is selected, so only one shows focus. The
    /// lookup compares GameObject references.
    /// </summary>
    private void SelectBtn(GameObject goNextObject)
    {
        if(m_Selectedbtn != null)
            m_Selectedbtn.Selected = false;
        m_Selectedbtn = FindButton(goNextObject);
        if(m_Selectedbtn != null)
            m_Selectedbtn.Selected = true;
    }

    private BtnData FindButton(GameObject go)
    {
        if (_BtnResume._Button == go)
            return _BtnResume;
        else if (_BtnLaser._Button == go)
            return _BtnLaser;
        else if(_BtnMegabomb._Button == go)
            return _BtnMegabomb;
        else if(_BtnEShield._Button == go)
            return _BtnEShield;
        else
            return null;
    }

    /// <summary>
    /// Starts a new gesture: positions, time and all swipe totals restart from this moment.
    /// </summary>
    private void EvTouchDown()
    {
        m_vCurrentTouchPos = GameInput.GetPosition(GameInput.siriRewiredPlayerId);
        m_vLastMousePos = m_vCurrentTouchPos;
        m_vDeltaPos = Vector3.zero;
        m_fTimePressed = Time.unscaledTime;
        m_vTotalDeltaSwipe = Vector2.zero;
        m_nNumFramesToZero = 0;
        m_SelectedbtnOnDown = m_Selectedbtn;
    }

    /// <summary>
    /// Runs every frame the pointer is held. A move larger than _DistForStop against the summed
    /// direction restarts that axis's total. For example, with m_vDeltaPos.x at 30, a move of -15
    /// with the default 10 clears x. Because Mathf.Sign(0) is 1, a large first move left or down
    /// also counts as a reversal.
    /// </summary>
    private void EvTouchPressed()
    {
        Vector3 vDeltaMove = GameInput.GetPosition(GameInput.siriRewiredPlayerId) - m_vLastMousePos;

        if (Mathf.Sign(vDeltaMove.x) != Mathf.Sign(m_vDeltaPos.x) && Mathf.Abs(vDeltaMove.x) > _DistForStop)
            m_vTotalDeltaSwipe.x = 0;
        if (Mathf.Sign(vDeltaMove.y) != Mathf.Sign(m_vDeltaPos.y) && Mathf.Abs(vDeltaMove.y) > _DistForStop)
            m_vTotalDeltaSwipe.y = 0;

        // Counts frames where both axes have a running total and both moved at most _DistForStop.
        // With the default of 3, the third such frame clears the totals, so only the latest steady
        // stroke counts.
        if ((m_vTotalDeltaSwipe.x > 0 && Mathf.Abs(vDeltaMove.x) <= _DistForStop) && (m_vTotalDeltaSwipe.y > 0 && Mathf.Abs(vDeltaMove.y) <= _DistForStop))
        {
            m_nNumFramesToZero++;
            if (m_nNumFramesToZero >= _NumFramesToClearDistance)
            {
                m_vTotalDeltaSwipe = Vector2.zero;
                m_nNumFramesToZero = 0;
            }
        }
        m_vTotalDeltaSwipe.x += Mathf.Abs(vDeltaMove.x);
        m_vTotalDeltaSwipe.y += Mathf.Abs(vDeltaMove.y);

        m_vDeltaPos.x += vDeltaMove.x;
        m_vDeltaPos.y += vDeltaMove.y;

        // Both stored positions hold last frame's pointer, so this is the same frame movement as
        // vDeltaMove, scaled by _DragSensitivity.
        Vector3 vDeltaDrag = (GameInput.GetPosition(GameInput.siriRewiredPlayerId) - m_vCurrentTouchPos) * _DragSensitivity;
        m_Selectedbtn.EvDeltaDrag(vDeltaDrag);
        
        m_vCurrentTouchPos = GameInput.GetPosition(GameInput.siriRewiredPlayerId);
        m_vLastMousePos = GameInput.GetPosition(GameInput.siriRewiredPlayerId);
    }

    /// <summary>
    /// If focus did not change during the gesture, the last frame's move picks an axis. Vertical
    /// wins when the button has vertical neighbours and |y| is at least half of |x|; otherwise
    /// horizontal wins. The other axis's total is cleared. Speed is the remaining total over screen
    /// size per second, signed by the last move or, if that is zero, by the summed direction.
    /// </summary>
    private void EvTouchUp()
    {
        if (m_SelectedbtnOnDown == m_Selectedbtn)
        {
            Vector3 vDeltaMove = GameInput.GetPosition(GameInput.siriRewiredPlayerId) - m_vLastMousePos;
            if (m_Selectedbtn.HasDragUpDown && Mathf.Abs(vDeltaMove.y) >= Mathf.Abs(vDeltaMove.x) * 0.5f)
            {
                vDeltaMove.x = 0;
                m_vTotalDeltaSwipe.x = 0;
            }
            else
            {
                vDeltaMove.y = 0;
                m_vTotalDeltaSwipe.y = 0;
            }
            m_vTotalDeltaSwipe.x += Mathf.Abs(vDeltaMove.x);
            m_vTotalDeltaSwipe.y += Mathf.Abs(vDeltaMove.y);

            float fDeltaTime = Time.unscaledTime - m_fTimePressed;

            // Example: an x total of 400 on a 1920-wide screen over 0.5 s gives 400/1920/0.5 ≈
            // 0.42, which is at least the default 0.2, so a rightward flick is passed on. A zero
            // elapsed time gives a speed of 0, so no swipe.
            if (fDeltaTime > 0)
            {
                if (m_vTotalDeltaSwipe.x > m_vTotalDeltaSwipe.y)
                    m_fCurrentSpeed = Mathf.Sign(vDeltaMove.x != 0f ? vDeltaMove.x : m_vDeltaPos.x) * ((m_vTotalDeltaSwipe.x / TouchWidth) / fDeltaTime);
                else
                    m_fCurrentSpeed = Mathf.Sign(vDeltaMove.y != 0f ? vDeltaMove.y : m_vDeltaPos.y) * ((m_vTotalDeltaSwipe.y / TouchHeight) / fDeltaTime);
            }
            else
                m_fCurrentSpeed = 0f;

            // A fast enough swipe becomes a drag one unit past the limit, which EvDeltaDrag turns
            // into a focus move in that direction if an active neighbour exists.
            if (Mathf.Abs(m_fCurrentSpeed) >= _MinSpeedForShortSwipe)
            {
                if (Mathf.Sign(m_fCurrentSpeed) > 0)
                {
                    if (m_vTotalDeltaSwipe.x > m_vTotalDeltaSwipe.y)
                        m_Selectedbtn.EvDeltaDrag(new Vector3(m_Selectedbtn._MaxDragDist.x + 1f, 0f, 0f));
                    else
                        m_Selectedbtn.EvDeltaDrag(new Vector3(0f, m_Selectedbtn._MaxDragDist.y + 1f, 0f));
                }
                else
                {
                    if (m_vTotalDeltaSwipe.x > m_vTotalDeltaSwipe.y)
                        m_Selectedbtn.EvDeltaDrag(new Vector3(-m_Selectedbtn._MaxDragDist.x - 1f, 0f, 0f));
                    else
                        m_Selectedbtn.EvDeltaDrag(new Vector3(0f, -m_Selectedbtn._MaxDragDist.y - 1f, 0f));
                }
            }
        }

        // Gesture state is cleared. Reassigning Selected zeroes the drag, so the button eases back
        // to rest.
        m_vTotalDeltaSwipe = Vector2.zero;
        m_vDeltaPos = Vector2.zero;
        m_fCurrentSpeed = 0f;
        m_Selectedbtn.Selected = true;
    }

    /// <summary>
    /// Raises the event that matches the focused button and stops virtual-button listening. If no
    /// button matches, nothing is raised and listening continues.
    /// </summary>
    private void EvBtnPressed()
    {
        if (_BtnResume._Button == m_Selectedbtn._Button)
        {
            if (EventBtnResumePressed != null)
                EventBtnResumePressed();
            GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
        }
        else if (_BtnLaser._Button == m_Selectedbtn._Button)
        {
            if (EventBtnLaserPressed != null)
                EventBtnLaserPressed();
            GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
        }
        else if (_BtnMegabomb._Button == m_Selectedbtn._Button)
        {
            if (EventBtnMegaBombPressed != null)
                EventBtnMegaBombPressed();
            GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
        }
        else if (_BtnEShield._Button == m_Selectedbtn._Button)
        {
            if (EventBtnEShieldPressed != null)
                EventBtnEShieldPressed();
            GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
        }
    }

    private void EvMoveToNextBtn(GameObject goNextButton)
    {
        SelectBtn(goNextButton);
    }

    /// <summary>
    /// Reached from a button's EvDeltaDrag when a drag passes its limit. Recording the new button
    /// as the touch-down one lets the same gesture keep steering, and lets its release still count
    /// as a swipe.
    /// </summary>
    private void EvFocusChanged(GameObject go)
    {
        SelectBtn(go);
        m_SelectedbtnOnDown = m_Selectedbtn;
        m_vTotalDeltaSwipe = Vector2.zero;
        m_vDeltaPos = Vector2.zero;
        m_fCurrentSpeed = 0f;
    }
}
