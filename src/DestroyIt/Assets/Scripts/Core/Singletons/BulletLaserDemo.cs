using UnityEngine;

// The laser powerup shown on the ship in the equip-ship dialog: BulletLaser's show and hide, without damage.
// TurnOn shows it ("LaserShow"); TurnOff plays "LaserGoHome" and, when that has played, hides the object.
public class BulletLaserDemo : MonoBehaviour
{
	private Animation m_COAnimation;
	private AudioSource m_COAudio;
	private bool m_bHiding;

	// True from TurnOff until the laser has gone home.
	public bool IsHiding
	{
		get { return m_bHiding; }
	}

	private void Awake()
	{
		m_COAnimation = GetComponent<Animation>();
		m_COAudio = GetComponent<AudioSource>();
	}

	private void OnDisable()
	{
		m_bHiding = false;
	}

	private void Update()
	{
		if (m_bHiding && (m_COAnimation == null || !m_COAnimation.isPlaying))
		{
			Deactivate();
		}
	}

	public void TurnOn()
	{
		m_bHiding = false;
		gameObject.SetActive(true);

		if (m_COAudio != null)
		{
			m_COAudio.Play();
		}
		if (m_COAnimation != null)
		{
			m_COAnimation.Play("LaserShow");
		}
	}

	public void TurnOff()
	{
		if (!gameObject.activeInHierarchy || m_bHiding)
		{
			return;
		}

		m_bHiding = true;
		if (m_COAnimation != null)
		{
			m_COAnimation.Play("LaserGoHome");
		}
	}

	private void Deactivate()
	{
		m_bHiding = false;
		if (m_COAudio != null)
		{
			m_COAudio.Stop();
		}
		gameObject.SetActive(false);
	}
}
