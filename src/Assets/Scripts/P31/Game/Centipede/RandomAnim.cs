/*
 * Plays random Animator triggers on an enemy. Start and RandomAnimation pick from _Triggers
 * without repeating the active trigger. SetAnim fires one trigger from a given list, for the
 * final-stage and escape setups, and then locks out further picks. RandomTrigger is a state
 * behaviour that fires one of its own triggers each time its state is entered, until it is
 * disabled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RandomAnim : MonoBehaviour
{
	[Serializable]
	public class AnimTrigger
	{
		public string 			_TriggerName;
		public eScreenPosition	_ScreenPosition;
	}

	public enum eScreenPosition
	{
		All = 0,
		Left,
		Right
	}

	public string[] 		_Triggers;
	public AnimTrigger[]	_EscapeTriggers;
	public string[]			_FinalStageTriggers;

	public Enemy			_Enemy;

	private List<string> 	m_vTriggersAvailable;
	private string			m_strActiveTrigger;

	private Animator		m_coAnimator;
	private Transform		m_CoTransform;

	private bool m_bEnable = true;

	private Transform CoTransform
	{
		get
		{
			if ( !m_CoTransform )
			{
				m_CoTransform = transform;
			}
				 
			return m_CoTransform;
		}
	}

	private Animator CoAnimator
	{
		get
		{
			if ( !m_coAnimator )
			{
				m_coAnimator = GetComponent<Animator>();
			}

			return m_coAnimator;
		}
	}

	private void Start()
	{
		// The pool holds every trigger except the active one.
		m_vTriggersAvailable	= new List<string>(_Triggers);

		if (_Triggers == null || _Triggers.Length == 0)
		{
			return;
		}
		
		int rand	= UnityEngine.Random.Range(0, m_vTriggersAvailable.Count);
		m_strActiveTrigger		= m_vTriggersAvailable[rand];
		m_vTriggersAvailable.Remove(m_strActiveTrigger);
		
		CoAnimator.SetTrigger(m_strActiveTrigger);
	}

	public void RandomAnimation()
	{
		if ( m_bEnable )
		{
			// Swaps the chosen trigger with the active one, so the active trigger goes back into
			// the pool. With pool [B, C] and A active, rand 1 makes C active and leaves [B, A], so
			// no trigger is chosen twice in a row.
			int rand	= UnityEngine.Random.Range(0, m_vTriggersAvailable.Count);

			// Clears pending triggers so only the new one fires.
			for ( int i = 0; i < _Triggers.Length; ++i )
			{
				CoAnimator.ResetTrigger(_Triggers[i]);
			}

			string swap						= m_vTriggersAvailable[rand];
			m_vTriggersAvailable[rand]		= m_strActiveTrigger;
			m_strActiveTrigger				= swap;
			CoAnimator.SetTrigger(swap);
		}
	}

	private void Escaped()
	{
		if (_Enemy)
		{
			_Enemy.FireEventEnemyEscaped();
		}
	}

	private void SetFinalStageAnim()
	{
		SetAnim(_FinalStageTriggers);
	}

	private void SetEscapeAnim()
	{
		Debug.Log("Escape");
		List<string>	lstTriggers			= new List<string>();
		// Enemies right of x = 0 use Right or All triggers, and the others use Left or All;
		// entries with an empty name are skipped.
		bool			isEnemyRight		= CoTransform.position.x > 0;
			
		foreach (AnimTrigger trigger in _EscapeTriggers)
		{
			if ( ( trigger._ScreenPosition	== eScreenPosition.Right 	&&
				   isEnemyRight 											==	true	) ||
				 ( trigger._ScreenPosition	== eScreenPosition.Left 	&&
				   isEnemyRight 											==	false	) ||
				   trigger._ScreenPosition	== eScreenPosition.All
				)
			{
				if (string.IsNullOrEmpty(trigger._TriggerName) == false)
				{
					lstTriggers.Add(trigger._TriggerName);
				}
			}
		}

		SetAnim(lstTriggers.ToArray());

		// Stops state behaviours from chaining further random triggers after the escape.
		RandomTrigger[] avatarTriggers		= CoAnimator.GetBehaviours<RandomTrigger>();
		if (avatarTriggers != null)
		{
			foreach (RandomTrigger trigger in avatarTriggers)
			{
				trigger.Disable();
			}
		}
	}

	private void SetAnim(string[] tTriggers)
	{
		if (m_bEnable && tTriggers != null && tTriggers.Length >= 1)
		{
			// One-shot: after this call, RandomAnimation and SetAnim do nothing.
			m_bEnable				= false;
			int rand				= UnityEngine.Random.Range(0, tTriggers.Length);

			string eSetAnim			= tTriggers[rand];

			for (int i = 0; i < _Triggers.Length; ++i)
			{
				CoAnimator.ResetTrigger(_Triggers[i]);
			}

			CoAnimator.SetTrigger(eSetAnim);

			m_vTriggersAvailable.Clear();
			m_strActiveTrigger		= string.Empty;
		}
	}
}

/// <summary>
/// Used to randomize states on machines. Used to create new animation behaviour to always be more random
/// </summary>
public class RandomTrigger : StateMachineBehaviour
{
	public	string[]	Triggers;
	private bool		m_Disabled;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (m_Disabled == false)
		{
			// Triggers must hold at least one name.
			animator.SetTrigger(Triggers[UnityEngine.Random.Range(0, Triggers.Length)]);
		}
	}

	public void Disable()
	{
		m_Disabled		= true;
	}
}
