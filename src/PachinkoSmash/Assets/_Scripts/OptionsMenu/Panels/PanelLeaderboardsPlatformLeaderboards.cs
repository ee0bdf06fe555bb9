/*
 * MonoBehaviour that holds a fader assigned in the inspector; its Awake and OnDestroy methods
 * contain no code.
 */
using UnityEngine;

public class PanelLeaderboardsPlatformLeaderboards : MonoBehaviour
{
	public DialogFadeInOut		_Fader;

	//------------------------------------------------------------------------//
	// METHODS																  //
	//------------------------------------------------------------------------//
	private void Awake()
	{
	}

	private void OnDestroy()
	{
	}
}
