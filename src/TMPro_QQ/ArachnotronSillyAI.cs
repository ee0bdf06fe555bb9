/*
 * Each FireLaser call advances a three-step cycle. The first call plays nothing. The second and
 * third calls play an upper-body rotation chosen by which side of this object the player is on,
 * and the third call then resets the count.
 */
using UnityEngine;

public class ArachnotronSillyAI : MonoBehaviour {

	int m_nShotNumber;

	//-------------------------------------------
	Transform m_CoTransform;
	Animation m_CoAnimation; 
	//-------------------------------------------

	// Use this for initialization
	void Start () 
	{
		m_CoTransform = GetComponent<Transform>();
		m_CoAnimation = GetComponent<Animation>();

	}
	
	public void FireLaser()
	{
		if(m_nShotNumber == 0)
		{
			++m_nShotNumber;
		}
		else if(m_nShotNumber == 1)
		{
			float fDistStart = m_CoTransform.position.x - Player.singleton.Position.x;

			// A positive value means the player is at a smaller x than this object.
			if(fDistStart > 0)
			{
				m_CoAnimation.Play("AX_UpBodyRot_1");
			}
			else
			{
				m_CoAnimation.Play("AX_UpBodyRot_2");
			}
			++m_nShotNumber;
		}
		else
		{
			float fDistMiddle = m_CoTransform.position.x - Player.singleton.Position.x;


			if(fDistMiddle > 0)
			{
				m_CoAnimation.Play("AX_UpBodyRot_3");
			}
			else
			{
				m_CoAnimation.Play("AX_UpBodyRot_4");
			}
			m_nShotNumber = 0;
		}
	}
}
