/*
 * Lays out two laurel transforms around a title text and a name text, so the wider of the two
 * texts fits between the laurels, and redoes the layout whenever the panel is made visible or the
 * name changes.
 */
using UnityEngine;

/*//////////////////////////////////////////////////////////////////////////////////////////
//		CLASS
//////////////////////////////////////////////////////////////////////////////////////////*/

public class PanelLeaderboardsLeaderboardTournamentLaurs : MonoBehaviour
{
	//////////////////////////////////////////////////////////////////////////////////////////
	// member variables (public)
	
	[Header("Laur Text")]
	public TextMesh _TitleTitle;
	public TextMesh _Name;

	[Header("Laurs")]
	public Transform[] _Laurs;
	
	/// <summary>
	/// Gaps between the texts and the right laurel (_Laurs[1]) and the left laurel (_Laurs[0]).
	/// </summary>
	[Header("Laurs Offsets")]
	public float _LaurLeftOffset;
	public float _LaurRightOffset;
	
	public DialogFadeInOut _Fader;
	
	//////////////////////////////////////////////////////////////////////////////////////////
	// properties
	
	#region Properties
	
	public bool Visible
	{
		get
		{
			return _Fader.Visible;
		}
		set
		{
			_Fader.Visible = value;
			if (value)
			{
				UpdateLaursPos();
			}
		}
	}
	
	#endregion
	
	//////////////////////////////////////////////////////////////////////////////////////////
	// functions
	
	#region Public Functions
	
	public void SetVisible(bool bVisible)
	{
		_Fader.SetVisible(bVisible);
		if (bVisible)
		{
			UpdateLaursPos();
		}
	}
	
	/// <summary>
	/// The right laurel stays put. Both texts are centred one right offset plus the larger
	/// half-width to its left, and the left laurel goes a full text width plus the left offset
	/// further. E.g. right laurel at 5, both offsets 1, half-width 2: texts at 2, left laurel at 5
	/// - 1 - 4 - 1 = -1.
	/// </summary>
	private void UpdateLaursPos()
	{
		Bounds boundsLaurTitle = _TitleTitle.GetComponent<MeshRenderer>().bounds;
		Bounds boundsLaurName = _Name.GetComponent<MeshRenderer>().bounds;
		
		// Using the larger extent gives both texts one shared centre with room for the wider one.
		float fMaxTextOffset = Mathf.Max(boundsLaurTitle.extents.x, boundsLaurName.extents.x);
		
		Vector3 v3TitlePos = _TitleTitle.transform.localPosition;
		v3TitlePos.x = _Laurs[1].localPosition.x - _LaurRightOffset - fMaxTextOffset;
		_TitleTitle.transform.localPosition = v3TitlePos;
		
		Vector3 v3NamePos = _Name.transform.localPosition;
		v3NamePos.x = _Laurs[1].localPosition.x - _LaurRightOffset - fMaxTextOffset;
		_Name.transform.localPosition = v3NamePos;
		
		Vector3 v3LaurLeftPos = _Laurs[0].localPosition;
		v3LaurLeftPos.x = _Laurs[1].localPosition.x - _LaurRightOffset - fMaxTextOffset * 2 - _LaurLeftOffset;
		_Laurs[0].localPosition = v3LaurLeftPos;
	}
	
	public void SetName(string strName)
	{
		_Name.text = strName;
		UpdateLaursPos();
	}
	#endregion
}
