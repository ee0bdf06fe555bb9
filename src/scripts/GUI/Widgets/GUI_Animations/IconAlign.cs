/*
 * Places a GUI element, and can scale it, relative to the world-space rectangle visible to an
 * orthographic GUI camera. The position is the rectangle's minimum corner, plus a fraction of its
 * size taken from _ParentDelta, plus an offset measured in units of _VirtualBounds. Scaling turns
 * _SizeX and _SizeY into factors from the ratio of the virtual size to the camera size. Layout
 * runs at Start, on each re-enable after Start, and on every screen orientation change; the
 * orientation subscription is held only while the component is enabled.
 */
using UnityEngine;

public class IconAlign : MonoBehaviour
{
	public Camera	_GUICamera;
	public Bounds 	_VirtualBounds;
	
	public bool 	_AlignX = true;
	public bool 	_AlignY = true;
		
	public Vector2 	_ParentDelta;
	public Vector2	_UltrawideParentDelta;
	public Vector2 	_LocalDelta;
	
	public bool _ScaleX;
	/// <summary>
	/// The scale is captured in Awake through Init, so each scale factor applies to the authored
	/// scale instead of compounding on itself.
	/// </summary>
	private Vector3	m_vOriginalScale = Vector3.one;
	
	public float 	_SizeX = 0.5f;
	public bool		_ScaleY;
	public float 	_SizeY = 0.5f;
	
	//private
	private Transform	m_COTransform;
	private bool		m_bWasStart;
	
	//-------------------------------------------------------------------------------------------------------------
	void Awake ()
	{
		m_COTransform = transform;
		
		Init();
	}

	//-------------------------------------------------------------------------------------------------------------
	void OnEnable ()
	{
		// Layout is skipped before Start because _GUICamera may still be null until Start fills it
		// from the GUICamera singleton.
		if( m_bWasStart )
		{
			UpdateLepy(_GUICamera);
		}

		SystemManager.EventScreenOrientationChanged += EvScreenRotated;
	}

	//-------------------------------------------------------------------------------------------------------------
	void Start ()
	{
		if (null == _GUICamera)
		{
			_GUICamera = GUICamera.singleton._GUICamera;
		}
	
		UpdateLepy(_GUICamera);	
		
		m_bWasStart = true;
	}
	
	//-------------------------------------------------------------------------------------------------------------
	void OnDisable ()
	{
		SystemManager.EventScreenOrientationChanged -= EvScreenRotated;
	}
	
	//-------------------------------------------------------------------------------------------------------------
	public void Init ()
	{	
		m_vOriginalScale = m_COTransform.localScale;
	}
	
	//-------------------------------------------------------------------------------------------------------------	
	public void UpdateLepy (Camera GUICamera)
	{
		Bounds cameraBounds = new Bounds(Vector3.zero, Vector3.zero);
		// This is the world-space rectangle between the camera's viewport corners (0,0) and (1,1).
		cameraBounds.SetMinMax(GUICamera.ViewportToWorldPoint(new Vector3(0, 0, 0)), GUICamera.ViewportToWorldPoint(new Vector3(1, 1, 0)));

		Vector2 parentDelta = _ParentDelta;
		if( _UltrawideParentDelta != Vector2.zero ) // meaning, this element might want to do something different when in ultrawide (21:9)
		{
			// The two deltas are blended by aspect ratio, with clamping: 1.77 or below uses
			// _ParentDelta, 2.33 or above uses _UltrawideParentDelta. For example, an aspect of
			// 2.05 lands halfway between them.
			parentDelta = Vector2.Lerp( _ParentDelta, _UltrawideParentDelta, Mathf.InverseLerp( 1.77f, 2.33f, ScreenManager.Aspect ) );
		}

		if( _ScaleX || _ScaleY )
		{
			// multi is the number of virtual units per camera unit, and dividing a size fraction
			// by it gives the scale. For example, a virtual width of 20 against a camera width of
			// 10 with _SizeX at 0.5 gives multi 2 and a scale of 0.25.
			float multi = _VirtualBounds.size.x / cameraBounds.size.x;
			float multi1 = _VirtualBounds.size.y / cameraBounds.size.y;
			
			// An axis that is not scaled keeps 100000, so Mathf.Min picks the other axis's factor.
			float scaleX = 100000f;
			float scaleY = 100000f;
			
			if( _ScaleX )
				scaleX = _SizeX / multi;
			
			if( _ScaleY )
				scaleY = _SizeY / multi1;
			
			m_COTransform.localScale = m_vOriginalScale * Mathf.Min( scaleX, scaleY );
		}

		Vector3 pos = m_COTransform.position;
		Vector3 targetPos = cameraBounds.min;
		targetPos.z = pos.z;
		
		if(_AlignX)
		{
			// X is the camera's left edge, plus camera width times parentDelta.x, plus
			// _LocalDelta.x times the virtual width, plus the virtual centre. For example, a left
			// edge of -5, a width of 10 and a delta of 0.5, with no local offset, give 0.
			targetPos.x += 
				cameraBounds.size.x * parentDelta.x
				+_LocalDelta.x * 2.0f*_VirtualBounds.extents.x + _VirtualBounds.center.x; 
		}
		else
		{
			// An axis that is not aligned keeps the object's current world position.
			targetPos.x = pos.x;
		}
		
		if(_AlignY)
		{
			targetPos.y += 
				cameraBounds.size.y * parentDelta.y  
				+_LocalDelta.y * 2.0f*_VirtualBounds.extents.y + _VirtualBounds.center.y; 
		}
		else
		{
			targetPos.y = pos.y;
		}
		
		m_COTransform.position = targetPos;
	}
	
	//-------------------------------------------------------------------------------------------------------------	
	void EvScreenRotated (ScreenOrientation eScreenOreintation)
	{
		UpdateLepy(_GUICamera);
	}
}
