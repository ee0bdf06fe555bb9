/*
 * MonoBehaviour whose Start and Update methods contain no code.
 */
using UnityEngine;

public class PanelLeaderboardsPlatformAchievements : MonoBehaviour
{
	private void Start()
	{
		
	}

	private void Update()
	{
		
	}
}
