/*
 * Enables a set of GameObjects once the game camera's z reaches this object's starting z,
 * optionally after a random delay. After firing, the component disables itself. Stage cleanup
 * destroys it. An intro preload pauses the check by clearing Active, and the end of the preload
 * sets Active again.
 */
using System;
using UnityEngine;

public class ScrollTrigger : MonoBehaviour
{
	public GameObject[] activateOnEnter;
	public Color _Color = new Color(0.8f,0.8f,0,0.5f);
	public float _MaxDelayTime = 0;

	/// <summary>
	/// Captured once in Awake, so moving the object later does not move the trigger line.
	/// </summary>
	private Vector3 position;

	private bool m_bActive;
	private bool Active
	{
		set{m_bActive = value;}
		get{return m_bActive;}
	}

	private void Awake()
	{
		position = transform.position;
		Active = true;

		Stage.EventCleanupStage += EvCleanupStage;
		Intro.EventIntroPreloadStarted += EvStagePreloadStarted;
	}

    private void OnDestroy()
    {
        CancelInvoke();
		Stage.EventCleanupStage -= EvCleanupStage;
		Intro.EventIntroPreloadStarted -= EvStagePreloadStarted;
		Intro.EventIntroPreloadFinished -= EvStagePreloadFinished;
    }

    private void Update()
	{
		if (Active && GameCamera.IsSingletonCreated)
		{
			if (GameCamera.singleton.Position.z >= position.z)
			{
				// Clearing Active stops Update from scheduling another Invoke on later frames
				// while the delay runs. The delay is uniform in [0, _MaxDelayTime).
				if (_MaxDelayTime > Mathf.Epsilon)
				{
					Active = false;
					float fDelay = UnityEngine.Random.value*_MaxDelayTime;
					Invoke("Activate", fDelay);

				}
				else
				{
					Activate();
				}

			}
		}
	}

	private void Activate()
	{
		ActivateObjects(activateOnEnter);
		// Disabling stops Update, so the objects are activated only once per trigger.
		enabled = false;
	}

	private void ActivateObjects(GameObject[] gameObjects)
	{
		foreach(GameObject go in gameObjects)
		{
			if (go)
			{
				go.SetActive(true);
			}
		}
	}

	void EvCleanupStage()
	{
		Destroy(gameObject);
	}

	void EvStagePreloadStarted()
	{
		Intro.EventIntroPreloadStarted -= EvStagePreloadStarted;
		Active = false;
		// The finished handler is subscribed only after a preload starts. Each handler removes
		// itself, so one preload cycle is handled per subscription.
		Intro.EventIntroPreloadFinished += EvStagePreloadFinished;
	}

	void EvStagePreloadFinished()
	{
		Intro.EventIntroPreloadFinished -= EvStagePreloadFinished;
		Active = true;
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = _Color;
		// Draws a 30 by 10 flat slab at the trigger's z, showing where the camera must reach.
		Gizmos.DrawCube(transform.position, new Vector3(30,10,0.01f));
	}
}
