/*
 * Holds the Animator at the first entry of SpeedSteps and, each time NextStep is called, blends
 * its speed to the next entry over SmoothTime seconds, then snaps to it and stops updating; calls
 * past the last entry do nothing.
 */
using UnityEngine;

public class AnimatorSpeedSteps : MonoBehaviour 
{
	public Animator Anim;
	public float[] SpeedSteps;
	public float SmoothTime;
	
	private int m_nStepIndex;
	private float m_fSmoothTimer;
	
	// Use this for initialization
	void Awake () 
	{
		if(Anim != null && SpeedSteps != null && SpeedSteps.Length > 0)
			Anim.speed = SpeedSteps[m_nStepIndex];
		
		enabled = false;
	}
	
	public void NextStep()
	{
		if(Anim != null && SpeedSteps != null && SpeedSteps.Length > m_nStepIndex + 1)
		{
			m_nStepIndex++;
			m_fSmoothTimer = 0;
			enabled = true;
		}	
	}
	
	// Update is called once per frame
	void Update () 
	{
		m_fSmoothTimer += Time.deltaTime / SmoothTime;
		
		Anim.speed = Mathf.Lerp(Anim.speed, SpeedSteps[m_nStepIndex], m_fSmoothTimer);
		
		if(m_fSmoothTimer >= 1.0f)
		{
			Anim.speed = SpeedSteps[m_nStepIndex];
			enabled = false;
		}
	}
}
