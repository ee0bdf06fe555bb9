/*
 * Spawns pickups, stars and score popups through PoolManager and decides by a random roll whether
 * weapon upgrades drop. Awake fills two lookup tables, one from bonus type to player weapon type
 * and one from bonus type to prefab, and sets the static singleton, so it must run before other
 * scripts call putBonus or canPutBonus. While enabled it listens for enemy kills, shows the
 * enemy's points and scatters its stars. Upgrade rolls use a probability kept on each
 * WeaponPlayer: a hit resets it, and a miss or a maxed weapon calls incrementUpgradeProbability.
 */
using UnityEngine;
using System.Collections.Generic;


public class BonusManager : MonoBehaviour {
	static public BonusManager singleton;

	//bonusy puszczane z dążenia ataku specjalnego
	public GameObject WeaponMissilePrefab;
	public GameObject WeaponLaserPrefab;
	public GameObject WeaponMegaBombPrefab;
	public GameObject ShieldPrefab;
	public GameObject LifePrefab;
	public GameObject MagnetPrefab;
	public GameObject EnergyShieldPrefab;
	public GameObject WeaponSingleShootPrefab;
	public GameObject WeaponDoubleShotPrefab;
	//gwiazdki 1 i 2
	public GameObject StarPrefab;
	public GameObject Star2Prefab;
	/// <summary>
	/// The two no-points star prefabs replace StarPrefab and Star2Prefab when the killed enemy's
	/// _AddPointsForStars is false.
	/// </summary>
	public GameObject StarNoPointsPrefab;
	public GameObject Star2NoPointsPrefab;
	//punkty popup
	public GameObject PointsPopupPrefab;
    public GameObject Card;
    public GameObject CardTimed;
    public GameObject SkinPrefab;
    public GameObject _SfxBonusAppears;
	public GameObject _BonusMarkerPrefab;
	public GameObject _FriendlyShipPrefab;

	[HideInInspector]
	public bool weapon_bonuses_on_screen = false;

    /// <summary>
    /// In normal stages this replaces the usual multiplier on SingleShot upgrade rolls; 1 leaves
    /// the weapon's own probability unchanged.
    /// </summary>
    public float _FireRateProbabilityScale = 1f;

    //przypisanie prefabow
	public Dictionary<eBonusType, eWeaponType> bonus2weapon = new Dictionary<eBonusType, eWeaponType> ();
	/// <summary>
	/// WeaponLaserForced and ShieldForced share the prefab of their normal type. Dictionary.Add
	/// throws on a duplicate key, so each type may appear only once.
	/// </summary>
	public Dictionary<eBonusType, GameObject> bonus2prefab = new Dictionary<eBonusType, GameObject>();


	void Awake() {
		singleton = this;

		// Prefab fields are read here, so they must be assigned in the Inspector; a null one is
		// still stored and later logs "Powerup prefab not found".
		bonus2weapon.Add (eBonusType.WeaponSingleShoot, eWeaponType.SingleShot);
		bonus2weapon.Add (eBonusType.WeaponDoubleShoot, eWeaponType.DoubleShot);
		bonus2weapon.Add (eBonusType.WeaponLaser, eWeaponType.Laser);

		bonus2prefab.Add (eBonusType.WeaponSingleShoot, WeaponSingleShootPrefab);
		bonus2prefab.Add (eBonusType.WeaponDoubleShoot, WeaponDoubleShotPrefab);
		bonus2prefab.Add (eBonusType.WeaponMissile, WeaponMissilePrefab);
		bonus2prefab.Add (eBonusType.WeaponLaser, WeaponLaserPrefab);
		bonus2prefab.Add (eBonusType.WeaponLaserForced, WeaponLaserPrefab);
		bonus2prefab.Add (eBonusType.MegaBomb, WeaponMegaBombPrefab);
		bonus2prefab.Add (eBonusType.Shield, ShieldPrefab);
		bonus2prefab.Add (eBonusType.ShieldForced, ShieldPrefab);
		bonus2prefab.Add (eBonusType.Magnet, MagnetPrefab);
		bonus2prefab.Add (eBonusType.EnergyShield, EnergyShieldPrefab);
		bonus2prefab.Add (eBonusType.Star, StarPrefab);
		bonus2prefab.Add (eBonusType.Points, PointsPopupPrefab);
        bonus2prefab.Add(eBonusType.Card, Card);
        bonus2prefab.Add(eBonusType.CardTimed, CardTimed);
        bonus2prefab.Add(eBonusType.Skin, SkinPrefab);
        bonus2prefab.Add(eBonusType.FriendlyShip, _FriendlyShipPrefab);
    }

	void OnEnable()
	{
		//SCORE: haczyk na zabicie wroga.
		Enemy.onKilledEvent += this.OnEnemyKilled;
	}
	
	void OnDisable()
	{
		Enemy.onKilledEvent -= this.OnEnemyKilled;
	}

	/// <summary>
	/// Spawns a pooled popup only for positive points; 0 or a negative value returns null without
	/// spawning.
	/// </summary>
	public Popup ShowPoints(Vector3 vPosition, int nPoints)
	{
		if (nPoints > 0) {
            Popup pop = PoolManager.Create(PointsPopupPrefab, vPosition, Quaternion.identity, PoolManager.ePoolObjectType.Default).GetComponent<Popup>();
            if (pop != null)
            {
                pop.setValue(nPoints, true);
                return pop;
            }
		}
		return null;
	}

	public void OnTournamentHumanRescued(Human human, int points)
	{
		Vector3 vPos = GameCamera.singleton.ClampScreenPosition(human.transform.position);
		ShowPoints(vPos, points);
	}

	/// <summary>
	/// The points and the stars use the same clamped position. More than 10 stars go to
	/// EmitStarsBold, which can merge five into one big star; 10 or fewer are spawned one by one.
	/// </summary>
	void OnEnemyKilled(Enemy coEnemy)
	{
		Vector3 vPos = GameCamera.singleton.ClampScreenPosition (coEnemy.getRealPos ());
		ShowPoints(vPos, coEnemy.points);

		// check if field chceking should be used
		if (coEnemy.GetStartNo() > 10)
			EmitStarsBold(vPos, coEnemy.GetStartNo(), coEnemy.bonusStarsSpread, coEnemy._AddPointsForStars);
		else
			EmitStars(vPos, coEnemy.GetStartNo(), coEnemy.bonusStarsSpread, coEnemy._AddPointsForStars);
	}

	/// <summary>
	/// Spends the count in units, 1 per small star and 5 per big star, and allows big stars only
	/// while at least 5 remain, so the stars add up to exactly no. Each pass picks a big star with
	/// chance 0.5 × 0.5 = 0.25. For example, 12 can become big (7 left), big (2 left), small,
	/// small.
	/// </summary>
	public void EmitStarsBold(Vector3 position, int no, float spread, bool bPoints = true)
	{
		// clamp position
		position = GameCamera.singleton.ClampStarsPosition (position);
		
		while (no > 0)
		{
			// select small or big star
			int ntype = 0;
			if (no < 5)
				ntype = 0;
			else
			{
				if (UnityEngine.Random.value > 0.5f)
					ntype = UnityEngine.Random.Range(0,2);
			}
			
			// emit star
			GameObject go = null;
			if (ntype == 0)
			{
                go = PoolManager.Create(bPoints ? StarPrefab.gameObject : StarNoPointsPrefab.gameObject, position, Quaternion.identity, PoolManager.ePoolObjectType.Bonus);
				no -= 1;
			}
			else
			{
                go = PoolManager.Create(bPoints ? Star2Prefab.gameObject : Star2NoPointsPrefab.gameObject, position, Quaternion.identity, PoolManager.ePoolObjectType.Bonus);
				no -= 5;
			}
			
			// set parameters
			if (go)
			{
				Bonus star = go.GetComponent<Bonus>();
				if (star)
				{
					star.Spread = spread;
					star.DisableColliderTemporarily();
				}
			}
		}
	}
	
	/// <summary>
	/// Spawns exactly no small stars at one clamped point, each given the same spread.
	/// </summary>
	public void EmitStars(Vector3 position, int no, float spread, bool bPoints = true)
	{
		// clamp position
		position = GameCamera.singleton.ClampStarsPosition (position);
		
		for (int i = 0 ; i != no ; ++i)
		{
			// emit star
            GameObject go = PoolManager.Create(bPoints ? StarPrefab.gameObject : StarNoPointsPrefab.gameObject, position, Quaternion.identity, PoolManager.ePoolObjectType.Bonus);
			
			// set parameters
			Bonus star = go.GetComponent<Bonus>();
			if (star)
			{
				star.Spread = spread;
				star.DisableColliderTemporarily();
			}
		}
	}
	
	void OnCollectedEvent(GameObject bonus_object) {
	}

	//debug uzywany w DebugHelperze
	void DebugUpgrade(GameObject upgrade) {
	
	}


	
	/// <summary>
	/// One random value is shared by player one's matching weapon and, if present, player two's.
	/// The result is true when either weapon is below max upgrade and the value falls under its
	/// upgrade probability times the multiplier. Each weapon is reset or incremented, so the call
	/// changes state even when it returns false. Types that are not weapons return false.
	/// </summary>
	public bool canPutBonus(eBonusType bonus) {
		bool bBonusActivated = false;
		float probability = UnityEngine.Random.value;

		WeaponPlayer weapon = null;
		WeaponPlayer weapon2 = null;
        if (bonus2weapon.ContainsKey (bonus))
		{
			weapon = Player.singleton.GetWeaponOfType(bonus2weapon[bonus]);
			if (Player.secondPlayer)
				weapon2 = Player.secondPlayer.GetWeaponOfType(bonus2weapon[bonus]);
		}

        // Tournament stages cut chances to a tenth, so a 0.4 upgrade probability becomes a 0.04
        // threshold.
        float toReduce = 1f;
        if (GameSettings.IsSelectedTournamentStage)
        {
            toReduce = 0.1f;
        }

        if (weapon != null)
        {
            if (GameSettings.IsSelectedNormalStage && bonus == eBonusType.WeaponSingleShoot)
                toReduce = _FireRateProbabilityScale;

            // Example: with a roll of 0.3, upgrade probability 0.5 and toReduce 1, 0.3 < 0.5, so
            // the drop is allowed and the counter resets.
            if (!weapon.isMaxUpgrade() && probability < weapon.getUpgradeProbability() * toReduce)
            {
                bBonusActivated = true;
                weapon.resetUpgradeProbability();
            }
            else
                weapon.incrementUpgradeProbability();
        }
        if (weapon2 != null)
        {
            if (GameSettings.IsSelectedNormalStage && bonus == eBonusType.WeaponSingleShoot)
                toReduce = _FireRateProbabilityScale;

            if (!weapon2.isMaxUpgrade() && probability < weapon2.getUpgradeProbability() * toReduce)
            {
                bBonusActivated = true;
                weapon2.resetUpgradeProbability();
            }
            else
                weapon2.incrementUpgradeProbability();
        }

        return bBonusActivated;
    }

    /// <summary>
    /// Spawns a bonus at the clamped position. Non-weapon types spawn straight from bonus2prefab,
    /// and Shield must first pass its own roll. Weapon types consult only player one's weapon and
    /// spawn on a hit, or whenever after_dead or bForced is set.
    /// </summary>
    public void putBonus(eBonusType bonus, Vector3 position, bool after_dead = false, float OverrideWygaszaniaPredkosci = 1f, bool bForced = false, bool temporaryUnpickable = false)
	{
		float probability = UnityEngine.Random.value;
        position = GameCamera.singleton.ClampScreenPosition(position);

        // The wingman counter for the stage is reset before any prefab lookup, so it resets even
        // if the lookup below fails.
        if (bonus == eBonusType.FriendlyShip)
        {
            SkinsManager.singleton.SetGamesWithoutWingmanSpawn(GameSettings.SelectedStage, 0);
        }
        if (bonus == eBonusType.Card || bonus == eBonusType.CardTimed)
        {
            // Any card drop resets all three ForceCard keys to -1. The error log marks a CardTimed
            // drop while ForceCardOnStage is above 0.
            if (PlayerPrefsWrapper.GetIntSecure("ForceCardOnStage", -1) > 0
                && bonus == eBonusType.CardTimed)
            {
                Debug.LogError("wypadła czasówka, a powinna radarowa permanentna!!!");
            }
            PlayerPrefsWrapper.SetIntSecure("ForceCardOnStage", -1);
            PlayerPrefsWrapper.SetIntSecure("ForceCardStageNum", -1);
            PlayerPrefsWrapper.SetIntSecure("ForceCardStageDifficulty", -1);
        }

        float toReduce = 1f;
        if (GameSettings.IsSelectedTournamentStage)
        {
            toReduce = 0.1f;
        }

        // zwiekszona szansa na tarcze
        if (bonus == eBonusType.Shield &&
		    probability >= GlobalGameData.singleton._ShieldPowerupProbability * toReduce)
        {
            // Reached when a Shield roll is at or above _ShieldPowerupProbability × toReduce, for
            // example 0.5 × 0.1 = 0.05 in a tournament; ShieldForced is a separate key and never
            // stops here.
            return;
        }
        
        WeaponPlayer player_weapon = null;
		// A type missing from bonus2prefab is dropped without a log, while a mapped null prefab
		// logs a warning.
		if (!bonus2weapon.ContainsKey(bonus))
        {
            GameObject prefab = null;

            if (bonus2prefab.TryGetValue(bonus, out prefab))
            {
                if (prefab)
                {
                    if (!after_dead)
                    {
                        SfxManager.singleton.Play(_SfxBonusAppears);
                    }
                    GameObject go = PoolManager.Create(prefab, position, Quaternion.identity, PoolManager.ePoolObjectType.Default);
					Bonus b = go.GetComponent<Bonus>();
					if (b != null)
					{
                        b.WygaszaniePredkosci = OverrideWygaszaniaPredkosci;

                        // temporaryUnpickable is honoured only on this path; the weapon path below
                        // ignores it.
                        if (temporaryUnpickable)
                            b.DisableColliderTemporarily();
                    }
                }
                else
                {
                    Debug.LogWarning("Powerup prefab not found: " + bonus.ToString());
                }
            }
            return;
        }

        player_weapon = Player.singleton.GetWeaponOfType(bonus2weapon[bonus]);
        if (player_weapon == null)
        {
            Debug.LogWarning("Weapon upgrade not found: " + bonus.ToString());
            return;
        }

        if (player_weapon.type == eWeaponType.SingleShot && GameSettings.IsSelectedNormalStage)
            toReduce = _FireRateProbabilityScale;

        // after_dead or bForced spawns even at max upgrade, and every spawn resets the counter.
        // For example, without either flag a roll of 0.7 against 0.5 misses and only increments.
        if ((!player_weapon.isMaxUpgrade() && probability < player_weapon.getUpgradeProbability() * toReduce) || after_dead || bForced)
        {
            player_weapon.resetUpgradeProbability();
			
			// analogic for powerups
			GameObject prefab = null;
            if (bonus2prefab.TryGetValue(bonus, out prefab))
            {
                if (prefab)
                {
                    if (!after_dead)
                    {
                        SfxManager.singleton.Play(_SfxBonusAppears);
                    }
                    GameObject go = PoolManager.Create(prefab, position, Quaternion.identity, PoolManager.ePoolObjectType.Default);
					Bonus b = go.GetComponent<Bonus>();
					if (b != null)
						b.WygaszaniePredkosci = OverrideWygaszaniaPredkosci;
				}
				else
				{
	                Debug.LogWarning("Powerup prefab not found: " + bonus.ToString());
				}
            }
            else
            {
                Debug.LogWarning("Unknown weapon bonus: " + bonus.ToString());
            }
            
        }
        else if (player_weapon)
        {
            player_weapon.incrementUpgradeProbability();
		}
	}
}
