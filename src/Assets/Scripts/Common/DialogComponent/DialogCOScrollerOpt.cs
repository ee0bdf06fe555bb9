/*
 * Scrolls a list of item transforms inside a window _ScrollHeight tall centred on this object,
 * with an optional slider that shows the position. EvBtnDown claims one touch, EvBtn moves all
 * items by the world-space y change and adds to TotalDeltaMoved, and EvBtnUp releases the touch.
 * MoveItems clamps so the first item never drops below its top rest position and the last never
 * rises above its bottom rest, then calls SliderData.UpdatePos. Callers can replace, reorder or
 * refocus the items, and the collider's enabled flag acts as the switch that allows scrolling.
 */
using System;
using System.Collections;
using UnityEngine;

public class DialogCOScrollerOpt : TDialogComponent
{
    public UnityEngine.Vector2 _ItemExt;    
    public int _NumVisibleSlots = 10;
    public float _ScrollHeight = 130.1f;
    public SliderData _Slider;    
    
    public UnityEngine.Transform[] _Items;

    /// <summary>
    /// Raised on every click that reaches EvBtnClick, before the base handling runs.
    /// </summary>
    public event Action<DialogCOScrollerOpt, int, Vector3, Camera> EventClicked;

    private UnityEngine.Transform m_COTransform;
    private Vector3 m_vLastMousePos;
    private BoxCollider m_COBoxCollider;
    
	/// <summary>
	/// Sum of the absolute y steps, in world units, during the current drag; reset to zero on touch
	/// down and on touch up.
	/// </summary>
	private float m_fTotalDeltaMoved;

    public bool ScrollEnabled
    { 
        get
        {
            return m_COBoxCollider.enabled;
        }
        set
        {
			// Turning it on only takes effect when the items' total height exceeds _ScrollHeight;
			// turning it off, or a request that fails that test, also drops any held touch so a
			// drag in progress stops.
			if (value && _Items.Length * _ItemExt.y > _ScrollHeight)
			{
                m_COBoxCollider.enabled = true;
			}
			else
			{
				m_COBoxCollider.enabled = false;
                m_nTouchID = -1;
			}
        }
    }

    public bool CanScrollMoveDown
    {
        get
        {
            if (_Items.Length > 0)
            {
                // True when the first item sits above its top rest position, _ScrollHeight / 2 -
                // _ItemExt.y / 2 (58.55 with the default 130.1 and an item height of 13); false on
                // an empty list.
                if (_Items[0].localPosition.y > _ScrollHeight / 2 - _ItemExt.y / 2)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public Transform COTransform
    {
        get { return m_COTransform; }
    }
	
	public float TotalDeltaMoved
	{
		get { return m_fTotalDeltaMoved; }
		private set { m_fTotalDeltaMoved = value; }
	}
    
    public int NumItems
    {
        get { return _Items.Length; }
    }

    protected override void Awake()
    {
        base.Awake();

        m_COTransform = transform;
        m_COBoxCollider = _Collider as BoxCollider;

        // Same test as ScrollEnabled: scrolling only when the content is taller than the window.
        m_COBoxCollider.enabled = _Items.Length * _ItemExt.y > _ScrollHeight;

        // Init runs first because it records the slider's start position and travel, which
        // UpdateSliderStatus then rescales.
        _Slider.Init();
        _Slider.UpdateSliderStatus(_Items.Length, _NumVisibleSlots);
    }

    public override bool EvBtnDown(Ray coRay, int nID, Vector3 vPos, Camera coCamera, Action<TDialogComponent, int, Camera> performAction)
    {
        RaycastHit collision;
        if (IsActive && m_nTouchID == -1
            && _Collider.Raycast(coRay, out collision, float.PositiveInfinity))
        {
            m_nTouchID = nID;
            m_vLastMousePos = vPos;
			TotalDeltaMoved = 0.0f;
        }
        return m_nTouchID != -1;
    }
    
    public override void EvBtn(TDialog.InputData cInputData)
    {
        if (m_nTouchID == cInputData.nID)
        {
            Vector3 vDelta = cInputData.coCamera.ScreenToWorldPoint(cInputData.vPos) - cInputData.coCamera.ScreenToWorldPoint(m_vLastMousePos);
            m_vLastMousePos = cInputData.vPos;
            
            MoveItems(vDelta.y);
			// Adds the requested step, not the clamped step that MoveItems applied.
			TotalDeltaMoved += Mathf.Abs(vDelta.y);
        }
    }
    
    public override bool EvBtnUp(Ray coRay, int nID, Vector3 vPos, Camera coCamera, Action<TDialogComponent, int, Camera> performAction)
    {
        if (m_nTouchID == nID)
        {
            m_nTouchID = -1;
			TotalDeltaMoved = 0.0f;
            return true;
        }
        return false;
    }

    public void MoveItems(float fDelta)
    {
        if (fDelta >= 0)
        {
            // Rest positions keep half an item inside each edge of the window. With _ScrollHeight
            // 130.1 and item height 13 the bottom limit is -58.55; a last item at -70 moved by 20
            // would reach -50, so the step is cut to 11.45 and it lands on -58.55. Because the
            // test uses >=, a last item already above the limit is pulled back down.
            if (_Items[_Items.Length - 1].localPosition.y + fDelta >= -_ScrollHeight / 2 + _ItemExt.y / 2)
            {
                fDelta = -_Items[_Items.Length - 1].localPosition.y - _ScrollHeight / 2 + _ItemExt.y / 2;
            }
        }
        else
        {
            // Mirror case: in the same example the first item is held at +58.55.
            if (_Items[0].localPosition.y + fDelta <= _ScrollHeight / 2 - _ItemExt.y / 2)
            {
                fDelta = -_Items[0].localPosition.y + _ScrollHeight / 2 - _ItemExt.y / 2;
            }
        }

        for (int i = 0; i < _Items.Length; ++i)
        {
            _Items[i].localPosition += new Vector3(0, fDelta, 0);
        }
        // The slider follows every move.
        _Slider.UpdatePos(_Items, _ItemExt, _ScrollHeight);
    }

    public bool CanMoveUp(float fDelta)
    {
        // Repeats only the upward test of MoveItems; a negative step always returns true.
        if (fDelta >= 0)
        {
            if (_Items[_Items.Length - 1].localPosition.y + fDelta >= -_ScrollHeight / 2 + _ItemExt.y / 2)
            {
                return false;
            }
        }
        return true;
    }

    public void MoveItemsFix(float fDelta)
    {
        if (fDelta >= 0)
        {
            if (_Items[_Items.Length - 1].localPosition.y + fDelta >= -_ScrollHeight / 2 + _ItemExt.y / 2)
            {
                fDelta = -_Items[_Items.Length - 1].localPosition.y - _ScrollHeight / 2 + _ItemExt.y / 2;
            }
        }
        else
        {
            // The downward limit here uses the second item (index 1) and a full item height
            // instead of the first item and half a height, so the array needs at least two items.
            if (_Items[1].localPosition.y + fDelta <= _ScrollHeight / 2 - _ItemExt.y)
            {
                fDelta = -_Items[1].localPosition.y + _ScrollHeight / 2 - _ItemExt.y;
            }
        }

        for (int i = 0; i < _Items.Length; ++i)
        {
            _Items[i].localPosition += new Vector3(0, fDelta, 0);
        }
        _Slider.UpdatePos(_Items, _ItemExt, _ScrollHeight);
    }

    public void MoveItems(float fDelta, int nStartIndex, int nEndIndex)
    {
        // Shifts only the inclusive index range and applies no end limits.
        for (int i = nStartIndex; i <= nEndIndex; ++i)
        {
            _Items[i].localPosition += new Vector3(0, fDelta, 0);
        }
        _Slider.UpdatePos(_Items, _ItemExt, _ScrollHeight);
    }  

    public bool ItemsVisible(int nStartIndex, int nEndIndex, int nPlayerIndex, int nNumFriendsBeated)
    {
        float fScrollHeight = 0;
        // Any beaten friend makes the answer true without looking at positions.
        if (nNumFriendsBeated <= 0)
        {
            if (nStartIndex > nPlayerIndex && nEndIndex <= nPlayerIndex)
            {
                // Half-window in item heights, using integer division: with 10 slots and height 13
                // this branch gives 13 * 4 + 1 = 53 and the other gives 13 * 5 + 1 = 66. The
                // smaller window applies when nEndIndex <= nPlayerIndex < nStartIndex.
                fScrollHeight = _ItemExt.y * ((_NumVisibleSlots - 1) / 2) + 1;
            }
            else
            {
                fScrollHeight = _ItemExt.y * (_NumVisibleSlots / 2) + 1;
            }

            // Visible means the start or the end item's y lies strictly inside (-fScrollHeight,
            // fScrollHeight).
            return (_Items[nStartIndex].localPosition.y > -fScrollHeight && _Items[nStartIndex].localPosition.y < fScrollHeight ||
            _Items[nEndIndex].localPosition.y > -fScrollHeight && _Items[nEndIndex].localPosition.y < fScrollHeight);
        }
        else
        {
            return true;
        }
    }

	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		// Red shows one item's size; blue below shows the collider width by the scroll window
		// height.
		Gizmos.DrawWireCube(transform.position, new Vector3(_ItemExt.x, _ItemExt.y, 1));

        Gizmos.color = Color.blue;
        if (_Collider)
        {
            Gizmos.DrawWireCube(transform.position, new Vector3((_Collider as BoxCollider).size.x, _ScrollHeight, 1));
        }
	}

    public void SetItems(UnityEngine.Transform[] tItems, float fExtraHeight)
    {
        _Items = tItems; 
        // Scrolling is enabled only when there are more items than visible slots and their height
        // plus fExtraHeight exceeds the window.
        m_COBoxCollider.enabled = (_Items.Length > _NumVisibleSlots && _Items.Length * _ItemExt.y + fExtraHeight > _ScrollHeight);

        if (tItems.Length > 0)
        {
            float fDelta = 0;
            // Snapping: a first item below its top rest is raised onto it; a short list (at most
            // _NumVisibleSlots) whose first item is above the rest is lowered onto it; a long list
            // whose last item sits above the bottom rest is lowered until the last item rests
            // there. At most one of the three applies.
            if(_Items[0].localPosition.y < _ScrollHeight / 2 - _ItemExt.y / 2)
            {
                fDelta = -_Items[0].localPosition.y + _ScrollHeight / 2 - _ItemExt.y / 2;
            }
            else if(tItems.Length <= _NumVisibleSlots && _Items[0].localPosition.y > _ScrollHeight / 2 - _ItemExt.y / 2)
            {
                fDelta = -_Items[0].localPosition.y + _ScrollHeight / 2 - _ItemExt.y / 2;
            }
            else if(tItems.Length > _NumVisibleSlots && _Items[_Items.Length - 1].localPosition.y > -(_ScrollHeight / 2 - _ItemExt.y / 2))
            {           
                fDelta = -_Items[_Items.Length - 1].localPosition.y - (_ScrollHeight / 2 - _ItemExt.y / 2);
            }

            if (fDelta != 0)
            {
                for (int i = 0; i < _Items.Length; ++i)
                {
                    _Items[i].localPosition += new Vector3(0, fDelta, 0);
                }
            }

        }
        
        if (_Slider.HasSlider)
        {
            // The slider is refreshed through a coroutine on the next frame rather than here.
            StartCoroutine(UpdateSliderStatus());
        }
    }
    
    private IEnumerator UpdateSliderStatus()
    {
        // Waits one frame, then reads whatever _Items holds at that point.
        yield return null;
        _Slider.UpdateSliderStatus(_Items.Length, _NumVisibleSlots);
        _Slider.UpdatePos(_Items, _ItemExt, _ScrollHeight);
    }
    
    public void SetFocusOnItem(int nItemIndex)
    {
        // The move aims the item's y at -_ItemExt.y / 2 (an item at 40 with height 13 gets a step
        // of -46.5), still subject to MoveItems' end limits; nothing moves when the content fits
        // the window.
        nItemIndex = Mathf.Clamp(nItemIndex, 0, _Items.Length - 1);
    
        if (nItemIndex < _Items.Length && _Items.Length * _ItemExt.y > _ScrollHeight)
        {
            MoveItems(-_Items[nItemIndex].localPosition.y - _ItemExt.y / 2);
        }
    }

    public void SetFocusOnItemNoOffset(int nItemIndex)
    {
        nItemIndex = Mathf.Clamp(nItemIndex, 0, _Items.Length - 1);
        if (nItemIndex < _Items.Length && _Items.Length * _ItemExt.y > _ScrollHeight)
        {
            // Same as SetFocusOnItem but aims the item at y = 0.
            MoveItems(-_Items[nItemIndex].localPosition.y);
        }
    }

    public float GetDeltaFocusItem(int nItemIndex)
    {
        // Returns the step that would put the item at y = 0, without moving anything or applying
        // the end limits; 0 when the index is past the end or the content fits.
        if (nItemIndex < _Items.Length && _Items.Length * _ItemExt.y > _ScrollHeight)
        {
            return -_Items[nItemIndex].localPosition.y;
        }
        return 0;
    }

    public void ResetScroll()
    {
        if (_Items.Length > 0) {

			// Puts the first item on its top rest position in one shift; unlike MoveItems it
			// neither clamps nor refreshes the slider.
			float deltay = (_ScrollHeight / 2 - _ItemExt.y / 2) - _Items[0].localPosition.y;
            for (int i = 0; i < _Items.Length; ++i)
            {
                _Items[i].localPosition += new Vector3(0, deltay, 0);
            }
        }
    }

    public void MoveItem(int nItem1From, int nItemTo)
    {
        // Reorders the array only; item positions stay as they are. nItemTo indexes the list after
        // the removal.
        System.Collections.Generic.List<Transform> tNewItems = new System.Collections.Generic.List<Transform>(_Items);
        Transform tItem1 = tNewItems[nItem1From];
        tNewItems.RemoveAt(nItem1From);
        tNewItems.Insert(nItemTo, tItem1);
        _Items = tNewItems.ToArray();
    }

    public void SwitchItems(int nItem1Index, int nItem2Index)
    {
        // Swaps positions as well as array slots, so array order still matches on-screen order.
        Vector3 vItem1Pos = _Items[nItem1Index].localPosition;
        Vector3 vItem2Pos = _Items[nItem2Index].localPosition;
        _Items[nItem1Index].localPosition = vItem2Pos;
        _Items[nItem2Index].localPosition = vItem1Pos;

        System.Collections.Generic.List<Transform> tNewItems = new System.Collections.Generic.List<Transform>(_Items);
        Transform tItem1 = tNewItems[nItem1Index];
        Transform tItem2 = tNewItems[nItem2Index];
        tNewItems[nItem1Index] = tItem2;
        tNewItems[nItem2Index] = tItem1;
        _Items = tNewItems.ToArray();
    }

    public override bool EvBtnClick(int nID, Vector3 vPos, Camera coCamera, Action<TDialogComponent, int, Camera> performAction)
    {
        if (EventClicked != null)
        {
            EventClicked(this, nID, vPos, coCamera);
        }
        return base.EvBtnClick(nID, vPos, coCamera, performAction);
    }
    
    public void RemoveAllItems()
    {
        // Only clears the array; the collider state and the slider are left as they were.
        _Items = new Transform[0];
    }

    //--------------------------------------------------  
    #region classes
    [Serializable]
    public class SliderData
    {
        /// <summary>
        /// Serializable settings for the scroll indicator: _Slider is the moving thumb, shown and
        /// hidden through _Fade when set, or else by activating _SliderRoot.
        /// </summary>
        public GameObject _SliderRoot;
        public Transform _Slider;
        /// <summary>
        /// Full downward travel of the thumb from its start position; m_fCurrentMaxPosY holds this
        /// travel after UpdateSliderStatus has shortened it.
        /// </summary>
        public float _MaxPosY;
        public DialogFadeInOut _Fade;
        
        /// <summary>
        /// Thumb y scale when every item is visible; the scale moves toward 1 as the list grows.
        /// </summary>
        public float _MaxScale = 10.02f;
        
        float m_fCurrentMaxPosY;
        /// <summary>
        /// Starts true; while false, Visible and SetVisible requests are ignored.
        /// </summary>
        bool m_bIsActive = true;
        
        Vector3 m_vInitPos;

        //--------------------------------------------------
        //properties
        public bool IsActive
        {
            get 
            {
                return m_bIsActive;
            }
            set 
            {
                // Only a change counts; going inactive hides through _Fade or else _SliderRoot,
                // but going active shows nothing until Visible or SetVisible is set again.
                if (m_bIsActive != value)
                {
                    m_bIsActive = value;
                    if (value == false)
                    {
                        if (_Fade)
                        {
                            _Fade.SetVisible(value);
                        }
                        else if (_SliderRoot)
                        {
                            _SliderRoot.SetActive(value);
                        }
                    }
                }
            }
        }

        public bool Visible
        {
            get
            {
                // Reads _Fade when present, otherwise the root's own active flag, otherwise false.
                if(_Fade)
                {
                    return _Fade.Visible;
                }
                else if(_SliderRoot)
                {
                    return _SliderRoot.activeSelf;
                }
                return false;
            }
            set
            {
                if(IsActive)
                {
                    if(_Fade)
                    {
                        _Fade.Visible = value;
                    }
                    else if(_SliderRoot)
                    {
                        _SliderRoot.SetActive(value);
                    }
                }
            }
        }
        
        public bool HasSlider
        {
            get { return _Slider != null; }
        }
        //--------------------------------------------------

        public void Init()
        {
            // Records the thumb's start position and resets the travel; without a thumb nothing is
            // recorded.
            if (_Slider)
            {
                m_vInitPos = _Slider.localPosition;
                m_fCurrentMaxPosY = _MaxPosY;
            }
        }
        
        public void UpdatePos(UnityEngine.Transform[] tItems, Vector2 vItemExt, float fScrollHeight)
        {
            if (IsActive && _Slider != null && tItems.Length > 0)
            {
				// The effective range leaves out one item height: with _ScrollHeight 130.1 and
				// item 13 it is 117.1, so each end rests at ±58.55.
				float scrollHeight = fScrollHeight - vItemExt.y ;
					
                // Total overhang of the last and first items past ±58.55. At the top (first 58.55,
                // last -158.55) delta is 100 and the ratio below is 1, leaving the thumb at its
                // start; at the bottom (first 158.55, last -58.55) the ratio is 0 and the thumb
                // drops by the full travel.
                float delta = Mathf.Abs(tItems[tItems.Length - 1].localPosition.y) - scrollHeight/2.0f 
						    + Mathf.Abs(tItems[0].localPosition.y) - scrollHeight/2.0f ;
                // With no overhang the thumb keeps its current place.
                if (delta > 0)
                {
                    float yPos = (1 - Mathf.Clamp01((Mathf.Abs(tItems[tItems.Length - 1].localPosition.y) - scrollHeight/2.0f) / delta)) * m_fCurrentMaxPosY;
                    _Slider.localPosition = m_vInitPos - new Vector3(0, yPos, 0);
                }
            }
        }
        
        public void UpdateSliderStatus(int nNumItems, int nNumVisibleItems)
        {
            // Shown only when items exceed the visible slots; the check below uses the state read
            // back from Visible, not the request, so an inactive slider keeps its scale.
            Visible = nNumItems > nNumVisibleItems;
            if (Visible && _Slider != null)
            {
                // Example: 10 visible of 40 gives ratio 0.25, scale 1 + 0.25 * 9.02 = 3.255 and
                // travel 0.75 * _MaxPosY; more items mean a shorter thumb with a longer travel.
                float fRatioItems = (float)nNumVisibleItems / (float)nNumItems;
                float yScale = Mathf.Lerp(1, _MaxScale, fRatioItems);
                m_fCurrentMaxPosY = Mathf.Lerp(_MaxPosY, 0, fRatioItems);
                _Slider.localScale = new Vector3(_Slider.localScale.x, yScale, _Slider.localScale.z);
            }
        }

        public  void SetVisible(bool bVisible)
        {
            // Same gating as the Visible setter, but calls _Fade.SetVisible instead of setting
            // _Fade.Visible.
            if (IsActive)
            {
                if (_Fade)
                {
                    _Fade.SetVisible(bVisible);
                }
                else if (_SliderRoot)
                {
                    _SliderRoot.SetActive(bVisible);
                }
            }
        }
    }
    #endregion
    //--------------------------------------------------
}
