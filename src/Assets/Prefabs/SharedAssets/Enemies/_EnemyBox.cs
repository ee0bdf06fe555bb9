/*
 * Decides what a destroyed box enemy leaves behind. RandomizeBonus tries options in a fixed
 * priority order: technician points, a forced radar card, the golden chest, a wingman, a card, a
 * skin, then a weighted roll over bonusList. It writes the result into the inherited bonusType,
 * bonusStarsNo, points and zostawiaBonus fields. On radar stages, onDestroyed can still replace
 * that result with a radar card. It uses isGoldenChest from the last RandomizeBonus call to leave
 * golden chests alone, then hands over to Enemy.onDestroyed.
 */
using UnityEngine;
using System;

//script on the base object
public class EnemyBox : Enemy
{
	[Serializable]
	public class BonusSlot
	{
		public eBonusType bonusType;
		/// <summary>
		/// Cumulative upper bound of this slot, rebuilt by RandomizeBonus on every roll;
		/// NonSerialized keeps it out of Unity serialization and the inspector.
		/// </summary>
		[NonSerialized]
		public float threshold;
		public float probability = 1;
	}
	
    public BonusSlot[] bonusList = new BonusSlot[1] { new BonusSlot() };

    [Header("Cards Settings")]
    public bool _UseCards;
    public float _CardProbability = 0.0f;
    [Header("Skins Settings")]
    public bool _UseSkins;
    public float _SkinProbability = 0.0f;
    [Header("Friends Settings")]
    public bool _UseFriends;
    [Header("Tournament")]
    public bool _Reparent = true;
    [Header("Golde Chest")]
    public int _NumStarsGoldeChest = 150;
    public float _SpreadMultiplier = 3.0f;
    public float _HealthMultiplier = 10.0f;
    public GameObject _GoldenChestFx;
    private bool isGoldenChest = false;
    public bool _IgnoreScoreCopilot = false;


    /// <summary>
    /// Each force flag wins only if its own conditions also hold; otherwise control falls through
    /// to the next option in the chain.
    /// </summary>
    public void RandomizeBonus(bool isLastInList, bool forceWingman = false, bool forceGoldenChest = false, bool forceRadarCard = false)
    {
        if (!_IgnoreScoreCopilot && TechniciansManager.singleton.SelectedTechnician.PointsForPowerups)
        {
            bonusType = eBonusType.Points;
            bonusStarsNo = 0;
            // The modifier is truncated to int before multiplying, so a value of 2.5 gives points
            // × 2 and anything below 1 gives 0.
            points = points * (int)TechniciansManager.singleton.SelectedTechnician._ModifierValue;
            return;
        }
        else
        {
            // CreateRadarCard runs only when the radar card is forced; if it reports failure, the
            // golden-chest and later checks still run.
            if (forceRadarCard && CardsManager.singleton.CreateRadarCard())
            {
                if (CardsManager.singleton.CreatedTimedCard)
                {
                    Debug.LogError("radarówka nam wyczarowała czasówkę!!!");
                    bonusType = eBonusType.CardTimed;
                }
                else
                    bonusType = eBonusType.Card;

                bonusStarsNo = 0;
                points = 0;
                zostawiaBonus = true;
                return;
            }
        }
        
        if (forceGoldenChest)
        {
            bonusType = eBonusType.Star;
            bonusStarsNo = _NumStarsGoldeChest;
            points = 0;
            zostawiaBonus = true;
            _AddPointsForStars = false;
            if (_GoldenChestFx != null)
                _GoldenChestFx.SetActive(true);
            isGoldenChest = true;
            // These multiply the current values, so with the default multipliers a spread of 1
            // becomes 3 and a health of 5 becomes 50.
            bonusStarsSpread *= _SpreadMultiplier;
            health *= _HealthMultiplier;
        }
        else
        {
            // Cleared on every non-golden path, but the two early returns above leave the previous
            // value untouched.
            isGoldenChest = false;
            if (_UseFriends && SkinsManager.singleton.CanSpawnFriendPlayer && forceWingman)
            {
                bonusType = eBonusType.FriendlyShip;
                bonusStarsNo = 0;
                points = 0;
                zostawiaBonus = true;
            }
            else
            {
                // The && chain short-circuits, so CreateRandomCard runs only after the cargo and
                // probability checks pass; if any check fails, skins and then the table are tried.
                if (_UseCards && !Promocje.singleton.IsCargoAvailable(GameSettings.SelectedStage) && CardsManager.singleton.CheckIfCanSpawnCard(_CardProbability, isLastInList) && CardsManager.singleton.CreateRandomCard(GameSettings.SelectedDifficulty, isLastInList))
                {
                    if (CardsManager.singleton.CreatedTimedCard)
                        bonusType = eBonusType.CardTimed;
                    else
                        bonusType = eBonusType.Card;
                    bonusStarsNo = 0;
                    points = 0;
                    zostawiaBonus = true;
                }
                else
                {
                    if (_UseSkins && !Promocje.singleton.IsCargoAvailable(GameSettings.SelectedStage) && SkinsManager.singleton.CheckIfCanSpawnSkin(_SkinProbability, isLastInList) && SkinsManager.singleton.CreateRandomSkin(GameSettings.SelectedDifficulty, isLastInList))
                    {
                        bonusType = eBonusType.Skin;
                        bonusStarsNo = 0;
                        points = 0;
                        zostawiaBonus = true;
                    }
                    else
                    {
                        // Thresholds are running sums of probability / totalProb. Example: weights
                        // 1, 1, 2 give a total of 4 and thresholds 0.25, 0.5, 1.0, so a dice of
                        // 0.4 picks the second slot.
                        float totalProb = 0.0f;
                        foreach (var s in bonusList)
                            totalProb += s.probability;
                        float step = 0;

                        // An empty list or all-zero weights skip the roll and only log a warning,
                        // leaving the bonus fields as they were.
                        if (totalProb > Mathf.Epsilon)
                        {
                            foreach (var s in bonusList)
                            {
                                step += s.probability / totalProb;
                                s.threshold = step;
                            }

                            float dice = UnityEngine.Random.value;
                            bool b = true;
                            foreach (var s in bonusList)
                            {
                                // The epsilon lets a dice of exactly 1.0 still land in the last
                                // slot despite rounding in the summed thresholds.
                                if (dice <= s.threshold + Mathf.Epsilon)
                                {
                                    eBonusType t = s.bonusType;
                                    switch (t)
                                    {
                                        // Weapon and equipment bonuses are granted only when the
                                        // player has the item equipped or its upgrade level is at
                                        // least 0; every other type keeps b true.
                                        case eBonusType.WeaponMissile: b = Player.singleton.EquippedMissile(); break;
                                        case eBonusType.WeaponLaserForced:
                                        case eBonusType.WeaponLaser: b = SaveGame.UpgradeLevelLaser >= 0; break;
                                        case eBonusType.MegaBomb: b = SaveGame.UpgradeLevelMegaBomb >= 0; break;
                                        case eBonusType.Magnet: b = Player.singleton.EquippedMagnet(); break;
                                        case eBonusType.EnergyShield: b = SaveGame.UpgradeLevelEnergyShield >= 0; break;
                                    }
                                    // A failed gate or a none slot becomes a plain drop: a coin
                                    // flip zeroes either the stars or the points, so the box keeps
                                    // one of the two.
                                    if (!b || t == eBonusType.none)
                                    {
                                        bonusType = eBonusType.none;
                                        if (UnityEngine.Random.value < 0.5f)
                                            bonusStarsNo = 0;
                                        else
                                            points = 0;
                                    }
                                    else
                                    {
                                        bonusType = t;
                                        // Item bonuses clear both rewards and set zostawiaBonus;
                                        // Star keeps only stars, and Points keeps only points.
                                        if (t != eBonusType.Star && t != eBonusType.Points)
                                        {
                                            bonusStarsNo = 0;
                                            points = 0;
                                            zostawiaBonus = true;
                                        }
                                        if (t != eBonusType.Star)
                                            bonusStarsNo = 0;
                                        if (t != eBonusType.Points)
                                            points = 0;
                                    }
                                    break;
                                }
                            }
                        }
                        else
                            Debug.LogWarning("<" + name + "> has no bonuses!");
                    }
                }
            }
        }
    }
    public sealed override void onDestroyed(Vector3 fxPos, bool playerHit)
    {
        // On radar stages every non-golden box becomes a radar card at death, overriding whatever
        // RandomizeBonus chose; the result of CreateRadarCard is not checked here.
        if (!isGoldenChest && CardsManager.singleton.IsPlayingRadarStage())
        {
            CardsManager.singleton.CreateRadarCard();
            if (CardsManager.singleton.CreatedTimedCard)
            {
                Debug.LogError("radarówka nam wyczarowała czasówkę!!!");
                bonusType = eBonusType.CardTimed;
            }
            else
                bonusType = eBonusType.Card;

            bonusStarsNo = 0;
            points = 0;
            zostawiaBonus = true;
        }
        // The bonus fields are set first so they are already in place when the base destruction
        // runs.
        base.onDestroyed(fxPos, playerHit);
    }
}
