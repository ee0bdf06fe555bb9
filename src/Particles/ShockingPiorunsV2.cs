/*
 * Electric hazard trigger. When a player enters, it activates the procedural bolt aimed at that
 * player and plays flash, sound and camera shake. Update is enabled to deal continuous damage to
 * every player inside. When the last player leaves, or on game over, stage completion or quit, the
 * effects stop. Killforever also empties the player list and sets m_Off. While m_Off is set,
 * trigger events and Deactivate are ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShockingPiorunsV2 : MonoBehaviour
{
	public int _HitFxIndex = 6; 
	public GameObject _Piorun;
	public ParticleSystem _FlashFX;
	public AudioSource _Sound;
	public float _PlayerDamage;

	private PiorunProcedural m_ProcPiorun;
	private List<Player> m_PlayersInRange = new List<Player>();
	private bool m_Off;

	private void Start()
	{
		m_ProcPiorun = _Piorun.GetComponent<PiorunProcedural>();
		// Update stays off until a player enters the trigger.
		enabled = false;

		Stage.EventGameOver += EvGameOver;
		Stage.EventStageCompleted += EvGameCompleted;
		Stage.EventQuitGame += EvQuitGame;
	}

	private void Update()
	{
		if(m_PlayersInRange.Count > 0)
		{
			foreach(Player player in m_PlayersInRange)
			{
				// Damage is per second, scaled by frame time. For example, 10 damage at 0.02 s per
				// frame is 0.2 per frame.
				player.TakeDamage(_PlayerDamage * Time.deltaTime, player.Position, 0.0f, false, false);
				if(_HitFxIndex > -1)
				{
					FXManager.singleton.HitFX(_HitFxIndex, player.Position);
				}
			}
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("Player") && !m_Off)
		{
            Player coPlayer = other.GetComponent<Player>();
            if (coPlayer != null)
            {
                m_PlayersInRange.Add(coPlayer);

                // The bolt targets the most recent player to enter.
                m_ProcPiorun.Target = other.transform;
                _Piorun.SetActive(true);
                if (_FlashFX)
                {
                    _FlashFX.Play();
                }
                _Sound.Play();
                // SendMessage with DontRequireReceiver does nothing if no camera script handles
                // CallMediumShake.
                Camera.main.SendMessage("CallMediumShake", SendMessageOptions.DontRequireReceiver);
                enabled = true;
            }
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if(other.CompareTag("Player") && !m_Off)
		{
			Player coPlayer = other.GetComponent<Player>();
			m_PlayersInRange.Remove(coPlayer);
			if(m_PlayersInRange.Count == 0)
			{
				Deactivate();
			}
		}
	}

	private void EvGameOver()
    {
        Deactivate();
    }

	private void EvGameCompleted()
	{
		Deactivate();
	}

	private void EvQuitGame()
	{
		Deactivate();
	}

	public void Deactivate()
	{
		if(!m_Off)
		{
			_Piorun.SetActive(false);
			if (_FlashFX)
			{
				_FlashFX.Stop();
			}
			_Sound.Stop();
			enabled = false;
		}
	}

	public void Killforever()
	{
		Deactivate();
		// Deactivate runs before m_Off is set, because Deactivate does nothing once m_Off is true.
		m_PlayersInRange.Clear();
		m_Off = true;
	}

    private void OnDestroy()
    {
		Stage.EventGameOver -= EvGameOver;
		Stage.EventStageCompleted -= EvGameCompleted;
		Stage.EventQuitGame -= EvQuitGame;
    }
}
