/*
 * Triggers radio avatars for a stage through RadioAvatarManager.singleton. It shows the intro
 * avatar when the equip dialog is shown, each common avatar as the game camera's z position passes
 * its trigger distance, and the game-over avatar, or a forced close, on game over. Triggering
 * pauses between the intro preload start and finish events. An _AvatarIndex below zero means no
 * avatar in the intro and game-over slots.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RadioAvatarTrigger : MonoBehaviour
{
	[Serializable]
	public class AvatarTriggerData
	{
		public string			_Name;
		/// <summary>
		/// -1 means unset; ShowAvatar ignores out-of-range indices.
		/// </summary>
		public int				_AvatarIndex			= -1;
		public float			_TriggerDistance;
		public GameObject[]		_ActivateOnShow;
		public GameObject[]		_ActivateOnHide;
	}
	public 	AvatarTriggerData	_IntroAvatar;
	public 	AvatarTriggerData 	_GameOverAvatar;
	public 	AvatarTriggerData[]	_CommonAvatars;
	
	/// <summary>
	/// Next common trigger to check. Only this one is tested, so the array must be sorted by
	/// ascending _TriggerDistance.
	/// </summary>
	private int					m_nCurrentTriggerIndex;

	private void Awake()
	{
		DialogConsoleEquipShip.EventDialogShowed	+= EquipScreenLoaded;

		Stage.EventGameOver							+= GameOver;
		Intro.EventIntroPreloadStarted				+= EvStagePreloadStarted;
	}

	private void OnDestroy()
	{
		DialogConsoleEquipShip.EventDialogShowed	-= EquipScreenLoaded;

		Stage.EventGameOver							-= GameOver;
		Intro.EventIntroPreloadStarted				-= EvStagePreloadStarted;

		Intro.EventIntroPreloadFinished				-= EvStagePreloadFinished;
	}

	private void Start()
	{
		RequestFontsCaching();
	}

	private void Update()
	{
		// Checks only the trigger at m_nCurrentTriggerIndex, and the break lets at most one fire
		// per frame. Nothing fires until the game camera exists.
		for (int i = m_nCurrentTriggerIndex; i < _CommonAvatars.Length; i++)
		{
			if (TSingleton<GameCamera>.IsSingletonCreated)
			{
				if (TSingleton<GameCamera>.singleton.CameraPosition.z >= _CommonAvatars[m_nCurrentTriggerIndex]._TriggerDistance)
				{
					RadioAvatarManager.singleton.ShowAvatar(
						_CommonAvatars[m_nCurrentTriggerIndex]._AvatarIndex,
						_CommonAvatars[m_nCurrentTriggerIndex]._ActivateOnShow,
						_CommonAvatars[m_nCurrentTriggerIndex]._ActivateOnHide);

					m_nCurrentTriggerIndex													+= 1;
					// Update switches off once the last trigger has fired.
					if (m_nCurrentTriggerIndex == _CommonAvatars.Length)
					{
						enabled															= false;
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// In the scene view, draws a line with a sphere at each end at every trigger's z distance.
	/// </summary>
	private void OnDrawGizmos()
	{
		if (_CommonAvatars == null)
			return;

		foreach (AvatarTriggerData trigger in _CommonAvatars)
		{
			Gizmos.DrawLine(
				new Vector3(-5f, 5f, trigger._TriggerDistance),
				new Vector3(5f, 5f, trigger._TriggerDistance));

			Gizmos.DrawWireSphere(
				new Vector3(-5f, 5f, trigger._TriggerDistance),
				1f);

			Gizmos.DrawWireSphere(
				new Vector3(5f, 5f, trigger._TriggerDistance),
				1f);
		}
	}

	private void EquipScreenLoaded(DialogConsoleEquipShip pDialog)
	{
		if(_IntroAvatar._AvatarIndex>=0)
		{			
			RadioAvatarManager.singleton.ShowAvatar(
				_IntroAvatar._AvatarIndex,
				_IntroAvatar._ActivateOnShow,
				_IntroAvatar._ActivateOnHide);
		}
	}

	private void EvStagePreloadStarted()
	{
		// The finish handler is subscribed only after the start, and each handler unsubscribes
		// itself, so one preload disables triggering and then re-enables it once.
		Intro.EventIntroPreloadStarted		-= EvStagePreloadStarted;

		enabled							= false;

		Intro.EventIntroPreloadFinished		+= EvStagePreloadFinished;
	}

	private void EvStagePreloadFinished()
	{
		Intro.EventIntroPreloadFinished	-= EvStagePreloadFinished;
		
		enabled							= true;
	}

	private void GameOver()
	{
		if (_GameOverAvatar._AvatarIndex >= 0)
		{
			RadioAvatarManager.singleton.ShowAvatar(
				_GameOverAvatar._AvatarIndex,
				_GameOverAvatar._ActivateOnShow,
				_GameOverAvatar._ActivateOnHide);
		}
		else
		{
			RadioAvatarManager.singleton.ForceClose();
		}

		// No distance triggers fire after game over.
		enabled													= false;
	}
	
	private void RequestAudioSampleCaching()
	{
		RadioAvatarManager.singleton.CacheSamples(GetStageAvatars());
	}

	private void RequestFontsCaching()
	{
		RadioAvatarManager.singleton.CacheFonts(GetStageAvatars());
	}

	/// <summary>
	/// Collects the common indices first, then the game-over and intro indices; only those last two
	/// are filtered for negative values.
	/// </summary>
	private int[] GetStageAvatars()
	{
		List<int> aviatorIndices	= new List<int>();

		foreach (AvatarTriggerData commonAvatar in _CommonAvatars)
		{
			aviatorIndices.Add(commonAvatar._AvatarIndex);
		}

		if (_GameOverAvatar._AvatarIndex >= 0)
		{
			aviatorIndices.Add(_GameOverAvatar._AvatarIndex);
		}

		if (_IntroAvatar._AvatarIndex >= 0)
		{
			aviatorIndices.Add(_IntroAvatar._AvatarIndex);
		}

		return aviatorIndices.ToArray();
	}
}
