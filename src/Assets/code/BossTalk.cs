/*
 * Chooses boss dialogue by stage and difficulty from counters kept in PlayerPrefsWrapper per
 * stage. A completed stage adds one to the play count and sets the status to 1, while game over or
 * quitting sets the status to 0.
 */
using System;
using UnityEngine;

public class BossTalk : MonoBehaviour
{
	public static BossTalk singleton;

	public	cTalkStage[]			Stages;		//tablica ze wszystkimi rozmowami

	/// <summary>
	/// Raised only by PlayerWins, so it counts completions of the stage, not attempts.
	/// </summary>
	public	int						StagePlayCount	{ get { return PlayerPrefsWrapper.GetInt("BossTalk_StageCount_"+GameSettings.SelectedStage, 0); } set { PlayerPrefsWrapper.SetInt("BossTalk_StageCount_"+GameSettings.SelectedStage, value); } }
	public	int						StageStatus		{ get { return PlayerPrefsWrapper.GetInt("BossTalk_StageStatus_"+GameSettings.SelectedStage, 0); } set { PlayerPrefsWrapper.SetInt("BossTalk_StageStatus_"+GameSettings.SelectedStage, value); } }

	void Awake()
	{
		singleton = this;
	}

	void OnEnable()
	{
		Stage.EventGameOver			+= PlayerFails;
		Stage.EventQuitGame			+= PlayerFails;
		Stage.EventStageCompleted	+= PlayerWins;
	}

	void OnDisable()
	{
		Stage.EventGameOver			-= PlayerFails;
		Stage.EventQuitGame			-= PlayerFails;
		Stage.EventStageCompleted	-= PlayerWins;
	}

	/// <summary>
	/// Stages must have an entry for every selected stage number. Zero completions give PierwszyRaz
	/// and one gives DrugiRaz. After that, a random line is picked from the list matching the last
	/// status. Empty lists or a missing scenario give string.Empty.
	/// </summary>
	public string GetText()										//szuka odpowiedniej rozmowy
	{
		int stageNo = GameSettings.SelectedStage;
		cTalkScenario	scen = null;
		if(GameSettings.SelectedDifficulty == EGameDifficulty.Normal)		scen = Stages[stageNo].Normal;
		if(GameSettings.SelectedDifficulty == EGameDifficulty.Hard)			scen = Stages[stageNo].Hard;
		if(GameSettings.SelectedDifficulty == EGameDifficulty.Insane)		scen = Stages[stageNo].Insane;
		if(GameSettings.SelectedDifficulty == EGameDifficulty.Nightmare)	scen = Stages[stageNo].Nightmare;
		
		if(scen != null)
		{
			if(StagePlayCount == 0)		return scen.PierwszyRaz;
			if(StagePlayCount == 1)		return scen.DrugiRaz;
			if(StagePlayCount > 1)
			{
				if(StageStatus == 1 && scen.KolejneRazyPoWygranej.Length > 0)			return scen.KolejneRazyPoWygranej[UnityEngine.Random.Range(0, scen.KolejneRazyPoWygranej.Length)];
				if(StageStatus == 0 && scen.KolejneRazyPoPrzegranej.Length > 0)		return scen.KolejneRazyPoPrzegranej[UnityEngine.Random.Range(0, scen.KolejneRazyPoPrzegranej.Length)];
			}
		}
		return string.Empty;
	}

	void PlayerFails()
	{
		StageStatus = 0;												//ustawia Status
	}
	void PlayerWins()
	{
		StagePlayCount ++;												//zwieksza StageCount
		StageStatus = 1;												//ustawia Status
	}


	[System.Serializable]
	public class cTalkStage														//CZAT Z BOSSEM NA DANYM STAGE
	{
		public cTalkScenario	Normal;
		public cTalkScenario	Hard;
		public cTalkScenario	Insane;
		public cTalkScenario	Nightmare;
	}

	[System.Serializable]
	public class cTalkScenario													//CZAT Z BOSSEM
	{
		public string			PierwszyRaz;
		public string			DrugiRaz;
		public string[]			KolejneRazyPoWygranej;
		public string[]			KolejneRazyPoPrzegranej;
	}
}
