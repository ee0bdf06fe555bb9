/*
 * Describes one collectible ship skin: stats, effects, models, per-difficulty drop chances,
 * per-stage availability, and the five parts a player gathers to unlock it. Progress is saved
 * through PlayerPrefsWrapper under two keys: _SkinID holds the count of collected parts, and
 * _SkinID plus "Parts" holds a bitmask of which parts. Init decodes that mask into CollectedParts,
 * rewrites the count and turns the _Effects list into flags read by the properties.
 * IsAvailableAtStage combines collection state, stage flags and GetProbability to decide whether
 * the skin can drop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Skin : MonoBehaviour
{
	/// <summary>
	/// Set to 5 in the static constructor, which runs before any instance field initializer uses it
	/// to size CollectedParts; it matches SkinParts.NUM_PARTS.
	/// </summary>
	public static int NUM_SKIN_PARTS;

	[Header("Data")]
	public string _SkinID;

	public int _SkinNumber;

	public int _PixelSkinNumber;

	public float HealthModifier;

	public float SpeedModifier;

	public float DamageMultiplier;

	public float CardProbabilityModifier;

	public float _DroneAngle;

	public bool _HasEMPFury;

	public WeaponPlayer MainWeaponOverride;

	public WeaponPlayer DroneWeaponOverride;

	public PlayerWingman.BehaviorType _DroneBehavior;

	public PlayerWingman.BehaviorType _DroneBehaviorFinalSkin;

	public List<SkinEffects> _Effects;

	[Header("Probability")]
	[Range(0f, 1f)]
	public float _ProbNormal;

	[Range(0f, 1f)]
	public float _ProbHard;

	[Range(0f, 1f)]
	public float _ProbInsine;

	[Range(0f, 1f)]
	public float _ProbNightmare;

	[Header("Availability")]
	[ArrayPrettyIndexer(1, "Stage")]
	public bool[] _AvailableAtStage;

	[Header("Model Statku")]
	public string _ModelPath;

	[Header("Model Lewego Drona")]
	public string _DroneModelPath;

	[Header("Model Prawego Drona")]
	public string _DroneModelPathRight;

	[Header("Model Lewego Drona dla lasernika")]
	public string _DroneModelPathFinalSkin;

	[Header("Model Prawego Drona dla lasernika")]
	public string _DroneModelPathRightFinalSkin;

	public Material[] damageMaterials;

	public Material lockedMaterial;

	public Material _WingmanMaterial;

	public bool AnniversaryRewardSkin;

	public bool _IsPixelSkin;

	public bool _IsFinalSkin;

	/// <summary>
	/// Indexed by SkinParts values and filled from the saved mask by Init and SetCollectedParts.
	/// </summary>
	[HideInInspector]
	public bool[] CollectedParts = new bool[NUM_SKIN_PARTS];

	[Header("Wingmani")]
	public float[] WingmanHealthModifier;

	public float[] WingmanCannonModifier;

	public float WingmanSpeedModifier;

	private bool MaxFirerate;

	[HideInInspector]
	public bool DroneFirerate;

	private bool IncreasedHumanSpeed;

	[HideInInspector]
	public bool TripleLaser;

	[HideInInspector]
	public bool MiniMissiles;

	[HideInInspector]
	public bool NoCollisionDamage;

	[HideInInspector]
	public bool MaxFirerateHalved;

	private int m_extraMagnetPower;

	public string ShipName
	{
		get
		{
			// A pixel skin uses its _PixelSkinNumber text keys only after the last permanent card
			// is collected and more than one skin is owned; otherwise _SkinNumber is used.
			if (_IsPixelSkin && TSingleton<CardsManager>.singleton.LastPermanentCardCollected && TSingleton<SkinsManager>.singleton.NumCollectedSkins > 1)
			{
				return TSingleton<LocalizationManager>.singleton.GetText(string.Concat("ID_SHIP_NAME_", _PixelSkinNumber));
			}
			return TSingleton<LocalizationManager>.singleton.GetText(string.Concat("ID_SHIP_NAME_", _SkinNumber));
		}
	}

	public string ShipPositives
	{
		get
		{
			if (_IsPixelSkin && TSingleton<CardsManager>.singleton.LastPermanentCardCollected && TSingleton<SkinsManager>.singleton.NumCollectedSkins > 1)
			{
				return TSingleton<LocalizationManager>.singleton.GetText(string.Concat("ID_SHIP_POSITIVES_", _PixelSkinNumber));
			}
			return TSingleton<LocalizationManager>.singleton.GetText(string.Concat("ID_SHIP_POSITIVES_", _SkinNumber));
		}
	}

	public string ShipNegatives
	{
		get
		{
			if (_IsPixelSkin && TSingleton<CardsManager>.singleton.LastPermanentCardCollected && TSingleton<SkinsManager>.singleton.NumCollectedSkins > 1)
			{
				return TSingleton<LocalizationManager>.singleton.GetText(string.Concat("ID_SHIP_NEGATIVES_", _PixelSkinNumber));
			}
			return TSingleton<LocalizationManager>.singleton.GetText(string.Concat("ID_SHIP_NEGATIVES_", _SkinNumber));
		}
	}

	public PlayerWingman.BehaviorType DroneBehavior
	{
		get
		{
			// The final-skin drone behaviour applies only to a final skin, and only after the last
			// permanent card is collected.
			if (!_IsFinalSkin || !TSingleton<CardsManager>.singleton.LastPermanentCardCollected)
			{
				return _DroneBehavior;
			}
			return _DroneBehaviorFinalSkin;
		}
	}

	public float HumanCollectTimeMultiplier
	{
		get
		{
			if (IncreasedHumanSpeed)
			{
				// Skins with the HumanPickupSpeed effect cut human pickup time to 60%.
				return 0.6f;
			}
			return 1f;
		}
	}

	public virtual bool IsCollected
	{
		get
		{
			// Reads the saved part count, so this works even before Init decodes the mask.
			return PlayerPrefsWrapper.GetIntSecure(_SkinID, 0) >= Skin.NUM_SKIN_PARTS;
		}
	}

	public virtual bool HasCollectedAnyParts
	{
		get
		{
			return PlayerPrefsWrapper.GetIntSecure(_SkinID, 0) > 0;
		}
	}

	public int ExtraMagnetPower
	{
		get
		{
			return m_extraMagnetPower;
		}
	}

	public int NumCollectedParts
	{
		get
		{
			return PlayerPrefsWrapper.GetIntSecure(_SkinID, 0);
		}
	}

	public Skin.SkinParts UncollectedPart
	{
		get
		{
			// Integer Random.Range excludes its upper bound, so the scan starts at part 0 to 3 and
			// then wraps through all five; Body is returned when every part is collected.
			int num = UnityEngine.Random.Range(0, Skin.NUM_SKIN_PARTS - 1);
			for (int i = 0; i < Skin.NUM_SKIN_PARTS; i++)
			{
				int num1 = (i + num) % Skin.NUM_SKIN_PARTS;
				if (!CollectedParts[num1])
				{
					return (Skin.SkinParts)num1;
				}
			}
			return Skin.SkinParts.Body;
		}
	}

	public int StartFireRate
	{
		get
		{
			// Skins with the MaxFirerate effect start at fire rate 10 instead of 0.
			return (!MaxFirerate ? 0 : 10);
		}
	}

	static Skin()
	{
		Skin.NUM_SKIN_PARTS = 5;
	}

	public Skin()
	{
	}

	private int CalculateNumCollectedParts()
	{
		int num = 0;
		bool[] collectedParts = CollectedParts;
		for (int i = 0; i < collectedParts.Length; i++)
		{
			if (collectedParts[i])
			{
				num++;
			}
		}
		// Keeps the count key that IsCollected and NumCollectedParts read in step with the array.
		PlayerPrefsWrapper.SetIntSecure(_SkinID, num);
		return num;
	}

	private int EncodePartsHash()
	{
		// Part i ends up at bit NUM_SKIN_PARTS-1-i: each step sets bit 0 and then shifts left, and
		// the final right shift removes the extra shift. Example: only Body collected gives binary
		// 10000, which is 16; only RightWing gives 1.
		int num = 0;
		for (int i = 0; i < Skin.NUM_SKIN_PARTS; i++)
		{
			if (CollectedParts[i])
			{
				num |= 1;
			}
			num <<= 1;
		}
		num >>= 1;
		return num;
	}

	private void DecodePartsHash(int hash)
	{
		int num = hash;
		for (int i = 0; i < Skin.NUM_SKIN_PARTS; i++)
		{
			// Bits are read from the lowest up, so bit 0 fills the last part, mirroring
			// EncodePartsHash; bits above the fifth are ignored.
			if ((num & 1) <= 0)
			{
				CollectedParts[Skin.NUM_SKIN_PARTS - 1 - i] = false;
			}
			else
			{
				CollectedParts[Skin.NUM_SKIN_PARTS - 1 - i] = true;
			}
			num >>= 1;
		}
		CalculateNumCollectedParts();
	}

	public bool AddCollectedPart(Skin.SkinParts thePart)
	{
		// True only when the part was not already collected, so callers can tell a new part from a
		// duplicate.
		bool flag = !CollectedParts[(int)thePart];
		CollectedParts[(int)thePart] = true;
		CalculateNumCollectedParts();
		PlayerPrefsWrapper.SetIntSecure(string.Concat(_SkinID, "Parts"), EncodePartsHash());
		return flag;
	}

	public float GetProbability(EGameDifficulty eDifficulty)
	{
		switch (eDifficulty)
		{
		case EGameDifficulty.Normal:
		{
			return _ProbNormal;
		}
		case EGameDifficulty.Hard:
		{
			return _ProbHard;
		}
		case EGameDifficulty.Insane:
		{
			return _ProbInsine;
		}
		case EGameDifficulty.Nightmare:
		{
			return _ProbNightmare;
		}
		}
		// Any other difficulty gives 0, which makes IsAvailableAtStage return false.
		return 0f;
	}

	public virtual bool IsAvailableAtStage(GameSettings.EStageType eStageType, EGameDifficulty eDifficulty, int nStageNr)
	{
		// A collected skin never drops again; only normal stages can offer it, and then only with
		// its stage flag set and a positive chance for the difficulty.
		if (!IsCollected)
		{
			switch (eStageType)
			{
			case GameSettings.EStageType.NORMAL:
			{
				return (!IsAvailableAtNormalStage(nStageNr) ? false : GetProbability(eDifficulty) > 0f);
			}
			case GameSettings.EStageType.TOURNAMENT:
			{
				return false;
			}
			case GameSettings.EStageType.BONUS:
			{
				return false;
			}
			}
		}
		return false;
	}

	protected virtual bool IsAvailableAtNormalStage(int nStageNr)
	{
		// Stage numbers are 1-based, so stage 1 reads element 0; 0, negative numbers and numbers
		// past the array give false.
		if (nStageNr <= 0 || nStageNr > _AvailableAtStage.Length)
		{
			return false;
		}
		return _AvailableAtStage[nStageNr - 1];
	}

	public void Init()
	{
		// Flags are cleared before the effects are applied, so calling Init again drops effects
		// that are no longer in the list.
		MaxFirerate = false;
		DroneFirerate = false;
		TripleLaser = false;
		MiniMissiles = false;
		NoCollisionDamage = false;
		MaxFirerateHalved = false;
		IncreasedHumanSpeed = false;
		m_extraMagnetPower = 0;
		DecodePartsHash(PlayerPrefsWrapper.GetIntSecure(string.Concat(_SkinID, "Parts"), 0));
		if (_Effects != null)
		{
			foreach (SkinEffects _effect in _Effects)
			{
				switch (_effect)
				{
				case SkinEffects.MaxFirerate:
				{
					MaxFirerate = true;
					break;
				}
				case SkinEffects.DroneFirerate:
				{
					DroneFirerate = true;
					break;
				}
				case SkinEffects.TripleLaser:
				{
					TripleLaser = true;
					break;
				}
				case SkinEffects.MiniMissiles:
				{
					MiniMissiles = true;
					break;
				}
				case SkinEffects.NoCollisionDamage:
				{
					NoCollisionDamage = true;
					break;
				}
				case SkinEffects.MaxFirerateHalved:
				{
					MaxFirerateHalved = true;
					break;
				}
				case SkinEffects.HumanPickupSpeed:
				{
					IncreasedHumanSpeed = true;
					break;
				}
				case SkinEffects.ExtraMagnet:
				{
					m_extraMagnetPower = 10;
					break;
				}
				// MoreCards and SwapMainWeapon set no flag here.
				default:
				{
					break;
				}
				}
			}
		}
	}

	public void SetCollectedFully()
	{
		// Each part goes through AddCollectedPart, so both saved keys are rewritten once per part.
		for (int i = 0; i < Skin.NUM_SKIN_PARTS; i++)
		{
			AddCollectedPart((Skin.SkinParts)i);
		}
	}

	public void SetCollectedParts(int hash)
	{
		// Re-encoding after decoding stores only the low five bits: a hash of 33 (binary 100001)
		// marks RightWing and saves 1.
		DecodePartsHash(hash);
		PlayerPrefsWrapper.SetIntSecure(string.Concat(_SkinID, "Parts"), EncodePartsHash());
	}

	public bool IsCollectedPart(Skin.SkinParts part)
	{
		return CollectedParts[(int)part];
	}

	public enum SkinEffects
	{
		TripleLaser,
		DroneFirerate,
		MaxFirerate,
		MoreCards,
		MiniMissiles,
		NoCollisionDamage,
		MaxFirerateHalved,
		HumanPickupSpeed,
		SwapMainWeapon,
		ExtraMagnet
	}

	/// <summary>
	/// Values double as CollectedParts indexes; NUM_PARTS is the count of parts, not a part.
	/// </summary>
	public enum SkinParts
	{
		Body,
		LeftShield,
		RightShield,
		LeftWing,
		RightWing,
		NUM_PARTS
	}
}
