/*
 * Focus marker for a button: selecting it snaps it to the local origin at a fixed depth and fades
 * it in, deselecting fades it out. While enabled, Update moves it back toward the origin at
 * _SpeedBack units per unscaled second, so it is enabled only after a drag ends and turns itself
 * off once home. Its material color switches between enabled, disabled and max color assets,
 * keeping alpha.
 */
using UnityEngine;

public class FocusOnButton : MonoBehaviour
{
    public DialogFadeInOut _Fade;
    public SOColor _FocusColorEnabled;
    public SOColor _FocusColorDisabled;
    public SOColor _FocusColorMax;
    public float _SpeedBack = 10;
    /// <summary>
    /// Local depth kept by every position this class sets.
    /// </summary>
    private float _ZValue = 2f;
 
    public bool IsSelected
    {
        set
        {
            if (value) 
            {
                transform.localPosition = new Vector3(0, 0, _ZValue);
                enabled = false;    // Speed back off until we move it
                Visible = true;
            }
            else
            {
                Visible = false;
            }
        }
    }

    public bool Visible
    {
        set { _Fade.Visible = value; }
        get { return _Fade.Visible; }
    }

    public void SetVisible(bool bVisible)
    {
        _Fade.SetVisible(bVisible);
    }

    public bool IsDragging
    {
        set
        {
            // Dragging turns the return motion off; ending the drag enables Update so the marker
            // moves home.
            enabled = !value;   // Will come back into position when dragging
        }
    }

    public bool Enabled
    {
        set
        {
            if (_FocusColorEnabled != null && _FocusColorDisabled != null)
                GetComponent<Renderer>().material.SetColorKeepAlpha(value ? _FocusColorEnabled : _FocusColorDisabled);
        }
    }

    public void SetStateEnabled()
    {
        if (_FocusColorEnabled != null)
            GetComponent<Renderer>().material.SetColorKeepAlpha(_FocusColorEnabled);
    }
    public void SetStateDisabled()
    {
        if (_FocusColorDisabled != null)
            GetComponent<Renderer>().material.SetColorKeepAlpha(_FocusColorDisabled);
    }
    public void SetStateMax()
    {
        if (_FocusColorMax != null)
            GetComponent<Renderer>().material.SetColorKeepAlpha(_FocusColorMax);
    }

    /// <summary>
    /// The setter keeps depth at _ZValue; the getter returns the full local position, depth
    /// included.
    /// </summary>
    public Vector3 DeltaPos
    {
        set
        {
            transform.localPosition = new Vector3(value.x, value.y, _ZValue);
        }
        get
        {
            return transform.localPosition;
        }
    }

    // Use this for initialization
    void Awake()
    {
        // Stays off until a drag ends, so the marker is not pulled home while idle.
        enabled = false;
    }

    // Update is called once per frame
    void Update ()
    {
        // Unscaled time keeps it moving when the time scale is zero. Example: speed 10 and a 0.02
        // s frame move it 0.2 units, so from x = 1 it takes five frames.
        transform.localPosition = Vector3.MoveTowards(transform.localPosition, new Vector3(0, 0, _ZValue), _SpeedBack * Time.unscaledDeltaTime);
        if (transform.localPosition.x == 0)
            enabled = false;
    }
}
