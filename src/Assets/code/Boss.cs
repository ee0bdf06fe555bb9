/*
 * Runs a boss enemy in stages. Tower units on slots are switched on one stage at a time, and the
 * boss's own Rigidbody collision detection stays off until no stage has units left. Kills of any
 * enemy arrive through the static Enemy.onKilledEvent. BulletWaves that are created are tracked so
 * their colliders can ignore the boss before the next stage opens. A star budget set in Start or
 * SetDifficulty is paid out as health falls, and the rest is released on death, while main bosses
 * record spawn and kill counts keyed by stage and difficulty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Boss : Enemy
{
	/// <summary>
	/// Static, so it is shared by every boss. It is the share of MaxHealth turned into stars when
	/// _FinishBossStars is zero: 0.1 on a MaxHealth of 1000 gives 100 stars.
	/// </summary>
	public static float bonus_stars_weight = 0.1f;

	[Header("Boss Params")]
	public bool Skrecaj = false;
	public float MocSkrecania = 1.0f;
	public bool changesMusic = true; //for slave bosses

	/// <summary>
	/// Above zero, this fixes the star count, scaled by the difficulty's stars multiplier and
	/// rounded, instead of deriving it from health.
	/// </summary>
	public int _FinishBossStars = 0;

	public bool detonateByDoubleshot;
	/// <summary>
	/// Compared against Random.value in onDestroyed, so 0 never triggers and 1 always does. Read
	/// only when detonateByDoubleshot is set.
	/// </summary>
	public float detonationChance;

	[Serializable]
	public class TowerSlot
	{
		public Transform pivot;
		/// <summary>
		/// Stage at which this slot's unit is activated; slots sharing an index open together.
		/// </summary>
		public int stageIdx;
		/// <summary>
		/// The unit is activated for its stage but its component stays disabled, so it needs
		/// enabling from elsewhere.
		/// </summary>
		public bool _ManualActivation;
	};

	public static event Action<Boss> EventBossEnteredStage;
	public static event Action<Boss> EventBossKilled;
	public static event Action<Boss> EventStartFadeFirerate;

	public TowerSlot[] towerSlots;

	/// <summary>
	/// boss trajektorie ruchu
	/// </summary>
	public TextAsset[] TrajektorieRuchu;

	/// <summary>
	/// Compared with TowerSlot.stageIdx and advanced each time the current stage's units are all
	/// removed.
	/// </summary>
	int currentStage = 0;
	/// <summary>
	/// Counts down only while positive, so a negative value never changes.
	/// </summary>
	public float lifeTime = -1.0f;
	/// <summary>
	/// Units of the current stage not yet killed.
	/// </summary>
	List<Enemy> bossStageUnits;
	public bool IsMainBoss;
	private Vector3 prev_position; //for smooth fire direction
	private float heading;
	List<Enemy> m_vTowers;

	public bool _DisableBoldStars = true;
	/// <summary>
	/// Stars not yet paid out.
	/// </summary>
	int m_StarBonusHealth;
	Collider[] m_Colliders;
	/// <summary>
	/// Runtime copy of _DisableBoldStars, cleared on death so the final burst may use bold stars.
	/// </summary>
	bool m_bDisableBoldStars;

	/// <summary>
	/// Built once and cached. It includes inactive children. The boss is removed because
	/// GetComponentsInChildren also returns the component on its own object.
	/// </summary>
	List<Enemy> Towers
	{
		get
		{
			if(m_vTowers == null)
			{
				m_vTowers = new List<Enemy>(gameObject.GetComponentsInChildren<Enemy>(true));
				m_vTowers.Remove(this);
			}
			return m_vTowers;
		}
	}

	/// <summary>
	/// Star budget matching full health, used to pay stars in proportion to health lost.
	/// </summary>
	int total_health_stars;
	public bool _AwardsTrophy = true;
	public override sealed void Start()
	{
		SetInheritScrollSpeed(true);
		base.Start();

		if (_FinishBossStars > 0)
		{
			// For example, 20 stars with a multiplier of 1.5 gives 30.
			m_StarBonusHealth = Mathf.RoundToInt (_FinishBossStars * TSingleton<GlobalGameData>.singleton.GetStarsMultiplier( GameSettings.SelectedDifficulty ));
		}
		else
		{
			m_StarBonusHealth = Mathf.FloorToInt(MaxHealth * bonus_stars_weight);
		}

		m_bDisableBoldStars = _DisableBoldStars;
		total_health_stars = m_StarBonusHealth;
		bossStageUnits = new List<Enemy>();

		currentStage = 0;
		// Activates the stage-0 units and deactivates every other slot's unit.
		CreateTowers(currentStage);

		m_Colliders = gameObject.GetComponentsInChildren<Collider>(true);
		// mark all towers so that they are not counted in the stats
		foreach(Enemy tower in Towers)
		{
			if(tower != this)
			{
				tower.ignoreStats = true;
			}
		}


		// Handlers are subscribed only when slots exist. OnDestroy removes them regardless, and
		// removing a handler that was never added does nothing.
		if(towerSlots != null && towerSlots.Length > 0)
		{
			//disable bounds collisions
			GetComponent<Rigidbody>().detectCollisions = false;
			Enemy.onKilledEvent += EventEnemyKilled;
			BulletWave.EventBulletWaveCreated += EvBulletWaveCreated;
			BulletWave.EventBulletWaveDestroyed += EvBulletWaveDestroyed;
		}

		if (EventBossEnteredStage != null)
		{
			EventBossEnteredStage(this);
		}

		if ( IsMainBoss )
		{
			UpdateSpawnCounters();
		}
	}

	/// <summary>
	/// Counts spawns only while no kill is stored for the same stage and difficulty, so it counts
	/// attempts up to the first kill.
	/// </summary>
	void UpdateSpawnCounters()
	{
		string sKeyBase = "";

		sKeyBase += GameSettings.SelectedStage;
		sKeyBase += "_";
		sKeyBase += ((int)GameSettings.SelectedDifficulty);

		if (PlayerPrefsWrapper.GetIntSecure("BossKills_" + sKeyBase, 0) <= 0)
		{
			int nSpawns = PlayerPrefsWrapper.GetIntSecure("BossSpawn_" + sKeyBase, 0);
			nSpawns++;
			PlayerPrefsWrapper.SetIntSecure("BossSpawn_" + sKeyBase, nSpawns);
		}
	}

	void UpdateKillCounters()
	{
		string sKeyBase = "";

		sKeyBase += GameSettings.SelectedStage;
		sKeyBase += "_";
		sKeyBase += ((int)GameSettings.SelectedDifficulty);

		int nKills = PlayerPrefsWrapper.GetIntSecure("BossKills_" + sKeyBase, 0);
		nKills++;
		PlayerPrefsWrapper.SetIntSecure("BossKills_" + sKeyBase, nKills);

		if (PlayerPrefsWrapper.GetInt( "Stage" + ((int)GameSettings.SelectedStage) + "Status", 0) != 2	//wasnt completed
		    && GameSettings.SelectedDifficulty == EGameDifficulty.Normal && _AwardsTrophy)
		{
			// Because << binds tighter than & and | in C#, stage 3 gives 48, OR'd with the
			// difficulty's low three bits.
			PlayerPrefsWrapper.SetInt("ShowTrophy", GameSettings.SelectedStage << 4 | ((int)GameSettings.SelectedDifficulty) & 0x7);
		}

		// The date is stored as day-month-year on the first kill only.
		if (nKills == 1)
		{
			DateTime today = DateTime.Today;
			string dateString = "" + today.Day + "-" + today.Month + "-" + today.Year;

			PlayerPrefsWrapper.SetStringSecure("FirstKillDate_" + sKeyBase, dateString);
		}

	}

	protected override sealed void OnDestroy()
	{
		base.OnDestroy();
		Enemy.onKilledEvent -= EventEnemyKilled;
		BulletWave.EventBulletWaveCreated -= EvBulletWaveCreated;
		BulletWave.EventBulletWaveDestroyed -= EvBulletWaveDestroyed;
	}

	public override sealed void OnEnable()
	{
		base.OnEnable();
		if (parent_wave != null)
		{
			parent_wave.UpdateSpawnPosition();
		}
	}

	public override sealed void Update()
	{
		base.Update();
		if(lifeTime > 0)
		{
			lifeTime -= Time.deltaTime;
		}

		if (Skrecaj)
		{
			// Heading eases toward the sideways gap between the boss and its trajectory point at
			// 0.02, scaled by 30 and MocSkrecania. The boss is then turned about the up axis.
			heading = Mathf.Lerp(heading, (transform.position.x - getCurrentTrajectoryPoint(0.02f).x) * 30.0f * MocSkrecania, 2.0f * Time.deltaTime);
			transform.localRotation = Quaternion.AngleAxis(-heading, Vector3.up);
		}

	}

	public override sealed void onWaveTrajectoryComplete()
	{
		// TrajektorieRuchu needs at least one entry; Random.Range(0,0) returns 0 and indexing an
		// empty array throws.
		trajektoria.SwapTrajectoryData(TrajektorieRuchu[UnityEngine.Random.Range(0,TrajektorieRuchu.Length)].text);
	}

	void SetInheritScrollSpeed(bool inherit)
	{
		foreach(TowerSlot slot in towerSlots)
		{
			if(slot.pivot)
			{
				Enemy enemy = slot.pivot.GetComponent<Enemy>();
				if(enemy && enemy.weaponSlots.Length > 0)
				{
					enemy.weaponSlots[0].inheritScrollSpeed = inherit;
				}
			}
		}
	}

	/// <summary>
	/// Needs bossStageUnits, which Start creates. Every slot's Enemy is marked ignoreStats, but
	/// only slots whose stageIdx matches are activated and tracked.
	/// </summary>
	public void CreateTowers(int stage)
	{
		bossStageUnits.Clear();

		if(towerSlots != null)
		{
			foreach(TowerSlot slot in towerSlots)
			{
				if(slot.pivot)
				{
					Enemy enemy = slot.pivot.GetComponent<Enemy>(); 
					if(enemy != null)
					{
						bool active = false;
						enemy.ignoreStats = true;
						if(slot.stageIdx == stage)
						{
							active = true;
							bossStageUnits.Add(enemy);
						}

						enemy.Activate(active);
						enemy.enabled = active && !slot._ManualActivation;
				}
			}
		}
	}
	}

	override protected sealed void SetDifficulty(EGameDifficulty mode)
	{
		DifficultyModifiers difficulty = null;
		switch(mode)
		{
		// Nightmare takes the Hardcore modifiers. A mode outside these four leaves the towers
		// unchanged.
		case EGameDifficulty.Normal:
			difficulty = _DifficultyModifiersNormal;
			break;
		case EGameDifficulty.Hard:
			difficulty = _DifficultyModifiersHard;
			break;
		case EGameDifficulty.Insane:
			difficulty = _DifficultyModifiersInsane;
			break;
		case EGameDifficulty.Nightmare:
			difficulty = _DifficultyModifiersHardcore;
			break;
		}
		if(difficulty != null)
		{
			foreach(Enemy tower in Towers)
			{
				// Tower MaxHealth is set from its current health times the multiplier.
				tower.MaxHealth = tower.health * difficulty._HealthMultiplier;
			}

		}

		base.SetDifficulty(mode);

		// The budget is recomputed after the base call, so it uses MaxHealth as it stands then.
		if(_FinishBossStars == 0)
		{
			m_StarBonusHealth = Mathf.FloorToInt(MaxHealth * bonus_stars_weight);
			total_health_stars = m_StarBonusHealth;
		}
	}

	/// <summary>
	/// For each tracked BulletWave that has a collider, tells physics to ignore it against each
	/// boss collider that is enabled and active.
	/// </summary>
	void IgnoreMegabombCollision()
	{
		// get all active colliders
		foreach(BulletWave megaBomb in m_Megabombs) 
		{
			foreach(var c in m_Colliders) 
			{
				// enabled actually means nothing more than the class is active
				// it is possible to have an enabled class within a disabled
				// game object (but not vice versa!)
				if(c != null
					&& c.gameObject.activeInHierarchy
					&& c.gameObject.activeSelf
					&& megaBomb != null
					&& megaBomb.GetComponent<Collider>()
					&& c.enabled
				   )
				{
					if(c.gameObject.activeSelf)
					{
						Physics.IgnoreCollision(c, megaBomb.GetComponent<Collider>(), true);
					}
					else
					{
						// set active
						c.gameObject.SetActive(true);
						// ignore collision
						Physics.IgnoreCollision(c, megaBomb.GetComponent<Collider>(), true);
						// hide
						c.gameObject.SetActive(false);
					}
				}
			}
		}
	}

	void EventEnemyKilled(Enemy enemy)
	{
		// Removing an enemy from another stage or wave is a no-op.
		bossStageUnits.Remove(enemy);

		if(bossStageUnits.Count <= 0)
		{
			currentStage++;

			IgnoreMegabombCollision();

			CreateTowers(currentStage);
			// No slot matched the new stage, so the boss itself can be hit again.
			if (bossStageUnits.Count == 0)
			{
				//re enable bounds collisions
				GetComponent<Rigidbody>().detectCollisions = true;
			}
		}

	}

	/// <summary>
	/// Every BulletWave created while this boss is subscribed, until it is destroyed.
	/// </summary>
	List<BulletWave> m_Megabombs = new List<BulletWave>();
	void EvBulletWaveCreated(BulletWave bullet)
	{
		m_Megabombs.Add(bullet);
	}

	void EvBulletWaveDestroyed(BulletWave bullet)
	{
		m_Megabombs.Remove(bullet);
	}

	public override sealed void onDestroyed(Vector3 fxPos, bool playerHit)
	{
		//gain all health stars
		if(m_StarBonusHealth > 0)
		{
			var screenFxPos = TSingleton<GameCamera>.singleton.ClampScreenPosition(getRealPos());

			m_bDisableBoldStars = false;
			EmitStars(screenFxPos, m_StarBonusHealth);
			m_StarBonusHealth = 0;
		}

		if (detonateByDoubleshot)
		{
			// With double shot equipped and a passed roll, both wreck effects and the wreck object
			// are dropped. Otherwise the wreck effect is played as the destroy effect.
			if (Player.singleton.EquippedDoubleShot() && UnityEngine.Random.value < detonationChance)
			{
				onWreckedFx = null;
				wreckObject = null;
			}
			else 
			{
				onDestroyFx = onWreckedFx;
				onWreckedFx = null;
			}
		}

		//proceed with regular killing boss
		base.onDestroyed(fxPos, playerHit);

		if (EventBossKilled != null)
		{
			EventBossKilled(this);
		}

		if (IsMainBoss)
		{
			UpdateKillCounters();
		}

	}

	public override sealed void TakeDamage(float dmg)
	{
		base.TakeDamage(dmg);

		//check remaining health stars left
		var screenPos = TSingleton<GameCamera>.singleton.ClampScreenPosition(getRealPos());

		// Example: MaxHealth 1000, budget 100, health 745 gives a ratio of 0.745 and floor(74.5) =
		// 74. If 80 stars remained, 6 are emitted.
		float bonus_ratio = Mathf.InverseLerp(0.0f, MaxHealth, health);
		int HealthStartNo = Mathf.FloorToInt(Mathf.Lerp(0.0f, total_health_stars, bonus_ratio));
		if(m_StarBonusHealth != HealthStartNo)
		{
			// Health that rises again lowers nothing, because Max keeps the emit count at zero or
			// more.
			int stars2Emit = Mathf.Max(0, m_StarBonusHealth - HealthStartNo);
			m_StarBonusHealth = HealthStartNo;
			EmitStars(screenPos, stars2Emit);
		}
	}

	public override sealed void TakeDamage(float dmg, Vector3 pos)
	{
		// Works like the other overload, but stars appear at the hit position instead of the
		// clamped screen position.
		base.TakeDamage(dmg, pos);

		//check remaining health stars left
		float bonus_ratio = Mathf.InverseLerp(0.0f, MaxHealth, health);
		int HealthStartNo = Mathf.FloorToInt(Mathf.Lerp(0.0f, total_health_stars, bonus_ratio));
		if(m_StarBonusHealth != HealthStartNo)
		{
			int stars2Emit = Mathf.Max(0, m_StarBonusHealth - HealthStartNo);
			m_StarBonusHealth = HealthStartNo;
			EmitStars(pos, stars2Emit);
		}
	}

	void EmitStars(Vector3 pos, int stars)
	{
		if(stars > 0)
		{
			// Bursts of five or more use bold stars unless bold stars are disabled.
			if(stars > 4 && !m_bDisableBoldStars)
			{
				BonusManager.singleton.EmitStarsBold(pos, stars, bonusStarsSpread, true);
			}
			else
			{
				BonusManager.singleton.EmitStars(pos, stars, bonusStarsSpread, true);
			}
		}
	}

	public int GetHealthStartNo()
	{
		if (_FinishBossStars > 0)
		{
			return Mathf.RoundToInt (_FinishBossStars * TSingleton<GlobalGameData>.singleton.GetStarsMultiplier (GameSettings.SelectedDifficulty));
		}
		else
		{
			// Uses current health times the stage durability multiplier, not MaxHealth.
			return Mathf.FloorToInt(health * TSingleton<StageParams>.singleton.DurabilityMultiplier * bonus_stars_weight);
		}
	}	

	/// <summary>
	/// Same formula as GetHealthStartNo, with both multipliers passed in.
	/// </summary>
	public int DebugGetHealthStartNo(float fDurabilityMultiplier, float fStarsMultiplier)
	{
		if (_FinishBossStars > 0)
		{
			return Mathf.RoundToInt (_FinishBossStars * fStarsMultiplier);
		}
		else
		{
			return Mathf.FloorToInt(health * fDurabilityMultiplier * bonus_stars_weight);
		}
	}

	void OnDrawGizmos()
	{
		// In the editor, draws each slot pivot as a red sphere with a short line along its forward
		// axis.
		if(towerSlots != null)
		{
			Gizmos.color = Color.red;
			foreach(TowerSlot slot in towerSlots)
			{
				if(slot.pivot) 
				{
					Gizmos.DrawWireSphere(slot.pivot.position, 0.1f);
					Gizmos.DrawLine(slot.pivot.position, slot.pivot.position + slot.pivot.forward * 0.5f);
				}
			}
		}
	}

	public void StartFadeFirerate()
	{
		// Raises the static event for listeners to act on this boss.
		if( EventStartFadeFirerate != null )
		{
			EventStartFadeFirerate( this );
		}
	}

}
