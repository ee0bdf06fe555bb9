/*
 * Runs one player's consumable energy shield: a shared slot count, mirrored into
 * SaveGame.CollectedNumEnergyShield, pays for timed charges, and Update counts the current charge
 * down, slides the energy bar texture, plays up to three warning sounds and then either renews the
 * charge from another slot while the button is held or shuts the shield down. SetUpgradeLvl has to
 * run before any activation, because it builds the shield mesh and caches the particle system and
 * bar renderer that Activate, Update and EvDeactivated use. Activate is the hold-to-keep form
 * driven by button press and release handlers, while ActivateOnce gives a single charge, including
 * free lucky charges from pickups when the inventory is full. Stage, pause, death and slow-motion
 * events add or remove the input handlers and release the hold, and the static events tell other
 * code about activation, renewal and the end of hiding.
 */
using UnityEngine;

public class ShipEquipment_EnergyShield : MonoBehaviour
{
	/// <summary>
	/// Raised on each fresh activation; the bool is true only for a lucky shield from ActivateOnce
	/// that used no slot, and Activate always passes false.
	/// </summary>
	public static event System.Action<Player, bool> EventActivated;
	public static event System.Action<Player> EventDeactivated;
	/// <summary>
	/// Raised when Update renews an expiring charge from another slot while the shield is still
	/// held.
	/// </summary>
	public static event System.Action EventShieldReused;

	/// <summary>
	/// One tuning step; SetUpgradeLvl interpolates between neighbouring entries of _ShieldLevels
	/// and stores the blended time and radius in m_CurrentShieldLevel, whose prefab stays unset.
	/// </summary>
	[System.Serializable]
	public class EnergyShieldLevel
	{
		public EnergyMesh _ShieldPrefab;
		public float _ActiveTime = 1.0f;
		public float _SphereRadius = 0.5f;
	}

	public EnergyShieldLevel[] _ShieldLevels;

	[Header("Audio")]
	public AudioSource _AudioSource;
	public AudioClip _SfxActivated;
	public AudioClip _SfxDectivated;
	public AudioClip _SfxEmptySlots;
	public AudioClip _SfxWarning;
	/// <summary>
	/// Seconds of charge left at which warnings begin; Awake splits it into three equal intervals,
	/// one per warning.
	/// </summary>
	public float _WarningTime;
	/// <summary>
	/// Pitch of the first warning in x and of the third in y; the second sits midway.
	/// </summary>
	public Vector2 _WarningPitch = new Vector2(1.0f, 2.0f);
	/// <summary>
	/// Pitch read from the audio source in Awake, passed back for every non-warning sound because
	/// PlaySfx leaves its pitch on the shared source.
	/// </summary>
	float m_fInitPitch = 1.0f;

	public Animator ExplosionAnimator;

	/// <summary>
	/// Reports whether the component is enabled, which stays true while a charge is counting down
	/// even after the button is released, so it is not the same as m_bIsActive.
	/// </summary>
	public bool IsActive
	{
		get { return enabled; }
	}

	[HideInInspector]
	public Player _Player;

	/// <summary>
	/// Reads the saved count rather than the static counter, so SetUpgradeLvl changing only the
	/// counter does not change this result.
	/// </summary>
	public bool HasActiveSlots
	{
		get { return SaveGame.CollectedNumEnergyShield > 0; }
	}

	EnergyShieldLevel m_CurrentShieldLevel;
	/// <summary>
	/// True while the shield is held; clearing it does not end the charge, it only stops Update
	/// from renewing it from a new slot.
	/// </summary>
	bool m_bIsActive;

	/// <summary>
	/// Seconds left in the current charge; a value above zero means the shield is up and blocks a
	/// fresh Activate.
	/// </summary>
	float m_fCurrentActiveTime;
	public float SphereRadius
	{
		get { return m_CurrentShieldLevel._SphereRadius; }
	}
	public float MaxActiveTimeSlot
	{
		get { return m_CurrentShieldLevel._ActiveTime; }
	}
	public float CurrentActiveTime
	{
		get
		{
			return m_fCurrentActiveTime;
		}
		set
		{
			m_fCurrentActiveTime = value;
		}
	}

	EnergyMesh m_ShieldEnabled;
	/// <summary>
	/// Static, so every instance shares one slot count; the property setter also writes it to
	/// SaveGame, while SetUpgradeLvl and the pickup handler assign the field directly.
	/// </summary>
	static int m_nNumActvieSlots;
	private int NumActiveSlots
	{
		get { return m_nNumActvieSlots; }
		set
		{
			m_nNumActvieSlots = value;
			SaveGame.CollectedNumEnergyShield = m_nNumActvieSlots;
		}
	}

	ParticleSystem m_FxActive;
	Renderer m_EnergyLeftRenderer;


	/// <summary>
	/// Warnings played in the current charge, at most three; the timer is primed to a full interval
	/// on each new charge so the first warning sounds on the first frame inside the warning window.
	/// </summary>
	int m_nWarningCounter;
	float m_fWarningTimer;
	float m_fDeltaWarningTime;

	/*
	================================================================================================
	
		UNITY EVENT FUNCTIONS
	
	================================================================================================
	*/
	void Awake()
	{
		//init local vars
		m_CurrentShieldLevel = new EnergyShieldLevel();
		m_fInitPitch = _AudioSource.pitch;
		// With _WarningTime 1.5 the interval is 0.5, so warnings play at about 1.5, 1.0 and 0.5
		// seconds left.
		m_fDeltaWarningTime = _WarningTime / 3.0f;
		m_fWarningTimer = m_fDeltaWarningTime;

		// load collected general slots
		m_nNumActvieSlots = SaveGame.CollectedNumEnergyShield;

		//deactivate this component
		enabled = false;

		//register for event
		BonusEnergyShield.EventEnergyShieldCollected += EvCollectedEnergyShield;
		Weapon_PlayerCharger.EventChargedDamage += EvTookChargingDamage;
		Player.EventEndAnimFlyIntoStage += EvPlayerEndFlyingToStage;
		Player.EventPlayerDestroyed += EvPlayerDestroyed;
		Stage.EventStageCompleted += EvStageCompleted;
		DialogConsoleGamePanel.EventSloMotionEnabled += EvBtnSlowMotionEnabled;
		DialogSlomoPowerups.EventBtnResumePressed += EvBtnSlowMotionResumed;

		// The shield button handlers on GameInput are not added here; they are added once the
		// player finishes flying into the stage and again on resume from pause.
		DialogConsoleGamePanel.EventBtnPausePressed += EvBtnPausePressed;
		DialogConsolePauseMenu.EventBtnResumePressed += EvBtnResumeFromPausePressed;
		DialogSlomoPowerups.EventBtnEnergyShieldPressed += EvBtnSlowMotionEnergyShieldPressed;
	}

	void OnDestroy()
	{
		//unregister event
		BonusEnergyShield.EventEnergyShieldCollected -= EvCollectedEnergyShield;
		Weapon_PlayerCharger.EventChargedDamage -= EvTookChargingDamage;
		Player.EventEndAnimFlyIntoStage -= EvPlayerEndFlyingToStage;
		Player.EventPlayerDestroyed -= EvPlayerDestroyed;
		Stage.EventStageCompleted -= EvStageCompleted;
		DialogConsoleGamePanel.EventSloMotionEnabled -= EvBtnSlowMotionEnabled;
		DialogSlomoPowerups.EventBtnResumePressed -= EvBtnSlowMotionResumed;

		DialogConsoleGamePanel.EventBtnPausePressed -= EvBtnPausePressed;
		DialogConsolePauseMenu.EventBtnResumePressed -= EvBtnResumeFromPausePressed;
		DialogSlomoPowerups.EventBtnEnergyShieldPressed -= EvBtnSlowMotionEnergyShieldPressed;
		// These handlers are added and removed at run time, so they are removed here as well in
		// case they are still attached.
		GameInput.EventVirtualButtonReleased -= EvBtnSlowMotionEnergyShieldReleased;
		GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
		GameInput.EventVirtualButtonReleased -= GameInput_EventVirtualButtonReleased;
	}

	/// <summary>
	/// Shared by all instances: player 0's instance sets it when a pickup goes into the inventory,
	/// and Update clears it, so in the same frame a full-inventory pickup does not also start a
	/// lucky shield.
	/// </summary>
	static bool justCollected = false;

	void Update()
	{
		justCollected = false;

		// Keep ticking while held or while a charge remains; once both are false the component
		// turns itself off.
		if (m_bIsActive || m_fCurrentActiveTime > 0.0f)
		{
			//update UI
			m_fCurrentActiveTime -= Time.deltaTime;

			// change texture value
			Vector2 vOffset = new Vector2(-0.5f + Mathf.Clamp01(m_fCurrentActiveTime / MaxActiveTimeSlot), 0.0f);
			// The x offset is -0.5 plus the remaining fraction clamped to 0..1: a full charge
			// gives 0.5, half of it gives 0, and an empty one gives -0.5, which slides the bar
			// texture across.
			m_EnergyLeftRenderer.material.mainTextureOffset = vOffset;

			if (m_fCurrentActiveTime <= _WarningTime)
			{
				if (m_nWarningCounter < 3)
				{
					m_fWarningTimer += Time.deltaTime;

					if (m_fWarningTimer >= m_fDeltaWarningTime)
					{
						// Subtracting one interval instead of resetting to zero keeps the leftover
						// time, so the gaps between warnings do not drift with frame length.
						m_fWarningTimer -= m_fDeltaWarningTime;
						// The counter 0, 1 and 2 maps to lerp factors 0, 0.5 and 1; with the
						// default (1, 2) the pitches are 1.0, 1.5 and 2.0.
						PlaySfx(_SfxWarning, Mathf.Lerp(_WarningPitch.x, _WarningPitch.y, (float)m_nWarningCounter / 2.0f));
						m_nWarningCounter++;
					}
				}
			}

			//check depletition
			if (m_fCurrentActiveTime <= 0.0f)
			{
				// Held with slots left: add a full charge onto the possibly negative remainder so
				// overshoot carries over, reset the warnings and use one slot; if released or out
				// of slots, the shield shuts down.
				if (HasActiveSlots && m_bIsActive)
				{
					m_nWarningCounter = 0;
					m_fWarningTimer = m_fDeltaWarningTime;
					m_fCurrentActiveTime += MaxActiveTimeSlot;
					NumActiveSlots--;

					PlaySfx(_SfxActivated, m_fInitPitch);

					if (EventShieldReused != null)
						EventShieldReused();
				}
				else
				{
					EvDeactivated();
				}
			}
		}
		else
		{
			//hide this component
			enabled = false;
		}
	}

	//--------------------------------------------------------------------
	//--------------------------------------------------------------------
	public void SetUpgradeLvl(int nUpgradeLvl, int nCollectedNum)
	{
		// Every _MaxUpgradeVal upgrade levels move one entry along _ShieldLevels; with
		// _MaxUpgradeVal 5, level 7 gives entries 1 and 2 with lerp 0.4, and level 10 gives
		// entries 2 and 3 with lerp 0.
		int nTotalUpgradeStep = TSingleton<GlobalGameData>.singleton._MaxUpgradeVal;
		int nMaxLevel = _ShieldLevels.Length - 1;

		nUpgradeLvl = Mathf.Clamp(nUpgradeLvl, 0, TSingleton<UpgradeManager>.singleton.GetMaxUpgradeLevel(UpgradeManager.EShipEquipmentType.EnergyShield));

		int nFirstIndex = (nUpgradeLvl / nTotalUpgradeStep);
		// The upper entry is clamped to the last one, so at the top step it blends with itself.
		int nSecondIndex = Mathf.Clamp(nFirstIndex + 1, 0, nMaxLevel);
		float fLerp = (nUpgradeLvl % nTotalUpgradeStep) / (float)nTotalUpgradeStep;

		// Only the active time is scaled by the CardsManager modifier; the radius uses the plain
		// interpolation.
		m_CurrentShieldLevel._ActiveTime = Mathf.Lerp(_ShieldLevels[nFirstIndex]._ActiveTime, _ShieldLevels[nSecondIndex]._ActiveTime, fLerp) * TSingleton<CardsManager>.singleton.EnergyShieldTimeModificator;
		m_CurrentShieldLevel._SphereRadius = Mathf.Lerp(_ShieldLevels[nFirstIndex]._SphereRadius, _ShieldLevels[nSecondIndex]._SphereRadius, fLerp);

		m_nNumActvieSlots = nCollectedNum;

		//remove old prefab mesh
		if (m_ShieldEnabled)
			Destroy(m_ShieldEnabled.gameObject);

		// At exact multiples of _MaxUpgradeVal above zero the prefab comes from the previous
		// entry: with _MaxUpgradeVal 5, level 10 uses prefab 1 while its stats come from entry 2,
		// and level 0 keeps prefab 0.
		int nUpgradeIndex = nFirstIndex;
		if (nUpgradeLvl % TSingleton<GlobalGameData>.singleton._MaxUpgradeVal == 0 && nUpgradeLvl >= TSingleton<GlobalGameData>.singleton._MaxUpgradeVal)
			nUpgradeIndex--;

		//setup upgradeable prefab
		GameObject coCopyTransform = _ShieldLevels[nUpgradeIndex]._ShieldPrefab.gameObject;
		m_ShieldEnabled = Instantiate<EnergyMesh>(_ShieldLevels[nUpgradeIndex]._ShieldPrefab);
		m_ShieldEnabled.transform.parent = transform;
		// The prefab's own local pose is copied after parenting, so the instance sits relative to
		// this object as the prefab was set up.
		m_ShieldEnabled.transform.localPosition = coCopyTransform.transform.localPosition;
		m_ShieldEnabled.transform.localRotation = coCopyTransform.transform.localRotation;

		// These cached parts are what Activate, ActivateOnce, Update and EvDeactivated use.
		m_FxActive = m_ShieldEnabled._FxActive;
		m_EnergyLeftRenderer = m_ShieldEnabled._EnergyLeftRenderer;
		// Lets the mesh tell this component when hiding ends, which is relayed as
		// EventDeactivated.
		m_ShieldEnabled.EventEndHiding += EvShieldEndHiding;
	}

	/*
	================================================================================================
	
		PUBLIC FUNCTIONS
	
	================================================================================================
	*/
	/// <summary>
	/// Activate shield components untill player releases button
	/// </summary>
	public void Activate()
	{
		// A fresh charge needs no hold, a slot and no running charge; while a charge is running a
		// press only marks the hold so Update can renew it; with no hold and no slots only the
		// empty sound plays.
		if ((!m_bIsActive && HasActiveSlots && m_fCurrentActiveTime <= 0.0f))
		{
			m_bIsActive = true;
			// Enabling the component starts the Update countdown.
			enabled = true;

			//consume active slot
			m_nWarningCounter = 0;
			m_fWarningTimer = m_fDeltaWarningTime;
			m_fCurrentActiveTime = MaxActiveTimeSlot;
			// The setter saves the lowered count at once.
			NumActiveSlots--;

			//update ui
			m_ShieldEnabled.Visible = true;

			//play vfx, SFX
			m_FxActive.Play();

			PlaySfx(_SfxActivated, m_fInitPitch);

			if (EventActivated != null)
				EventActivated(_Player, false);
		}
		else if (m_fCurrentActiveTime > 0.0f)
		{
			// wait until shield stop vibrations
			m_bIsActive = true;
		}
		else if (!m_bIsActive && !HasActiveSlots)
		{
			PlaySfx(_SfxEmptySlots, m_fInitPitch);
		}
	}

	/// <summary>
	/// Activate shield once
	/// </summary>
	public void ActivateOnce(bool bLuckyShield)
	{
		// Never sets the hold flag, so Update does not renew this charge and it shuts down when it
		// runs out; a lucky shield needs no slot and uses none, and a press during a running
		// charge does nothing.
		if (!m_bIsActive && (HasActiveSlots || bLuckyShield))
		{
			if (m_fCurrentActiveTime <= 0.0f)
			{
				enabled = true;
				m_fCurrentActiveTime = MaxActiveTimeSlot;
				m_nWarningCounter = 0;
				m_fWarningTimer = m_fDeltaWarningTime;
				if (!bLuckyShield)
					NumActiveSlots--;
				m_ShieldEnabled.Visible = true;

				//play vfx, SFX
				m_FxActive.Play();
				PlaySfx(_SfxActivated, m_fInitPitch);

				if (EventActivated != null)
					EventActivated(_Player, bLuckyShield);
			}
		}
		else if (!m_bIsActive && !HasActiveSlots && m_fCurrentActiveTime <= 0.0f)
		{
			PlaySfx(_SfxEmptySlots, m_fInitPitch);
		}
	}

	/// <summary>
	/// Deactivate shields manually
	/// </summary>
	public void Deactivate()
	{
		// Only releases the hold; the shield stays up until the current charge runs out in Update.
		m_bIsActive = false;
	}

	/// <summary>
	/// Deactivate shield instantly and maybe with explode
	/// </summary>
	public void DeactivateNow(bool explode = false)
	{
		// Ends the charge at once instead of waiting for it to run out.
		m_bIsActive = false;
		EvDeactivated(explode);
	}

	/*
	================================================================================================
	
		INTERNAL FUNCTIONS
	
	================================================================================================
	*/
	void PlaySfx(AudioClip clip, float fPitch)
	{
		// The pitch stays on the shared source after the sound, so every caller passes the pitch
		// it needs.
		_AudioSource.pitch = fPitch;
		_AudioSource.PlayOneShot(clip);
	}

	/// <summary>
	/// Called when event is deactivate or duration time is reached
	/// </summary>
	void EvDeactivated(bool explode = false)
	{
		//update ui
		m_nWarningCounter = 0;
		m_fWarningTimer = m_fDeltaWarningTime;
		// Zeroing the remaining time lets the next Activate or ActivateOnce start a fresh charge.
		m_fCurrentActiveTime = 0.0f;
		m_FxActive.Stop();

		//play vfx, SFX
		if (explode)
		{
			// The explosion runs only when the component was still enabled, that is when a charge
			// was actually up.
			if (enabled)
			{
				//destroy the prefab together with its child childFx and attach the explode FX - together for the ease of destroying
				m_ShieldEnabled.Explode();

				// play explode animation
				GameObject coExplode = ((GameObject)Instantiate(ExplosionAnimator.gameObject));

				Animator coAnim = coExplode.GetComponent<Animator>();
				// This trigger name has to match a trigger in the explosion prefab's animator.
				coAnim.SetTrigger("ExplodeShield");

				// Detached so the explosion stays where the shield was instead of following this
				// object, then removed after ten seconds.
				coExplode.transform.parent = null;
				coExplode.transform.position = transform.position;

				Destroy(coExplode, 10.0f);
				TSingleton<FXManager>.singleton.HitFxAtPlayerPosition((int)FXManager.EHitImpactFX.PlayerShieldExplode);
			}
		}
		else
		{
			m_ShieldEnabled.Visible = false;
			PlaySfx(_SfxDectivated, m_fInitPitch);
		}

		//hide this component
		enabled = false;
	}

	void GameInput_EventVirtualButtonPressed(GameInput.EVirtualButton eButton, int nPlayerID)
	{
		// Reacts only to this player's own shield button while the ship is alive and its weapons
		// are enabled.
		if (!_Player.IsDestroyed && nPlayerID == _Player.RewiredPlayerID && eButton == GameInput.EVirtualButton.Shield && _Player.WeaponsEnabled)
		{
			Activate();
			// Removing before adding keeps at most one release handler attached however often the
			// button is pressed.
			GameInput.EventVirtualButtonReleased -= GameInput_EventVirtualButtonReleased;
			GameInput.EventVirtualButtonReleased += GameInput_EventVirtualButtonReleased;
		}
	}

	void GameInput_EventVirtualButtonReleased(GameInput.EVirtualButton eButton, int nPlayerID)
	{
		if (nPlayerID == _Player.RewiredPlayerID && eButton == GameInput.EVirtualButton.Shield)
		{
			Deactivate();

			// The release handler removes itself, so each press is paired with one release.
			GameInput.EventVirtualButtonReleased -= GameInput_EventVirtualButtonReleased;
		}
	}

	/*
	================================================================================================
	
		EVENTS FUNCTIONS
	
	================================================================================================
	*/
	void EvPlayerEndFlyingToStage(Player pPlayer)
	{
		//register on input event
		GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
		// Removing before adding keeps at most one press handler attached if the fly-in ends more
		// than once.
		GameInput.EventVirtualButtonPressed += GameInput_EventVirtualButtonPressed;
	}

	void EvPlayerDestroyed(Player pPlayer)
	{
		// Only this instance's own player matters; input stops and the hold is released.
		if (pPlayer == _Player)
		{
			GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
			GameInput.EventVirtualButtonReleased -= GameInput_EventVirtualButtonReleased;
			Deactivate();
		}
	}

	void EvStageCompleted()
	{
		GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
		GameInput.EventVirtualButtonReleased -= GameInput_EventVirtualButtonReleased;
		Deactivate();

		// Unlike pause, the component is switched off at once, so Update stops counting down the
		// remaining charge.
		enabled = false;
	}

	/// <summary>
	/// Event called when pause button is pressed
	/// </summary>
	void EvBtnPausePressed()
	{
		GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
		GameInput.EventVirtualButtonReleased -= GameInput_EventVirtualButtonReleased;
		// Pause drops both input handlers and the hold; resume adds back only the press handler,
		// and the release handler comes back with the next press.
		Deactivate();
	}

	/// <summary>
	/// Event called when resume button form game pause is pressed
	/// </summary>
	void EvBtnResumeFromPausePressed()
	{
		GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
		GameInput.EventVirtualButtonPressed += GameInput_EventVirtualButtonPressed;
	}

	/// <summary>
	/// Event called when slow motion power up is enabled
	/// </summary>
	void EvBtnSlowMotionEnabled()
	{
		// Entering slow motion releases the hold, so the running charge ends when it runs out
		// instead of renewing.
		Deactivate();
	}

	void EvBtnSlowMotionResumed()
	{

	}

	void EvBtnSlowMotionEnergyShieldPressed()
	{
		// The slow-motion shield button acts only on the instance whose player has
		// GameInput.siriRewiredPlayerId.
		if (!_Player.IsDestroyed && _Player.RewiredPlayerID == GameInput.siriRewiredPlayerId)
		{
			Activate();
			GameInput.EventVirtualButtonReleased -= EvBtnSlowMotionEnergyShieldReleased;
			GameInput.EventVirtualButtonReleased += EvBtnSlowMotionEnergyShieldReleased;
		}
	}

	void EvBtnSlowMotionEnergyShieldReleased(GameInput.EVirtualButton eButton, int nPlayerID)
	{
		// Any virtual button release ends this hold, as neither the button nor the player ID
		// passed in is checked.
		if (_Player.RewiredPlayerID == GameInput.siriRewiredPlayerId)
		{
			GameInput.EventVirtualButtonReleased -= EvBtnSlowMotionEnergyShieldReleased;
			Deactivate();
		}
	}

	void EvShieldEndHiding()
	{
		// Raised when the shield mesh finishes hiding, after the shield has already been turned
		// off.
		if (EventDeactivated != null)
			EventDeactivated(_Player);
	}

	/// <summary>
	/// Events called when player pickes up shield
	/// </summary>
	void EvCollectedEnergyShield(BonusEnergyShield coEnergyShield)
	{
		//neeed so shield is activated only once if player gets shield when recieving damage on the same frame
		if (_Player.PlayerID == 0)
		{
			// Only player 0's instance resets and sets the shared flag and adds to the shared
			// inventory, so one pickup is stored once even when several instances get the event.
			justCollected = false;
		}

		// With a maximum of 3 and 3 stored, 3 + 1 > 3 means the inventory is full, so the pickup
		// acts as a lucky shield: it refills a running charge to its maximum or starts one through
		// ActivateOnce(true).
		if (SaveGame.CollectedNumEnergyShield + 1 > TSingleton<GlobalGameData>.singleton._MaxNumCollectedEnergyShield)
		{
			//no more place in inventory, use behaviour as lucky shield

			if (!justCollected)
			{
				if (!_Player.IsDestroyed)
				{
					//activate it only if its not already active, in that case just reset timer
					if (m_fCurrentActiveTime > 0.0f)
					{
						m_fCurrentActiveTime = MaxActiveTimeSlot;
					}
					else
					{
						ActivateOnce(true);
					}
				}

			}
		}
		else
		{
			//collected in inventory
			if (_Player.PlayerID == 0)
			{
				justCollected = true;
				// The clamp keeps the saved count within 0 and the maximum.
				SaveGame.CollectedNumEnergyShield = Mathf.Clamp(SaveGame.CollectedNumEnergyShield + 1, 0, TSingleton<GlobalGameData>.singleton._MaxNumCollectedEnergyShield);
				m_nNumActvieSlots = SaveGame.CollectedNumEnergyShield;
			}
		}
	}

	void EvTookChargingDamage(float dmg, float charge)
	{
		// Needs the mesh built by SetUpgradeLvl; the Hit trigger and Charge value go to its
		// Animator only if it has one.
		Animator coAnimator = m_ShieldEnabled.GetComponent<Animator>();

		if (coAnimator)
		{
			coAnimator.SetTrigger("Hit");
			coAnimator.SetFloat("Charge", charge);
		}
	}
}
