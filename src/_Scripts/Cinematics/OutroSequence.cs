/*
 * Update polls each frame until the boss is down, the stage has started and the camera's z reaches
 * this object's z. It then switches itself off so activation happens once, and PlaySequence runs
 * the steps in order. The skip handlers are subscribed only while the cutscene timer runs, and
 * OnDestroy removes them too in case the object goes away mid-sequence.
 */
using System;
using System.Collections;
using UnityEngine;

// The end-of-stage sequence, placed in the stage where the flight ends. When the camera reaches it after the
// final boss is destroyed it takes over from the level ender (EventOutroActivated), hides the game panel and locks
// the controls (EventOutroStarted), shows its cutscene (skippable) and then completes the stage (EventOutroFinished,
// Stage.EvOutroCompleted).
public class OutroSequence : MonoBehaviour
{
	public GameObject _OutroCutscene;
	public float _DelayToStart = 1.0f;
	public float _FadeTime = 1.0f;
	public float _SequenceTime = 10.0f;

	public static event Action EventOutroActivated;
	public static event Action EventOutroStarted;
	public static event Action EventOutroFinished;
	public static event Action EventSequenceBecameVisible;
	public static event Action EventSequenceBecameInvisible;

	/// <summary>
	/// Set by Stage.EventBossDestroyed; activation in Update waits for it.
	/// </summary>
	private bool m_bBossDestroyed;
	private bool m_bActivated;
	private bool m_bSkipped;

	private void Awake()
	{
		if (_OutroCutscene)
			_OutroCutscene.SetActive(false);

		Stage.EventBossDestroyed += EvBossDestroyed;
	}

	private void OnDestroy()
	{
		Stage.EventBossDestroyed -= EvBossDestroyed;
		GameInput.EventSkipPressed -= EvSkipPressed;
		GameInput.EventVirtualButtonPressedInactive -= GameInput_EventVirtualButtonPressedInactive;
	}

	private void Update()
	{
		if (!m_bActivated && m_bBossDestroyed && GameCamera.IsSingletonCreated && Stage.singleton != null && Stage.singleton.isStarted())
		{
			if (GameCamera.singleton.Position.z >= transform.position.z)
			{
				m_bActivated = true;
				// Stops further polling; the coroutine started below keeps running on a disabled
				// behaviour.
				enabled = false;

				if (EventOutroActivated != null)
					EventOutroActivated();

				StartCoroutine(PlaySequence());
			}
		}
	}

	private IEnumerator PlaySequence()
	{
		yield return new WaitForSeconds(_DelayToStart);

		// the player was shot down meanwhile
		if (Stage.singleton == null || Stage.singleton.isGameOver())
			yield break;

		// Controls stay off from here to the end of the sequence; living players are made
		// invincible, and destroyed ones are skipped.
		GameInput.IsActive = false;
		foreach (Player plr in Player._Players)
		{
			if (!plr.IsDestroyed)
				plr.EnableInvincibilty();
		}

		if (EventOutroStarted != null)
			EventOutroStarted();

		yield return new WaitForSeconds(_FadeTime);

		// cutscene
		if (_OutroCutscene)
			_OutroCutscene.SetActive(true);

		if (EventSequenceBecameVisible != null)
			EventSequenceBecameVisible();

		GameInput.EventSkipPressed += EvSkipPressed;
		GameInput.EventVirtualButtonPressedInactive += GameInput_EventVirtualButtonPressedInactive;

		float fTimer = _SequenceTime;
		// Ends after _SequenceTime seconds of frame time or on the first skip. For example, 10 s
		// at 60 fps is about 600 frames.
		while (fTimer > 0f && !m_bSkipped)
		{
			fTimer -= Time.deltaTime;
			yield return null;
		}

		GameInput.EventSkipPressed -= EvSkipPressed;
		GameInput.EventVirtualButtonPressedInactive -= GameInput_EventVirtualButtonPressedInactive;

		if (_OutroCutscene)
			_OutroCutscene.SetActive(false);

		if (EventSequenceBecameInvisible != null)
			EventSequenceBecameInvisible();

		// Input is turned back on before EventOutroFinished fires, so its listeners already see
		// active input.
		GameInput.IsActive = true;

		if (EventOutroFinished != null)
			EventOutroFinished();
	}

	private void EvBossDestroyed()
	{
		m_bBossDestroyed = true;
	}

	private void EvSkipPressed(bool bMouseKey)
	{
		m_bSkipped = true;
	}

	private void GameInput_EventVirtualButtonPressedInactive(GameInput.EVirtualButton btn, int plrId)
	{
		// While GameInput is inactive, Fire or Select also count as a skip.
		if (btn == GameInput.EVirtualButton.Fire || btn == GameInput.EVirtualButton.Select)
		{
			EvSkipPressed(true);
		}
	}
}
