/*
 * A lobbed projectile moved by hand rather than by physics: Start sets a launch velocity and
 * random spin, LateUpdate adds gravity scaled by _Damp and damps the spin, and once it falls at 2
 * units per second or faster it explodes, damaging the player by horizontal distance, spawning
 * _DetonationFX, leaving the smoke behind and destroying itself.
 */
using UnityEngine;

public class Catapult : MonoBehaviour
{
    public Vector3 _Direction = Vector3.up;
	public bool _AimPlayer;
	
	public Vector3 _TorqueMin;
	public Vector3 _TorqueMax;
	public float _Force = 60.0f;
	public float _Mass = 10.0f;
	public float _Damp = 1.0f;
	
	public GameObject _DetonationFX;
	public float _ExplosionRadius = 3.0f;
	public float _ExplosionDamage = 5.0f;
		
	public Transform _Smoke;
	
	private Vector3 m_vGravity = new Vector3(0.0f,-9.81f,0.0f);
	private Vector3 m_vVelocity;
	private Vector3 m_vAccel;
	private Vector3 m_vAngularVelocity;
	private Vector3 m_vAngularAccel;
	
	private Transform m_coTransform;
	
	private Vector3 m_vAngularDampSpeed;
	
	private Transform CoTransform
	{
		get
		{
			if( !m_coTransform ){
				m_coTransform = transform;
			}
			return m_coTransform;
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		Vector3 dir = _Direction;
		//2.16-2 : Catapult will face player if enabled
		if (_AimPlayer)
		{
			dir = (Player.singleton.Position - CoTransform.position).normalized;
			// Blends toward the authored direction three to one, so the lob still rises while
			// leaning toward the player.
			dir = (dir + _Direction * 3).normalized;
			CoTransform.rotation = Quaternion.Euler(270,0,0) * Quaternion.LookRotation(dir);
		}
		
		m_vAccel = dir * _Force * (1.0f/_Mass);
		// Launch speed is force over mass: a unit up direction, force 60 and mass 10 give 6
		// units/s, and with _Damp 1 it reaches -2 units/s after about 0.82 s.
		m_vVelocity = m_vAccel;
		
		Vector3 vTorque = new Vector3(Random.Range( _TorqueMin.x, _TorqueMax.x ), Random.Range( _TorqueMin.y, _TorqueMax.y ), Random.Range( _TorqueMin.z, _TorqueMax.z ));
		
		m_vAngularVelocity = vTorque * (1.0f/_Mass);
		
		CoTransform.localRotation = Quaternion.Euler(Random.Range(-10f,10f), Random.Range(-10f,10f), Random.Range(-10f,10f)) * CoTransform.localRotation;
	}
	
	void LateUpdate()
	{		
		//2.16-2 : Had to modify this a bit due to irregular framerate leading to unpredictable travel distance
		float fTime = Time.deltaTime;
		CoTransform.position += m_vVelocity * fTime;
		m_vVelocity += m_vGravity * fTime * _Damp;
						
        m_vAngularVelocity = Vector3.SmoothDamp(m_vAngularVelocity, Vector3.zero, ref m_vAngularDampSpeed, _Damp * _Mass);

        // The spin vector is applied as Euler degrees each frame.
        CoTransform.localRotation *= Quaternion.Euler(m_vAngularVelocity);
        
        if (m_vVelocity.y <= -2.0f)
        	Explode();
	}
	
	private void Explode()
	{
		_Smoke.parent = transform.parent;
		var e = _Smoke.GetComponent<ParticleSystem>().emission;
		e.enabled = false;
        
		Vector3 toPlayer = Player.singleton.Position - CoTransform.position;
        toPlayer.y = 0;
        // Linear falloff on the XZ plane: radius 3, damage 5 and distance 1.5 give 2.5; at 3 or
        // beyond it is 0 and no damage is dealt.
        float damage = (1.0f - Mathf.Clamp01(toPlayer.magnitude / _ExplosionRadius)) * _ExplosionDamage;
        if (damage > Mathf.Epsilon)
        {
        	Player.singleton.TakeDamage(damage, CoTransform.position, 0f, false, true);
        }

		Instantiate(_DetonationFX, CoTransform.position, _DetonationFX.transform.rotation);

        Destroy(this.gameObject);
	}
	
	//2.16-2 : Catapult position in editor
	void OnDrawGizmos()
	{
    	Gizmos.color = Color.red;
    	Gizmos.DrawRay(transform.position, _Direction * 2);
	}
}
