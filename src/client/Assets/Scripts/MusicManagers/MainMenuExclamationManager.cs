/*
 * Steers an on-screen pointer toward exclamation marks that are active but off-screen. The marks'
 * visibility events, OnEnable and Update all lead to UpdateVisible. Once any mark is on screen,
 * UpdateVisible hides the pointer and disables this component. Otherwise it selects the first
 * hidden active mark, aims the pointer at it and keeps the component enabled, so Update tracks
 * that mark every frame. A Start press in the main menu detaches the mark events.
 */
using System;
using UnityEngine;

public class MainMenuExclamationManager : MonoBehaviour
{
    public DialogFadeInOut _ExclamationPointer;
    public ObjectVisibleEventListener[] _Exclamations;
    public Vector2 _DeltaX;
    public IconAlign _Align;
    public Transform _Circle;
    /// <summary>
    /// Set after Start's first UpdateVisible; OnEnable checks it because Unity calls OnEnable
    /// before Start.
    /// </summary>
    bool m_bStartPerformed;
    /// <summary>
    /// Index into _Exclamations of the mark the pointer tracks; Update and UpdatePointer read it
    /// directly.
    /// </summary>
    int m_nSelectedExclamationMark;

    void Awake()
    {
        for (int i = 0; i < _Exclamations.Length; i++)
        {
            _Exclamations[i].EventBecameInvisible += EvExclamationMarkBecameInvisible;
            _Exclamations[i].EventBecameVisible += EvExclamationMarkBecameVisible;

        }
        DialogConsoleMainMenu.EventButtonStartGamePressed += EvBtnStartPressed;
    }

    void OnDestroy()
    {
        DialogConsoleMainMenu.EventButtonStartGamePressed -= EvBtnStartPressed;
    }

    void Start()
    {
        UpdateVisible();
        m_bStartPerformed = true;
    }

    void OnEnable()
    {
        if (m_bStartPerformed)
        {
            UpdateVisible();
        }
    }

    void EvExclamationMarkBecameInvisible()
    {
        UpdateVisible();
    }

    void UpdateVisible()
    {
        bool bHasAnyExclamation = false;
        for (int i = 0; i < _Exclamations.Length; i++)
        {
            if (_Exclamations[i]._Root.activeInHierarchy)
            {
                bHasAnyExclamation = true;
                break;
            }
        }
        if (bHasAnyExclamation)
        {
            bool bPointerVisible = false;
            for (int i = 0; i < _Exclamations.Length; i++)
            {
                if (_Exclamations[i].Visible)
                {
                    bPointerVisible = true;
                    // Picks the horizontal offset by screen half. A mark at screen x 300 on a
                    // 1920-wide screen gives 0.16, which is under 0.5, so it uses _DeltaX.x; marks
                    // on the right half use _DeltaX.y.
                    if (_Align._GUICamera.WorldToScreenPoint(_Exclamations[i]._Root.transform.position).x / Screen.width < 0.5f)
                    {
                        _Align._ParentDelta.x = _DeltaX.x;
                    }
                    else
                    {
                        _Align._ParentDelta.x = _DeltaX.y;
                    }
                    _Align.UpdateLepy(_Align._GUICamera);
                    break;
                }
            }
            // The pointer is shown only when no mark is visible on screen.
            _ExclamationPointer.Visible = !bPointerVisible;
            if (!bPointerVisible)
            {
                for (int i = 0; i < _Exclamations.Length; i++)
                {
                    if (!_Exclamations[i].Visible && _Exclamations[i]._Root.activeInHierarchy)
                    {
                        if (_Align._GUICamera.WorldToScreenPoint(_Exclamations[i]._Root.transform.position).x / Screen.width < 0.5f)
                        {
                            _Align._ParentDelta.x = _DeltaX.x;
                        }
                        else
                        {
                            _Align._ParentDelta.x = _DeltaX.y;
                        }
                        _Align.UpdateLepy(_Align._GUICamera);
                        m_nSelectedExclamationMark = i;
                        UpdatePointer();
                        break;
                    }
                }
            }
            // Update runs only while the pointer is shown, so there is no per-frame work once a
            // mark is on screen.
            enabled = !bPointerVisible;
        }
        else
        {
            // With no active mark at all, the pointer is hidden and per-frame tracking stops.
            enabled = false;
            _ExclamationPointer.Visible = false;
        }
    }

    void Update()
    {
        // Keeps aiming while the tracked mark stays active and off-screen. Once the mark appears
        // or is deactivated, UpdateVisible runs again, which may select another mark or disable
        // this component.
        if (!_Exclamations[m_nSelectedExclamationMark].Visible && _Exclamations[m_nSelectedExclamationMark]._Root.activeInHierarchy)
        {
            UpdatePointer();
        }
        else
        {
            UpdateVisible();
        }
    }

    void UpdatePointer()
    {
        // Flattened to the XY plane and normalised so that only the direction counts.
        Vector3 coPosition = _Exclamations[m_nSelectedExclamationMark]._Root.transform.position - _Circle.position;
        coPosition.z = 0;
        coPosition.Normalize();
        // Vector3.Angle is unsigned (0 to 180), so the sign comes back from y. A mark straight
        // above the circle gives 90 and then a z rotation of 90; one straight below gives a z
        // rotation of -90.
        float fAngle = Vector3.Angle(coPosition, Vector3.right);
        if (coPosition.y > 0f) fAngle = -fAngle;
        _Circle.localRotation = Quaternion.Euler(0f, 0f, -fAngle);

        if (_Align._GUICamera.WorldToScreenPoint(_Exclamations[m_nSelectedExclamationMark]._Root.transform.position).x / Screen.width < 0.5f)
        {
            _Align._ParentDelta.x = _DeltaX.x;
        }
        else
        {
            _Align._ParentDelta.x = _DeltaX.y;
        }
        _Align.UpdateLepy(_Align._GUICamera);
    }

    void EvExclamationMarkBecameVisible()
    {
        // Only hides the pointer; if the tracked mark is the one that became visible, the next
        // Update calls UpdateVisible, which disables this component.
        _ExclamationPointer.Visible = false;
    }

    void EvBtnStartPressed()
    {
        // After this, changes in mark visibility reach this component only through Update and
        // OnEnable.
        for (int i = 0; i < _Exclamations.Length; i++)
        {
            _Exclamations[i].EventBecameInvisible -= EvExclamationMarkBecameInvisible;
            _Exclamations[i].EventBecameVisible -= EvExclamationMarkBecameVisible;
        }
    }
}
