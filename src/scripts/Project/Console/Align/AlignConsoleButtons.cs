/*
 * Lays out a row of text buttons from right to left. Each active item's root is offset along the
 * previous active item's right axis by its own text width plus _ExtraSpace. Inactive items are
 * skipped. Both enabling and each language-load event start DelayAlign, which waits one frame
 * before calling Align. Align raises EventAlignCompleted at its end.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

public class AlignConsoleButtons : MonoBehaviour
{
	//Events
	public event Action EventAlignCompleted;

	//Member Data
	public TextMeshData[] 		_Items;
	
	[Serializable]
	public class TextMeshData
	{
		public Transform	_Root;
		public TextMesh		_TextMesh;
		public float		_ExtraSpace = 10.0f;
	}
	
	//-----------------------------------------------------------
	void OnEnable ()
	{
		StartCoroutine(DelayAlign());
		
		LocalizationManager.EventNewLanguageLoaded 			+= EvNewLanguageLoaded;
	}
	
	//-----------------------------------------------------------
	void OnDisable ()
	{
		LocalizationManager.EventNewLanguageLoaded 			-= EvNewLanguageLoaded;		
	}
	
	//-----------------------------------------------------------
	void OnDestroy() 
	{
        LocalizationManager.EventNewLanguageLoaded 			-= EvNewLanguageLoaded;
	}
	
	//-----------------------------------------------------------
	public IEnumerator DelayAlign ()
	{
		// Measuring happens one frame later, not in the same frame the alignment was requested.
		yield return null;
		
		Align();
	}
	
	//-----------------------------------------------------------
	public void Align ()
	{
		if (_Items.Length > 0)
		{
			int firstItemIndex = 0;
			float width = 0;
			
			// This counts the leading inactive roots to find the first active item. If every item
			// is inactive, no positions change, but the completion event still fires.
			for (int i = 0; i < _Items.Length; ++i)
			{
				if (false == _Items[i]._Root.gameObject.activeSelf)
				{
					firstItemIndex++;
				}
				else
				{
					break;
				}
			}
			
			if (firstItemIndex < _Items.Length)
			{
				width = _Items[firstItemIndex]._TextMesh.GetComponent<Renderer>().bounds.size.x;
				// The first active item's root moves along its negative right axis by its own text
				// width plus its spacing.
				_Items[firstItemIndex]._Root.localPosition = _Items[firstItemIndex]._Root.right*( -width - _Items[firstItemIndex]._ExtraSpace );
			}
			
			for (int i = firstItemIndex+1; i < _Items.Length; ++i)
			{
				if (_Items[i]._Root.gameObject.activeSelf)
				{
					width = _Items[i]._TextMesh.GetComponent<Renderer>().bounds.size.x;				
					// Each later active item is offset from the previous active one. For example,
					// with a right axis of +X, widths 3 and 2 with spacing 10 place the items at
					// -13 and -25.
					_Items[i]._Root.localPosition = _Items[firstItemIndex]._Root.localPosition + _Items[firstItemIndex]._Root.right*( -width - _Items[i]._ExtraSpace);
					// firstItemIndex now tracks the last placed item, so any inactive items in
					// between leave no gap.
					firstItemIndex = i;
				}
			}
		}
		
		if (EventAlignCompleted != null) 
			EventAlignCompleted();	
	}
	
	//-----------------------------------------------------------	
	void EvNewLanguageLoaded (LocalizationManager.ELanguageID eLanguageID)
	{
		StartCoroutine(DelayAlign());		
	}
}
