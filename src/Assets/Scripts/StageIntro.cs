using System;
using UnityEngine;

// The stage of the first-run intro (Stage_0): stage 0 flown with the intro ship (PlayerIntro). The game starts when
// the intro flight is over (Intro) and the intro ends at the game over it always ends with; PlayerIntro then marks
// the intro as played and selects stage 1 and ship 0 again.
public class StageIntro : Stage
{
	public static event Action EventIntroCompleted;

	// PlayerShips/PlayerShip4 carries PlayerIntro
	private const int INTRO_SHIP = 3;

	protected override void Awake()
	{
		_IntroStage = true;
		GameSettings.SelectedStageType = GameSettings.EStageType.NORMAL;
		GameSettings.SelectedStage = 0;
		GameSettings.SelectedShip = INTRO_SHIP;

		base.Awake();

		Intro.EventIntroFlightFinished += EvIntroFlightFinished;
	}

	protected override void OnDestroy()
	{
		Intro.EventIntroFlightFinished -= EvIntroFlightFinished;

		base.OnDestroy();
	}

	private void EvIntroFlightFinished()
	{
		stage_state = eStageState.Game;
		enabled = true;

		LaunchStartGameEvent();
	}

	public override void EvGameOver()
	{
		if (stage_state == eStageState.GameOver)
			return;

		stage_state = eStageState.GameOver;

		LaunchGameOverEvent();

		if (EventIntroCompleted != null)
			EventIntroCompleted();
	}
}
