/*
 * Places a text mesh and an icon renderer side by side along local X. The layout follows the
 * horizontal column of the text's anchor (left, centre or right), puts the icon on the side given
 * by _IconAlign, and uses _IconOffset as the gap between them. Only the public Align method runs
 * the layout; no Unity callback here calls it.
 */
using UnityEngine;

public class AlignTextWithIcon : MonoBehaviour 
{
	public enum EIconAlign
	{
		LEFT,
		RIGHT
	}
	
	[Header("Text Settings")]
	public TextMesh				_Text;
	
	[Header("Icon Settings")]
	public Renderer				_Icon;
	public float				_IconOffset;
	public EIconAlign			_IconAlign;
	
	public void Align ()
	{
		// Only the horizontal part of the anchor matters, so the three anchors in each column
		// share one layout.
		switch (_Text.anchor)
		{
			case TextAnchor.UpperLeft:
			{
				TextAlignToLeft();
				break;
			}
			case TextAnchor.UpperCenter:
			{
				TextAlignToCenter();
				break;
			}
			case TextAnchor.UpperRight:
			{
				TextAlignToRight();
				break;
			}
			case TextAnchor.MiddleLeft:
			{
				TextAlignToLeft();
				break;
			}
			case TextAnchor.MiddleCenter:
			{
				TextAlignToCenter();
				break;
			}
			case TextAnchor.MiddleRight:
			{
				TextAlignToRight();
				break;
			}
			case TextAnchor.LowerLeft:
			{
				TextAlignToLeft();
				break;
			}
			case TextAnchor.LowerCenter:
			{
				TextAlignToCenter();
				break;
			}
			case TextAnchor.LowerRight:
			{
				TextAlignToRight();
				break;
			}
			default:
				break;
		}
	}
	
	void TextAlignToLeft ()
	{
		if (_IconAlign == EIconAlign.LEFT)
		{		
			// Left-anchored text grows rightward from its position. With the icon first, the
			// icon's centre sits half its width past 0, and the text starts after the full icon
			// width and the gap. For example, an icon width of 2 with an offset of 0.5 puts the
			// icon at 1 and the text at 2.5.
			Vector3 iconSize = _Icon.bounds.extents;
			
			_Icon.transform.localPosition = new Vector3(iconSize.x, _Icon.transform.localPosition.y, _Icon.transform.localPosition.z);
			_Text.transform.localPosition = new Vector3(iconSize.x*2.0f + _IconOffset, _Text.transform.localPosition.y, _Text.transform.localPosition.z);
		}
		else
		{
			Vector3 textSize = _Text.GetComponent<Renderer>().bounds.size;
			Vector3 iconSize = _Icon.bounds.extents;
			
			_Text.transform.localPosition = new Vector3(0, _Text.transform.localPosition.y, _Text.transform.localPosition.z);
			// With the icon on the right, the text stays at 0 and the icon's centre goes past the
			// text width, the gap and half the icon width.
			_Icon.transform.localPosition = new Vector3(textSize.x + iconSize.x + _IconOffset, _Icon.transform.localPosition.y, _Icon.transform.localPosition.z);
		}
	}
	
	void TextAlignToRight ()
	{
		if (_IconAlign == EIconAlign.LEFT)
		{		
			Vector3 textSize = _Text.GetComponent<Renderer>().bounds.size;
			Vector3 iconSize = _Icon.bounds.extents;
			
			_Text.transform.localPosition = new Vector3(0, _Text.transform.localPosition.y, _Text.transform.localPosition.z);
			// Right-anchored text extends leftward from 0, so a left-side icon is placed beyond
			// the text's full width plus the gap.
			_Icon.transform.localPosition = new Vector3(-textSize.x - iconSize.x -_IconOffset, _Icon.transform.localPosition.y, _Icon.transform.localPosition.z);
		}
		else
		{
			Vector3 iconSize = _Icon.bounds.extents;
			
			// The icon's right edge sits at 0. The text's right edge is the icon width plus the
			// gap further left.
			_Icon.transform.localPosition = new Vector3(-iconSize.x, _Icon.transform.localPosition.y, _Icon.transform.localPosition.z);
			_Text.transform.localPosition = new Vector3(-iconSize.x*2.0f - _IconOffset, _Text.transform.localPosition.y, _Text.transform.localPosition.z);
		}
	}
	
	void TextAlignToCenter ()
	{
		Vector3 textSize = _Text.GetComponent<Renderer>().bounds.extents;
		Vector3 iconSize = _Icon.bounds.extents;
		
		// width is half the combined width of the text, the icon and the gap, and both pieces are
		// laid out starting from -width. For example, a text width of 4, an icon width of 2 and a
		// gap of 1 give 3.5. With the icon on the left, the icon lands at -2.5 and the text centre
		// at 1.5.
		float width = textSize.x*2.0f + iconSize.x*2.0f + _IconOffset;
		width *= 0.5f;
					
		if (_IconAlign == EIconAlign.LEFT)
		{							
			_Text.transform.localPosition = new Vector3( -width + iconSize.x*2.0f + _IconOffset + textSize.x, _Text.transform.localPosition.y, _Text.transform.localPosition.z);
			_Icon.transform.localPosition = new Vector3( -width + iconSize.x, _Icon.transform.localPosition.y, _Icon.transform.localPosition.z);
		}
		else
		{							
			// The text's centre is half its width from the left end, and the icon follows after
			// the full text width and the gap.
			_Text.transform.localPosition = new Vector3(-width + textSize.x, _Text.transform.localPosition.y, _Text.transform.localPosition.z);
			_Icon.transform.localPosition = new Vector3(-width + textSize.x*2.0f + _IconOffset + iconSize.x, _Icon.transform.localPosition.y, _Icon.transform.localPosition.z);
		}
	}
	}
