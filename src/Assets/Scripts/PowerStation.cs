/*
 * Runs a pickup station that a nearby, non-destroyed, non-invincible player charges by staying
 * within PickupRange. In the default mode, a full charge drops a laser, mega bomb or energy shield
 * bonus, awards fixed points, and disables the station for good. When the selected technician has
 * PointsForPowerups, the station instead pays out points: a multiplier rises with each full
 * CollectTimePoints cycle, and the total is paid when the player leaves. Init sets up audio and
 * the ring, and chooses the mode either now or at game start. Update, CollectPoints and the
 * player-destroyed handler share m_target, inRange and the timers.
 */
using System;
using UnityEngine;

public class PowerStation : MonoBehaviour
{
	public static event Action EventEnergyShieldCollected;
	public static event Action EventLaserCollected;
	public static event Action EventMegaBombCollected;

	public PowerStationType Type;

	[Range(0f, 2f)]
	public float PickupRange;
	[Range(0f, 10f)]
	public float CollectTime;
    [Range(0f, 10f)]
	public float CollectTimePoints;

	public Gradient CollectGradient;
	public ProgressRing ProgressRing;

	public GameObject Ring;
	public GameObject EnabledModel;
	public GameObject DisabledModel;

    [Header("Points for Copilot")]
    public int _PointsPerSecond = 50;
    public GameObject _PointsModel;
	public TextMesh _MultiplierText;
	public ParticleSystem _MultiplierParticles;

	[Header("Sfx")]
	public GameObject _SfxLaserCollected;
    public GameObject _SfxEShieldCollected;
	public GameObject _SfxMegabombCollected;
    public AudioClip _ClipChargingDefault;
    public AudioClip _ClipChargingPoints;
    public GameObject _SfxPointsMultiplier;
    public AudioClip _ClipConnectionLost;
	public Color _PointsRingColor;

    /// <summary>
    /// The player being charged, set only while in range; it is cleared on leaving, on that
    /// player's destruction, or on collection.
    /// </summary>
    private Transform m_target;
	private Renderer m_ringRenderer;
	private Renderer m_ringAnimRenderer;
	/// <summary>
	/// Counts down from CollectTime (or CollectTimePoints in points mode); a charge completes once
	/// it reaches Mathf.Epsilon or less.
	/// </summary>
	private float m_collectTimer;
	/// <summary>
	/// A grace period, re-armed to 0.5 s on every in-range frame; charge progress is reset only
	/// when it runs out.
	/// </summary>
	private float m_outOfRangeTimer;
	/// <summary>
	/// Once true, Update returns at once; it is set only by Disable.
	/// </summary>
	private bool m_collected;
	private AudioSource m_COAudio;
    /// <summary>
    /// An entry flag, so the charging audio and the points popup start once per approach rather
    /// than every frame.
    /// </summary>
    private bool inRange;

    /// <summary>
    /// Lets Init be called from outside before Awake without running twice.
    /// </summary>
    private bool m_bIsInitialized;

    /// <summary>
    /// Kept as a float so small per-frame gains add up; it is truncated to int for display and
    /// payout.
    /// </summary>
    private float m_points;
    private Popup m_PointsPopup;
    private Vector3 m_pointsPopupPosition;
    private float m_pointsMultiplier = 1.0f;

    void Awake()
    {
        // Init can be called earlier by other code; this guard stops a second run from repeating
        // the setup.
        if (!m_bIsInitialized)
            Init();
    }

	public void Init()
	{
        m_bIsInitialized = true;
		m_collectTimer = CollectTime;
		m_COAudio = GetComponent<AudioSource>();
		if (m_COAudio && m_COAudio.clip)
		{
			// Pitching the clip so it lasts exactly CollectTime; for example, a 3 s clip with
			// CollectTime 1.5 gives pitch 2.
			float ratio = m_COAudio.clip.length / CollectTime;
			m_COAudio.pitch = ratio;
		}
        inRange = false;

        // If the stage is already running, the mode is applied now; otherwise it waits for the
        // start event. Removing the handler before adding it prevents a double subscription.
        if ((Stage.singleton != null) && Stage.singleton.isStarted())
        {
            EnablePoints(TSingleton<TechniciansManager>.singleton.SelectedTechnician.PointsForPowerups);
		    CheckAvailability();
        }
        else
        {
            Stage.EventStartGame -= EvStartGame;
            Stage.EventStartGame += EvStartGame;
        }

		if (Ring)
		{
			m_ringRenderer = Ring.GetComponent<Renderer>();
			m_ringAnimRenderer = ProgressRing.GetComponent<Renderer>();
			ShowRing(false);
		}

		// The same remove-then-add pattern keeps exactly one player-destroyed subscription.
		Player.EventPlayerDestroyed -= EvPlayerDestroyed;
		Player.EventPlayerDestroyed += EvPlayerDestroyed;
    }

	private void EvPlayerDestroyed(Player plr)
	{
		// Only the destruction of the player currently charging pauses the audio and drops the
		// target.
		if (plr != null && plr.transform == m_target)
		{
			m_COAudio.Pause();
			m_target = null;
		}
	}

	private void EvStartGame()
	{
        EnablePoints(TSingleton<TechniciansManager>.singleton.SelectedTechnician.PointsForPowerups);
		CheckAvailability();
	}

	public void OnDestroy()
	{
		// Detaches from the static events so a destroyed station receives no more callbacks.
		Stage.EventStartGame -= EvStartGame;
		Player.EventPlayerDestroyed -= EvPlayerDestroyed;
	}

	public virtual void ShowRing(bool show)
	{
		m_ringAnimRenderer.enabled = show;
		m_ringRenderer.enabled = show;
	}

	void Update()
	{
		if (m_collected)
			return;

		//detect player
		Vector3 pos = TSingleton<GameCamera>.singleton.GetMainPlanePosition(transform.position);
        Vector3 playerPos = Player.singleton.Position;
        // If every player is destroyed or invincible, minDistance stays infinite and no target is
        // set this frame.
        float minDistance = float.PositiveInfinity;
        Player targetPlayer = Player.singleton;

        foreach (Player plr in Player._Players)
        {
            if (plr.IsDestroyed || plr.IsInvincible)
                continue;

            float distance = Vector3.Distance(TSingleton<GameCamera>.singleton.GetMainPlanePosition(pos), plr.Position);
            if (distance < minDistance)
            {
                targetPlayer = plr;
                playerPos = plr.Position;
                minDistance = distance;
            }
        }

		if (minDistance < PickupRange)
			m_target = targetPlayer.transform;

        // The mode is read every frame, so points mode follows the current technician selection.
        if (TSingleton<TechniciansManager>.singleton.SelectedTechnician.PointsForPowerups)
        {
            CollectPoints();
        }
        else
        {
            //ring on / off
            if (minDistance < PickupRange)
            {
                if (!inRange)
                {
                    // Played only on entry; after a pause, Play resumes the charging sound.
                    m_COAudio.Play();
                    inRange = true;
                }

                ShowRing(true);

                //collect timer
                m_collectTimer -= Time.deltaTime;
                // Progress runs from 0 to 1; for example, with CollectTime 2 and 0.5 s left, 1 -
                // 0.25 gives 0.75, and the gradient colour is sampled at that same value.
                float progress = 1.0f - Mathf.Clamp01(m_collectTimer / CollectTime);
                ProgressRing.SetProgress(progress);
                m_ringAnimRenderer.material.SetColor(CollectGradient.Evaluate(progress));
                m_outOfRangeTimer = 0.5f;
                // Collect disables the station, and the return skips the blink logic below.
                if (m_collectTimer <= Mathf.Epsilon)
                {
                    Collect();
                    return;
                }
            }
            else
            {
                // Leaving only pauses the sound; the timer is kept, so coming back within the
                // grace period continues the charge.
                inRange = false;
                m_target = null;
                m_COAudio.Pause();
            }

            //blinking effect
            if (m_outOfRangeTimer > 0)
            {
                // While in range, the timer here is still 0.5, giving speed 40 and sin(20) ≥ 0, so
                // the ring stays visible; it blinks only after the player leaves.
                PulseRing();

                m_outOfRangeTimer -= Time.deltaTime;
                if (m_outOfRangeTimer <= Mathf.Epsilon)
                {
                    // When the grace period expires, the charge starts over from the full
                    // CollectTime.
                    m_collectTimer = CollectTime;
                    inRange = false;
                    ProgressRing.SetProgress(0);
                    m_COAudio.Stop();
                    ShowRing(false);
                    m_outOfRangeTimer = 0;
                }
            }
        }
	}

	/// <summary>
	/// Expects Update to have set m_target. With no target, the multiplier, points and popup
	/// reference are reset every frame. With a target, the distance is checked again: staying in
	/// range builds points and the multiplier, and leaving pays out the total once.
	/// </summary>
	private void CollectPoints()
    {
        if (m_target == null)
        {
            m_collectTimer = CollectTimePoints;
            m_points = 0;
            m_pointsMultiplier = 1.0f;
			if(_MultiplierText)
			{
				_MultiplierText.text = "x1";
			}
            m_PointsPopup = null;
        }
        else
        {
            Vector3 mainPos = TSingleton<GameCamera>.singleton.GetMainPlanePosition(transform.position);
			if (Vector3.Distance(mainPos, m_target.position) < PickupRange)
			{
				if (!inRange)
				{
					m_COAudio.Play();
					// The popup starts at 1 at a screen-clamped spot one unit in front of the
					// station, and is then rewritten each frame.
					m_PointsPopup = BonusManager.singleton.ShowPoints(TSingleton<GameCamera>.singleton.ClampScreenPosition(transform.position + Vector3.forward), 1);
					if(m_PointsPopup)
					{
						m_pointsPopupPosition = m_PointsPopup.transform.position;
					}
					inRange = true;
					m_collectTimer = CollectTimePoints;
					ProgressRing.SetProgress(0);
				}

				ShowRing(true);

				//collect timer
				m_collectTimer -= Time.deltaTime;
				float progress = 1.0f - Mathf.Clamp01(m_collectTimer / CollectTimePoints);
				ProgressRing.SetProgress(progress);
				m_ringAnimRenderer.material.SetColor(_PointsRingColor);

				// Each full CollectTimePoints cycle raises the multiplier by one. The sfx pitch
				// uses the old value; for example, multiplier 1 gives pitch 0.85, and the
				// multiplier then becomes 2.
				if (m_collectTimer <= Mathf.Epsilon)
                {
                    m_collectTimer = CollectTimePoints;
                    ProgressRing.SetProgress(0);
					m_COAudio.Play();
					TSingleton<SfxManager>.singleton.Play(0.8f + (0.05f * m_pointsMultiplier), _SfxPointsMultiplier);
                    m_pointsMultiplier += 1.0f;
					if(_MultiplierText)
					{
						_MultiplierText.text = "x" + (int)m_pointsMultiplier;
					}
					if(_MultiplierParticles)
					{
						_MultiplierParticles.Stop();
						_MultiplierParticles.Play();
					}
                }

				// For example, 50 points per second × multiplier 2 × a 0.02 s frame adds 2 points.
				m_points += _PointsPerSecond * m_pointsMultiplier * Time.deltaTime;
				if(m_PointsPopup)
				{
					// Passing false keeps the animation phase, and ResetTtl stops the popup
					// expiring while points keep changing.
					m_PointsPopup.setValue((int)m_points, false);
					m_PointsPopup.ResetTtl();
					m_PointsPopup.transform.position = TSingleton<GameCamera>.singleton.ClampScreenPosition(transform.position + Vector3.forward);
				}
			}
			else
			{
				m_target = null;
				m_collectTimer = CollectTimePoints;
				ProgressRing.SetProgress(0);
				ShowRing(false);
				inRange = false;
				m_PointsPopup = null;
				// The accumulated total goes to the stage only here, when the player leaves range.
				Stage.singleton.AddPoints((int)m_points);
                m_points = 0;
                m_pointsMultiplier = 1.0f;
				if(_MultiplierText)
				{
					_MultiplierText.text = "x" + (int)m_pointsMultiplier;
				}
				m_COAudio.loop = false;
				m_COAudio.Stop();
				m_COAudio.PlayOneShot(_ClipConnectionLost);
			}
        }
    }

	private void PulseRing()
	{
		// Lerp gives speed 50 at timer 0 and 40 at timer 0.5, so the blinking speeds up as the
		// grace period ends.
		float speed = Mathf.Lerp(50.0f, 30.0f, m_outOfRangeTimer);
		bool vis = Mathf.Sin(m_outOfRangeTimer * speed) >= 0;
		ShowRing(vis);
	}

    private void EnablePoints(bool hasCorrectCopilot)
    {
        // Points mode loops the charging clip at normal pitch and shows only _PointsModel when one
        // is assigned; the default branch restores the models and the CollectTime-matched pitch.
        if (hasCorrectCopilot)
        {
            m_COAudio.clip = _ClipChargingPoints;
            m_COAudio.pitch = 1.0f;
            m_COAudio.loop = true;

            if(_PointsModel)
            {
                EnabledModel.SetActive(false);
                DisabledModel.SetActive(false);
                _PointsModel.SetActive(true);
            }
            m_pointsMultiplier = 1.0f;
			if(_MultiplierText)
			{
				_MultiplierText.text = "x" + (int)m_pointsMultiplier;
			}
        }
        else
        {
            m_COAudio.clip = _ClipChargingDefault;
            EnabledModel.SetActive(true);
            DisabledModel.SetActive(true);
            if(_PointsModel)
                _PointsModel.SetActive(false);
			float ratio = m_COAudio.clip.length / CollectTime;
			m_COAudio.pitch = ratio;
			m_COAudio.loop = false;
            // Only the default mode checks cards and equipment, so points mode never disables the
            // station here.
            CheckAvailability();
        }
    }

	private void CheckAvailability()
	{
		// Disables the station when the matching card is inactive or Player.singleton lacks that
		// equipment; any other Type leaves it enabled.
		switch (Type)
		{
			case PowerStationType.Laser:
					if (!TSingleton<CardsManager>.singleton.IsPowerStationLaserActive ||
						!Player.singleton.EquippedLaser())
						Disable();
					break;
			case PowerStationType.Megabomb:
					if (!TSingleton<CardsManager>.singleton.IsPowerStationMegabombActive ||
						!Player.singleton.EquippedMegaBomb())
						Disable();
					break;
			case PowerStationType.EnergyShield:
					if (!TSingleton<CardsManager>.singleton.IsPowerStationEShieldActive ||
						!Player.singleton.EquippedEnergyShield())
						Disable();
					break;
		}
	}

	private void Disable()
	{
		EnabledModel.SetActive(false);
        if(_PointsModel)
            _PointsModel.SetActive(false);
		DisabledModel.SetActive(true);
		// No shown code clears this flag, so a disabled station stays inert.
		m_collected = true;
    }

    private void Collect()
	{
		// Drops the bonus matching Type at the station's position before awarding the fixed
		// station points.
		switch (Type)
		{
			case PowerStationType.Megabomb :
				 BonusManager.singleton.putBonus(eBonusType.MegaBomb, transform.position, false, 1, true, true);
				break;

			case PowerStationType.Laser :
				 BonusManager.singleton.putBonus(eBonusType.WeaponLaser, transform.position, false, 1, true, true);
				break;

			case PowerStationType.EnergyShield :
				 BonusManager.singleton.putBonus(eBonusType.EnergyShield, transform.position, false, 1, true, true);
				break;
		}

		BonusManager.singleton.ShowPoints(TSingleton<GameCamera>.singleton.ClampScreenPosition(transform.position), TSingleton<GlobalGameData>.singleton._PointsForPowerStation);
		Stage.singleton.AddPoints(TSingleton<GlobalGameData>.singleton._PointsForPowerStation);
		m_target = null;
		ShowRing(false);
		Disable();
    }
}
