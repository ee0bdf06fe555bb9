/*
 * Keeps an icon beside a localized text mesh. The icon is placed to the left or right of the text
 * by half the text's rendered width plus _OffsetX. The placement is applied on enable and again
 * each time the text raises its new-language event, which is subscribed only while the component
 * is enabled.
 */
using UnityEngine;

public class IconLocalizationTextAlign : MonoBehaviour 
{
	public enum EAlign
	{
		LEFT,
		RIGHT
	}
	
	public LocalizationTextMesh _LocalizationText;
	public EAlign				_Align;	
	public float				_OffsetX;

	//-------------------------------------------------------------------------------------------------------------
	void OnEnable()
	{
		// Removing first prevents a duplicate handler if OnEnable runs again.
		_LocalizationText.EventNewLanguageLoaded -= EventNewLanguageLoaded;
		_LocalizationText.EventNewLanguageLoaded += EventNewLanguageLoaded;
		
		UpdatePos();
	}

	//-------------------------------------------------------------------------------------------------------------
	void OnDisable()
	{
		_LocalizationText.EventNewLanguageLoaded -= EventNewLanguageLoaded;
	}
	
	//-------------------------------------------------------------------------------------------------------------	
	void EventNewLanguageLoaded (LocalizationTextMesh coLocalization)
	{
		UpdatePos();
	}
	
	//-------------------------------------------------------------------------------------------------------------
	void UpdatePos()
	{
		Vector3 textSize 	= _LocalizationText._TextMesh.GetComponent<MeshRenderer>().bounds.size;
		Vector3 textPos 	= _LocalizationText._TextMesh.transform.localPosition;
		Vector3 thisPos 	= transform.localPosition;
		
		if (_Align == EAlign.LEFT)
		{
			// Half the renderer's width is taken as the distance from the text position to its
			// edge. For example, text at x 0 with width 4 and an offset of 0.5 puts a LEFT icon at
			// -2.5.
			thisPos.x = textPos.x - textSize.x/2.0f - _OffsetX;
			transform.localPosition = thisPos;
		}
		else
		{
			thisPos.x = textPos.x + textSize.x/2.0f + _OffsetX;
			transform.localPosition = thisPos;			
		}
	}
}
