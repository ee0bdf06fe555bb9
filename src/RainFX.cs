/*
 * Eases rain particle emission and rain sound volume toward a target rate. SetRate supplies the
 * target and smoothing time and starts the audio. Update SmoothDamps the rate each frame and
 * applies it to emission and volume. The component starts disabled and is enabled on game start.
 * Quit and game over set the target to 0, so rain eases out.
 */
using UnityEngine;

public class RainFX : MonoBehaviour 
{	
    public float _MaxEmissionRate = 150.0f;

	float m_fRate;
	float m_fTargetRate;
	float m_fRateChangeVel;
	float m_fSmoothTime;
    float m_fVolume;
    float m_fTargetVolume;
    float m_fVolumeChangeVel;
    float m_fVolumeSmoothTime;

    SfxStage m_CoSfxStage;
    ParticleSystem m_coRainFx;

	void Awake()
	{		
		m_fTargetRate = m_fRate = 0.0f;
        m_CoSfxStage = GetComponent<SfxStage>();
        m_coRainFx = GetComponent<ParticleSystem>();
        enabled = false;

        Stage.EventStartGame += EvStartGame;
        Stage.EventQuitGame += EvQuitGame;
        DialogGameOver.EventEndShowing += EvEndShowingGameOver;
	}

    void OnDestroy()
    {
        Stage.EventStartGame -= EvStartGame;
        Stage.EventQuitGame -= EvQuitGame;
        DialogGameOver.EventEndShowing -= EvEndShowingGameOver;
    }

	void Update()
	{
		m_fRate = Mathf.SmoothDamp(m_fRate, m_fTargetRate, ref m_fRateChangeVel, m_fSmoothTime);
        m_coRainFx.emissionRate = Mathf.RoundToInt(m_fRate);

        // Example: rate 75 with max 150 gives 0.5. A music volume of 0.4 then gives 0.5 × 0.6 =
        // 0.3, so rain quiets as music grows.
        float fVolume = Mathf.Clamp01(m_fRate / _MaxEmissionRate) * (1.0f - TSingleton<StageMusicManager>.singleton.Volume);
        m_CoSfxStage.SetVolume(fVolume);
	}

	void SetRate(float[] param)
	{
		// Expects [target rate, smoothing time]; shorter arrays are ignored.
		if (param.Length >= 2)
		{
			m_fTargetRate = param[0];
			m_fSmoothTime = param[1];
            if (!GetComponent<AudioSource>().isPlaying)
            {
                // This first volume leaves out the music factor; Update applies it from the next
                // frame while enabled.
                float fVolume = Mathf.Clamp01(m_fRate / _MaxEmissionRate);
                m_CoSfxStage.SetVolume(fVolume);
                GetComponent<AudioSource>().Play();
            }
		}
	}

    void EvStartGame()
    {
        enabled = true;
    }

    void EvQuitGame()
    {
        m_fTargetRate = 0f;
    }

    void EvEndShowingGameOver()
    {
        m_fTargetRate = 0f;
    }
}
