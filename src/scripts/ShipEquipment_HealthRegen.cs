using UnityEngine;

public class ShipEquipment_HealthRegen : MonoBehaviour
{
	Player m_COPlayer;
	float m_fHealthRegenSpeed = 0.01f;

	void Awake()
	{
		Player.EventPlayerDestroyed += EvShipDestroyed;
		Stage.EventGameOver += EvGameOver;
		Stage.EventStageCompleted += EvGameCompleted;
	}

	void OnDestroy()
	{
		Player.EventPlayerDestroyed -= EvShipDestroyed;
		Player.EventHealthChanged -= EvPlayerHealthChanged;
		Stage.EventGameOver -= EvGameOver;
		Stage.EventStageCompleted -= EvGameCompleted;
	}

	void Update()
	{
		if (m_COPlayer != null)
		{
			// Regen per second is CurrentMaxShield times the speed, e.g. 200 × 0.01 gives 2 per
			// second, so a full refill from empty takes 100 s.
			m_COPlayer.Shield += m_COPlayer.CurrentMaxShield * m_fHealthRegenSpeed * Time.deltaTime;

			// player health is back to 100%, stop ticking and wait for next damage to resubscribe
			if (m_COPlayer.Shield01() >= 1.0f)
			{
				enabled = false;
				// Remove-then-add avoids a double subscription when the component is re-enabled
				// and fills again.
				Player.EventHealthChanged -= EvPlayerHealthChanged;
				Player.EventHealthChanged += EvPlayerHealthChanged;
			}
		}
		else
		{
			// With no player set by Init, the component stays idle.
			enabled = false;
		}
	}

	///-------------------------------------------------------------
	public void Init(Player coPlayer, float fRegenSpeed)
	{
		m_COPlayer = coPlayer;
		m_fHealthRegenSpeed = fRegenSpeed;

		// if player not at 100% health, enabled component
		enabled = coPlayer.Shield01() < 1.0f;

		if (!enabled)
		{
			// disable component and subscribe for any damage taken
			Player.EventHealthChanged -= EvPlayerHealthChanged;
			Player.EventHealthChanged += EvPlayerHealthChanged;
		}
	}

	///-------------------------------------------------------------
	void EvShipDestroyed(Player player)
	{
		if (player == m_COPlayer)
		{
			enabled = false;
			Player.EventHealthChanged -= EvPlayerHealthChanged;
		}
	}

	void EvGameOver()
	{
		enabled = false;
		Player.EventHealthChanged -= EvPlayerHealthChanged;
	}

	void EvGameCompleted()
	{
		enabled = false;
		Player.EventHealthChanged -= EvPlayerHealthChanged;
	}

	void EvPlayerHealthChanged(float fCurrentHealth, Player player)
	{
		// A value below 1.0 is taken as not at full health.
		if (player == m_COPlayer && fCurrentHealth < 1.0f)
		{
			// processed handled, it can be safely unsubscribed
			Player.EventHealthChanged -= EvPlayerHealthChanged;

			// enabled component for ticking away
			enabled = true;
		}
	}
}
