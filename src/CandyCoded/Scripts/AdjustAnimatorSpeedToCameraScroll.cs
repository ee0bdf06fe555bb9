/*
 * At start, scales the Animator's playback speed by the selected difficulty's scroll multiplier
 * relative to the normal one.
 */
using UnityEngine;

public class AdjustAnimatorSpeedToCameraScroll : MonoBehaviour {
	
	// Use this for initialization
	void Start () {

		if (GetComponent<Animator>() != null && (int)GameSettings.SelectedDifficulty > 0)
		{
			DifficultyLevel difficulty = null;
			switch (GameSettings.SelectedDifficulty)
			{
			case EGameDifficulty.Hard:
				difficulty = TSingleton<GlobalGameData>.singleton.difficultyHard;
				break;
			case EGameDifficulty.Insane:
				difficulty = TSingleton<GlobalGameData>.singleton.difficultyInsane;
				break;
			case EGameDifficulty.Nightmare:
				difficulty = TSingleton<GlobalGameData>.singleton.difficultyNightmare;
				break;
			default:
				difficulty = TSingleton<GlobalGameData>.singleton.difficultyNormal;
				break;
			}

			// Speed is a ratio to normal, e.g. a multiplier of 1.5 against normal's 1.0 gives
			// speed 1.5; the guard above skips difficulty 0 and objects without an Animator.
			GetComponent<Animator>().speed = difficulty.scrollMultiplier / TSingleton<GlobalGameData>.singleton.difficultyNormal.scrollMultiplier;
		}

	}
}
