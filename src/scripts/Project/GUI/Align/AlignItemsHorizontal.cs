/*
 * Lines up a set of renderers along local X, with _Offset as the gap after each object. The row
 * can run rightward from 0, run leftward from 0, or be centred near 0. Alignment runs in Awake
 * when _AlignOnAwake is set, and each time the optional localized text mesh reports a new
 * language.
 */
using UnityEngine;
using System;

public class AlignItemsHorizontal : MonoBehaviour 
{
	[Serializable]
	public class AlignObject
	{
		public Renderer _Renderer;
		public float _Offset;
	}
		
	public enum EAlignType
	{
		LEFT,
		CENTER,
		RIGHT
	}
	
	public LocalizationTextMesh _LocalizationTextMesh;
	
	public bool			_AlignOnAwake;
	public EAlignType	_AlignType;
	
	[ArrayPrettyIndexer(1, "Object")]
	public AlignObject[]	_AllObjects;
	
	public void Awake()
	{
		// The handler is added in Awake and removed only in OnDestroy, so realignment also happens
		// while this component is disabled.
		if (null != _LocalizationTextMesh)
		{
			_LocalizationTextMesh.EventNewLanguageLoaded += EvLocalizationTextMeshChanged;
		}
		
		if (_AlignOnAwake)
		{
			Align();
		}
	}
	
	void OnDestroy ()
	{
		if (null != _LocalizationTextMesh)
		{
			_LocalizationTextMesh.EventNewLanguageLoaded -= EvLocalizationTextMeshChanged;
		}
	}
	
	void EvLocalizationTextMeshChanged (LocalizationTextMesh pComponent)
	{
		Align();
	}	
	
	public void Align ()
	{
		switch (_AlignType)
		{
			case EAlignType.LEFT:
			{
				AlignToLeft();
				break;
			}
			case EAlignType.CENTER:
			{
				AlignToCenter();
				break;
			}
			case EAlignType.RIGHT:
			{
				AlignToRight();
				break;
			}
		}
	}
	
	void AlignToLeft ()
	{
		float posX = 0.0f;
		
		for (int nObject = 0; nObject < _AllObjects.Length; nObject++)
		{
			// Each object's centre sits half its width past the running edge, and the edge then
			// moves on by the other half plus the offset. For example, widths 2 and 4 with an
			// offset of 1 give centres at 1 and 5.
			posX += _AllObjects[nObject]._Renderer.bounds.extents.x;
			
			Vector3 pos = _AllObjects[nObject]._Renderer.transform.localPosition;
			pos.x = posX;
			_AllObjects[nObject]._Renderer.transform.localPosition = pos;
			
			posX += _AllObjects[nObject]._Renderer.bounds.extents.x;
			posX += _AllObjects[nObject]._Offset;
		}
	}
	
	void AlignToRight ()
	{
		float posX = 0.0f;
		
		for (int nObject = 0; nObject < _AllObjects.Length; nObject++)
		{
			// This mirrors AlignToLeft: the first object's right edge is at 0 and later objects
			// stack toward negative X.
			posX -= _AllObjects[nObject]._Renderer.bounds.extents.x;
		
			Vector3 pos = _AllObjects[nObject]._Renderer.transform.localPosition;
			pos.x = posX;
			_AllObjects[nObject]._Renderer.transform.localPosition = pos;
			
			posX -= _AllObjects[nObject]._Renderer.bounds.extents.x;
			posX -= _AllObjects[nObject]._Offset;
		}	
	}
	
	void AlignToCenter ()
	{
		// The row starts half of AllObjectsWidth left of 0. For example, widths 2 and 4 with
		// offsets of 1 each give a total of 8, a start at -4, and centres at -3 and 1.
		float posX = -AllObjectsWidth / 2.0f;

		for (int nObject = 0; nObject < _AllObjects.Length; nObject++)
		{			
			posX += _AllObjects[nObject]._Renderer.bounds.extents.x;

			Vector3 pos = _AllObjects[nObject]._Renderer.transform.localPosition;
			pos.x = posX;
			_AllObjects[nObject]._Renderer.transform.localPosition = pos;
			
			posX += _AllObjects[nObject]._Renderer.bounds.extents.x;
			posX += _AllObjects[nObject]._Offset;
		}	
	}
	
	/// <summary>
	/// The total is the sum of the rendered widths plus every object's _Offset, the last object's
	/// offset included.
	/// </summary>
	float AllObjectsWidth
	{
		get
		{
			float width = 0.0f;
			
			for (int nObject = 0; nObject < _AllObjects.Length; nObject++)
			{						
				width += _AllObjects[nObject]._Renderer.bounds.size.x;
				width += _AllObjects[nObject]._Offset;
			}	

			return width;
		}
	}
}
