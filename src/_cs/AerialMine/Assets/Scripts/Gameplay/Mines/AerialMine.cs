/*
 * A mine that idles until a collider tagged Player enters its trigger, then pulls itself toward
 * that player each frame; once within _ColliderRadius it damages the player, plays hit FX and a
 * camera shake, and destroys itself, and leaving the trigger stops it.
 */
using UnityEngine;

public class AerialMine : Bullet
{
	public float _HitDamage;
	public float _Speed;
	
	private Transform m_CoTransform;
	private Transform m_PlayerTransform;
	private Vector3	m_vRefSpeed;
	
	protected override void Start()
	{
		m_CoTransform = transform;
		m_CoTransform.parent = null;
		
		// Update stays off until OnTriggerEnter turns it on.
		enabled = false;
	}
	
	protected override void Update()
	{
		// Lerp moves a fraction dt*_Speed/d² of the gap d, so each step is dt*_Speed/d: with
		// _Speed 10 and dt 0.02, d=2 moves 0.1 units and d=1 moves 0.2.
		if(m_CoTransform && m_PlayerTransform)
		{
			//the denominator makes mines closer slower, and mines further faster
			m_CoTransform.position = Vector3.Lerp(m_CoTransform.position, m_PlayerTransform.position, Time.deltaTime * _Speed / Vector3.SqrMagnitude(m_CoTransform.position - m_PlayerTransform.position));
	 
			if(Vector3.Distance(m_CoTransform.position, m_PlayerTransform.position) < _ColliderRadius)
			{
				Player player = m_PlayerTransform.GetComponent<Player>();
				
				if(player)
				{
					player.TakeDamage(_HitDamage, m_CoTransform.position, 0f, false, true);
					
					if (onHitFxIdx > -1)
						TSingleton<FXManager>.singleton.HitFX (onHitFxIdx, m_CoTransform.position);
					
					TSingleton<CameraFX>.singleton.CallMediumShake();
					Destroy(gameObject);
				}
			}
		}
	}
		
	void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("Player"))
		{
			m_PlayerTransform = other.transform;
			m_CoTransform = transform;			
			enabled = true;
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if(other.CompareTag("Player"))
		{
			m_PlayerTransform = null;
			enabled = false;
		}
	}
}
