/*
 * Holds a card's data: per-difficulty probabilities, per-stage availability flags, texture path
 * and localization IDs. The collected count is stored through PlayerPrefsWrapper under _CardID.
 * IsAvailableAtStage requires the card to be below its max count and the stage to be NORMAL. The
 * stage's flag for the difficulty must be set, and that difficulty's probability must be above 0.
 * The virtual members let subclasses change the max and timing rules.
 */
using UnityEngine;


public class TCard : MonoBehaviour {

	[Header("Data")]
	public string _CardID;
	public int _CardNumber;
	public int _MaxNumber = 2;


	[Header("Localization")]
	public string _DescriptionID;
	public string _ShortDescriptionID;
	public string _StoryID;


	[Header("Probability")]
	[Range(0.0f, 1.0f)] public float _ProbNormal;
	[Range(0.0f, 1.0f)] public float _ProbHard;
	[Range(0.0f, 1.0f)] public float _ProbInsine;
	[Range(0.0f, 1.0f)] public float _ProbNightmare;


	[Header("Textures Data")]
	public string _TextureResourcePath;
	public int _TextureOffset;
	public int _IconID;
	public bool _Gold;
	public bool _IgnoreStats;


	[Header("Availability")]
	public Availability[] _AvailableAtStage;
	[System.Serializable] public class Availability {
		public bool _Normal = true;
		public bool _Hard = true;
		public bool _Insine = true;
		public bool _Nightmare = true;
	}


	/// <summary>
	/// With the default _MaxNumber of 2, a stored count of 2 or more counts as maxed.
	/// </summary>
	public virtual bool IsMaxNumber {
		get {
			return PlayerPrefsWrapper.GetIntSecure(_CardID, 0) >= _MaxNumber;
		}
	}


	public virtual int NumCollected {
		get {
			return PlayerPrefsWrapper.GetIntSecure(_CardID, 0);
		}
	}


	public bool IsCollected {
		get {
			return this.NumCollected > 0;
		}
	}


	public virtual bool IsTimedActive {
		get {
			return false;
		}
	}


	public virtual float TimeActive {
		get {
			return 0.0f;
		}
	}


	/// <summary>
	/// TOURNAMENT, BONUS and any other stage type always return false.
	/// </summary>
	public virtual bool IsAvailableAtStage(GameSettings.EStageType eStageType, EGameDifficulty eDifficulty, int nStageNr) {
		if (this.IsAvailable()) {
			switch (eStageType) {
				case GameSettings.EStageType.NORMAL:
					return	this.IsAvailableAtNormalStage(nStageNr, eDifficulty) &&
							this.GetProbability(eDifficulty) > 0.0f;

				case GameSettings.EStageType.TOURNAMENT:
					return false;

				case GameSettings.EStageType.BONUS:
					return false;

				default:
					return false;
			}
		}
		return false;
	}


	/// <summary>
	/// nStageNr is 1-based: stage 1 reads _AvailableAtStage[0]. Zero, negative or out-of-range
	/// numbers return false. An unhandled difficulty logs a message and returns true.
	/// </summary>
	protected virtual bool IsAvailableAtNormalStage(int nStageNr, EGameDifficulty eDifficulty) {
		if (nStageNr > 0 && nStageNr <= _AvailableAtStage.Length) {
			switch (eDifficulty) {
				case EGameDifficulty.Normal:
					return _AvailableAtStage[nStageNr - 1]._Normal;

				case EGameDifficulty.Hard:
					return _AvailableAtStage[nStageNr - 1]._Hard;

				case EGameDifficulty.Insane:
					return _AvailableAtStage[nStageNr - 1]._Insine;

				case EGameDifficulty.Nightmare:
					return _AvailableAtStage[nStageNr - 1]._Nightmare;

				default:
					Debug.Log(this.GetType().ToString() + " -> IsAvailableAtNormalStage -> Not Implemented -> " + eDifficulty);
					return true;
			}
		}

		return false;
	}


	public virtual float GetProbability(EGameDifficulty eDifficulty) {
		switch (eDifficulty) {
			case EGameDifficulty.Normal:
				return _ProbNormal;
			
			case EGameDifficulty.Hard:
				return _ProbHard;
			
			case EGameDifficulty.Insane:
				return _ProbInsine;
			
			case EGameDifficulty.Nightmare:
				return _ProbNightmare;

			default:
				return 0.0f;
		}
	}


	/// <summary>
	/// True when the given value is at least the difficulty's probability. For example, with
	/// _ProbNormal 0.8, a value of 0.85 finds the card and 0.5 does not.
	/// </summary>
	public bool DidFoundCard(EGameDifficulty eDifficulty, float fProbability) {
		switch (eDifficulty) {
			case EGameDifficulty.Normal:
				return fProbability >= _ProbNormal;

			case EGameDifficulty.Hard:
				return fProbability >= _ProbHard;

			case EGameDifficulty.Insane:
				return fProbability >= _ProbInsine;

			case EGameDifficulty.Nightmare:
				return fProbability >= _ProbNightmare;

			default:
				return false;
		}
	}


	#region Events

	/// <summary>
	/// Writes 0 under the key "TCCG". It does not change the count stored under _CardID.
	/// </summary>
	public virtual void EvCollectedCard() {
		PlayerPrefsWrapper.SetIntSecure("TCCG", 0);
	}


	public virtual void EvTimeCardFinished() {
		
	}

	#endregion


	public virtual float GetValue() {
		return 0.0f;
	}


	#region Functions load Sprite from Texture2D

	/// <summary>
	/// Returns the sprite at _TextureResourcePath whose name equals _CardID, or null if none
	/// matches.
	/// </summary>
	public Sprite LoadSprite() {
		Sprite[] tmpSprites = LoadAllSprites();
		for (int ii = 0; ii != tmpSprites.Length; ++ii) {
			if (tmpSprites[ii].name == _CardID) {
				return tmpSprites[ii];
			}
		}
		return null;
	}

	
	public Texture2D LoadTexture() {
		Texture2D tmpTexure2D = Resources.Load<Texture2D>(_TextureResourcePath);
		return tmpTexure2D;
	}


	private Sprite[] LoadAllSprites() {
		return Resources.LoadAll<Sprite>(_TextureResourcePath);
	}

	#endregion


	public virtual bool IsAvailable() {
		return !this.IsMaxNumber;
	}


	#region Debug

	[ContextMenu("Copy ID")]
	public void CopyLocalizationID() {
		this._ShortDescriptionID = _DescriptionID;
	}


	[ContextMenu("Set Short ID")]
	public void SetShortLocalizationID() {
		// Sets the short ID to the description ID with "_BANER" appended.
		this._ShortDescriptionID = _DescriptionID + "_BANER";
	}

	#endregion

}
