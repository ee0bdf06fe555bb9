/*
 * Base pickup that drifts after spawning and is either collected by a Player or left behind by the
 * camera. OnEnable clears the collected flag, raises EventCreated and calls Init to roll a
 * horizontal velocity. Update decays that velocity, applies m_vFallSpeed and checks whether the
 * pickup is behind the player. OnTriggerEnter and the behind-player check lead through EvCollected
 * or EvNotCollected to DestroyBonus, which raises EventDestroyed and passes the object to
 * PoolManager.Remove. Subclasses override EvCollected to add their own events.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Bonus : MonoBehaviour 
{
	public static event System.Action<Bonus> EventNotCollected;
	public static event System.Action<Bonus> EventCollected;
	public static event System.Action<Bonus> EventDestroyed;
  public static event System.Action<Bonus> EventCreated;

	public eBonusType Type;
	public float Spread = 1;
	/// <summary>
	/// Velocity damping rate: each frame Update lerps velocity toward zero by this value times
	/// deltaTime, so a value of 1 with 0.02 s frames removes 2% per frame.
	/// </summary>
	public float WygaszaniePredkosci= 1;
	public float _Mass = 1;
	
	public GameObject _PrefabFxOnCollected;
	public GameObject _PrefabSfxOnCollected;
	
	public bool _IgnoreMagnet;
	
    Vector3 m_vFallSpeed = Vector3.zero;

	public bool IsVisible { get { return m_GOBonus.activeSelf; } }

	public Vector3 Position 
	{ 
			get { return m_COTransform.position; }
			set { m_COTransform.position = value; }
	}

	protected Vector3 m_vVelocity;
	protected Transform m_COTransform;

	GameObject m_GOBonus;
	Collider m_coCollider;

	public bool invincibility = false;
    /// <summary>
    /// DisableColliderTemporarily sets this so that Update stops forcing the collider back on
    /// during the 0.1 s delay.
    /// </summary>
    bool startDisabled = false;

	protected bool m_bIsCollected = false;

	void Awake ()
	{
		m_COTransform = transform;
		m_GOBonus = gameObject;
		m_coCollider = GetComponent<Collider>();
		
		if(GetComponent<Animation>() != null)
		{
			GetComponent<Animation>().Sample();
		}
	}

	void OnEnable ()
	{
		m_bIsCollected = false;
		if (EventCreated != null)
			EventCreated(this);
		Init();
	}

	protected virtual void Start ()
	{
		// On the first activation OnEnable runs before Start, so Init runs twice and this second
		// roll replaces the first.
		Init();
		Stage.EventStartGame += EvStartGame;
	}

	public void DisableColliderTemporarily ()
	{
        startDisabled = true;
		m_coCollider = GetComponent<Collider>();
		if (m_coCollider)
		{
            m_coCollider.enabled = false;
            invincibility = true;
            Invoke("EnableCollider", 0.1f);
		}	
	}
    
    void EnableCollider()
    {
        if (m_coCollider)
        {
            m_coCollider.enabled = true;
            invincibility = false;
        }
    }

	protected virtual void OnDestroy ()
	{
		Stage.EventStartGame -= EvStartGame;
	}

	public virtual void Init()
	{
		m_vVelocity = UnityEngine.Random.onUnitSphere * Spread;
		
		// Zeroing y keeps the spread horizontal, so the speed can end up below Spread.
		m_vVelocity.y = 0;

		if (GameSettings.SelectedDifficulty == EGameDifficulty.Nightmare) 
        {
			if (Type == eBonusType.Star || Type == eBonusType.Star2x) 
            {
				// Max(0.5, value) * 5 adds 2.5 to 5 of forward speed. The fall speed is 0.4 to 0.7
				// times 1.5, which is 0.6 to 1.05 units per second backward.
				m_vVelocity.z+= Mathf.Max(0.5f,UnityEngine.Random.value) *5;
				m_vFallSpeed = Vector3.back * UnityEngine.Random.Range(0.4f, 0.7f) * 1.5f;
			}
		}

        if (TSingleton<GameCamera>.IsSingletonCreated) 
        {
            m_vVelocity = TSingleton<GameCamera>.singleton.FixPopupVelocity(m_COTransform.position, m_vVelocity, 0.1f);
        }
		
		Animation[] anims = GetComponentsInChildren<Animation>();
		for (int i = 0; i != anims.Length; ++i)
		{
			// A random start phase keeps pooled bonuses from animating in step.
			anims[i][anims[i].clip.name].normalizedTime = UnityEngine.Random.value;
		}
	}

	void Update ()
	{
      
        if (!startDisabled)
        {
            m_coCollider.enabled = true;
        }
    

        // Velocity-driven movement stops once speed is below 0.1 units per second, which is 0.01
        // squared.
        if (m_vVelocity.sqrMagnitude > 0.01f)
		{
			m_vVelocity = Vector3.Lerp (m_vVelocity, Vector3.zero, WygaszaniePredkosci * 1.0f * Time.deltaTime);
			m_COTransform.position += m_vVelocity * Time.deltaTime;
		}

		m_COTransform.position += m_vFallSpeed * Time.deltaTime;
        if (TSingleton<GameCamera>.IsSingletonCreated)
        {
            if (TSingleton<GameCamera>.singleton.IsBehindPlayer(m_COTransform.position, 4.0f))
                EvNotCollected();
        }
		
		if (Stage.singleton && Stage.singleton._BonusStage)
			m_COTransform.rotation = TSingleton<GameCamera>.singleton.Rotation;
		
		
	}

	void OnTriggerEnter (Collider other)
	{
		Player CharacterThatCollided = null;
		foreach (Player pl in Player._Players) {
			if(other.gameObject == pl.gameObject)
				CharacterThatCollided = pl;
		}
		
		// The flag keeps a second trigger contact from collecting the bonus twice.
		if (CharacterThatCollided != null && !m_bIsCollected)
		{
			m_bIsCollected = true;
			EvCollected(CharacterThatCollided);
		}
		
	}

	protected virtual void EvCollected (Player player)
	{
		if (_PrefabSfxOnCollected) {
			TSingleton<SfxManager>.singleton.Play (_PrefabSfxOnCollected);	
		}
		
        FireEventonCollectedEvent();

		DestroyBonus();
	}

	protected virtual void EvNotCollected ()
	{
		FireEventNotCollected();
		DestroyBonus();
	}



	void EvStartGame ()
	{
		if (EventCreated != null)
			EventCreated(this);
	}

	protected void DestroyBonus ()
	{
		if (EventDestroyed != null)
			EventDestroyed(this);
		
		PoolManager.Remove(gameObject, 0f);
	}
    
    public virtual bool isPrimaryWeapon() {
        if (this.Type == eBonusType.WeaponDoubleShoot || this.Type == eBonusType.WeaponTripleShoot)
            return true;
        return false;
    }

    protected void FireEventonCollectedEvent() {
        if (EventCollected != null)
            EventCollected(this);
    }
    
    protected void FireEventNotCollected() {
        if (EventNotCollected != null)
            EventNotCollected(this);
    }
}
