using UnityEngine;
using System;

/// <summary>
/// The card on the radar screen. Its animator (RadarController._CardAnimator) calls these
/// from the animation events at the end of the "Hide" and "MakeInvisible" clips.
/// </summary>
public class RadarCard : MonoBehaviour
{
	public static event Action EventCardHidden;
	public static event Action EventCardInvisible;

	/// <summary>
	/// The beam left the card: it is hidden again
	/// </summary>
	public void EvCardHidden()
	{
		if (EventCardHidden != null)
		{
			EventCardHidden();
		}
	}

	/// <summary>
	/// The card faded out completely: the radar can move it
	/// </summary>
	public void EvCardInvisible()
	{
		if (EventCardInvisible != null)
		{
			EventCardInvisible();
		}
	}
}
