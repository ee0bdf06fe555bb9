using System;
using System.Collections;
using UnityEngine;

// The opening sequence of the intro stage (Stage_0), placed in the stage. It starts the stage music and map,
// holds the scroll and radio triggers back while the stage preloads, flies the intro ship in and then hands the
// ship to the player: StageIntro starts the game and the camera starts scrolling on EventIntroFlightFinished.
public class Intro : MonoBehaviour
{
	public float _PreloadTime = 1.0f;
	public float _FlightTime = 3.0f;

	public static event Action EventIntroStarted;
	public static event Action EventIntroPreloadStarted;
	public static event Action EventIntroPreloadFinished;
	public static event Action EventIntroFlyInto;
	public static event Action EventIntroFlightFinished;

	private IEnumerator Start()
	{
		// the stage, the ship and the controls wait for the sequence
		if (Stage.singleton != null)
			Stage.singleton.enabled = false;
		if (Player.singleton != null)
			Player.singleton.enabled = false;
		GameInput.IsActive = false;

		if (EventIntroStarted != null)
			EventIntroStarted();

		// preload
		if (EventIntroPreloadStarted != null)
			EventIntroPreloadStarted();

		yield return new WaitForSeconds(_PreloadTime);

		if (EventIntroPreloadFinished != null)
			EventIntroPreloadFinished();

		// the ship flies in
		if (EventIntroFlyInto != null)
			EventIntroFlyInto();

		yield return new WaitForSeconds(_FlightTime);

		if (EventIntroFlightFinished != null)
			EventIntroFlightFinished();
	}
}
