/*
 * Restarts _LaserSequence whenever Loop is invoked, until the stage's game-over event sets
 * m_GameOver, after which Loop does nothing.
 */
using UnityEngine;

public class ArachnotronLaserStopper : MonoBehaviour 
{
	public ZALNORIA_FxSequencer _LaserSequence;
	
	private bool				m_GameOver;
	
	private void Start()
	{
		Stage.EventGameOver += new System.Action(EvGameOver);
	}
	
	void OnDestroy()
	{
		Stage.EventGameOver -= new System.Action(EvGameOver);
	}
	
	private void Loop()
	{
		if (m_GameOver)
		{
			return;
		}
		
		_LaserSequence.ResetSequence();	
	}
	
	private void EvGameOver()
	{
		m_GameOver = true;
	}
}
