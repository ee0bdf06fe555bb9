/*
 * Enemy-side weapon that fires on its own from LateUpdate: it accumulates time, waits for the fire
 * rate and a loaded clip, and shoots only while visible to the game camera. Shots cycle through
 * _FirePivots by reparenting the weapon onto the next pivot, either one per tick or a full volley
 * when FireSimultaneously holds. When a fire FX sequencer is set, a tick restarts that sequence
 * and blocks further ticks until its finished event re-enables firing. Destruction of a registered
 * owning Enemy detonates the weapon.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;

public class WeaponHostile : Weapon {
	public enum EParticleFXAction {
		EMIT,
		PLAY,
	}
	public Bullet			_BulletPrefab;
	public float			_BulletSpeed;
	public float			_BulletDamage;
	public GameObject		_SfxFire;
	public bool				_VisibilityOverride;
	public ParticleSystem	_OnFireParticleFX;
	public EParticleFXAction _ParticleFxAction = EParticleFXAction.EMIT;
	
	/// <summary>
	/// Start reads _FirePivots.Length, so this array must be assigned before Start runs.
	/// </summary>
	[HideInInspector]
	public Transform[]		_FirePivots;

	[NonSerialized]
	public ZALNORIA_FxSequencer	_FireFxSequence;
	[NonSerialized]
	public GameObject 		animOnFire;

	private int				m_nActivePivot = 0;
	private ZALNORIA_FxSequencer[]	m_FireSequencers;

	protected Vector3		m_vPosition;
	protected Quaternion	m_qRotation;
	/// <summary>
	/// Cleared while a fire FX sequence plays and set again by EvSequenceFinished unless detonated.
	/// </summary>
	protected bool			m_bEnabled = false;
	protected bool			m_bSharedSequencer;
	protected float			m_fDefaultSpeed = 1f;

	private Enemy           m_coEnemyOwner = null;
	private bool            m_bFireSimultaneously = false;
	private bool            m_bUsePivotOrientation = false;
	//when bullets are detached from the enemy/instance none of them are visible
	private bool			m_bDetached = false;

	public float DefaultSpeed{
		get{ return m_fDefaultSpeed; }
	}

	public bool SharedSequencer {
		set { m_bSharedSequencer = value; }
	}

	public bool Detached {
		get{ return m_bDetached; }
		set{ m_bDetached = value; }
	}
	
	public override float BulletDamage{
		get{ return (_BulletDamage) * m_fDamageMultipier; }
	}

	public bool FireSimultaneously{
		// True only with at least two pivots, so a single pivot always fires one shot per tick.
		get{ return m_bFireSimultaneously && (_FirePivots != null) && (_FirePivots.Length > 1); }
		set{ m_bFireSimultaneously = value; }
	}

	public bool UsePivotOrientation {
		get { return m_bUsePivotOrientation; }
		set { m_bUsePivotOrientation = value; }
	}

	protected override void Awake (){

		base.Awake ();
		if (_BulletPrefab) {
			m_coBulletPrefab = _BulletPrefab;
			// The prefab object is kept inactive; CreateBullet activates each pooled instance it
			// gets back.
			m_coBulletPrefab.gameObject.SetActive(false);
		}
	}

	protected override void Start (){
		base.Start ();
		// The stage multiplier is applied once here, and the scaled value becomes DefaultSpeed.
		_BulletSpeed *= TSingleton<StageParams>.singleton.BulletsSpeedMultipier;
		m_fDefaultSpeed = _BulletSpeed;
		m_bSharedSequencer |= _FirePivots.Length < 2;

		if(_FireFxSequence != null){
			if(m_bSharedSequencer){
				_FireFxSequence.EventSequenceFinished += EvSequenceFinished;
				_FireFxSequence.enabled = false;
			} else {
				// Each pivot gets its own cloned sequencer at its origin, and the template object
				// is hidden.
				m_FireSequencers = new ZALNORIA_FxSequencer[_FirePivots.Length];
				for(int i=0; i<m_FireSequencers.Length; ++i){
					m_FireSequencers[i] = (ZALNORIA_FxSequencer)Instantiate(_FireFxSequence);
					m_FireSequencers[i].transform.parent = _FirePivots[i];
					m_FireSequencers[i].transform.localPosition = Vector3.zero;
					m_FireSequencers[i].transform.localRotation = Quaternion.identity;
					m_FireSequencers[i].gameObject.SetActive(true);
					m_FireSequencers[i].EventSequenceFinished += EvSequenceFinished;
				}
				_FireFxSequence.gameObject.SetActive(false);
			}
			SetFirePivot(0);
		}

		m_bEnabled = true;
	}

	protected override void OnDestroy (){
		base.OnDestroy ();
		if(_FireFxSequence != null){
			_FireFxSequence.EventSequenceFinished -= EvSequenceFinished;
			if(m_FireSequencers != null){
				for(int i=0; i<m_FireSequencers.Length; ++i){
					m_FireSequencers[i].EventSequenceFinished -= EvSequenceFinished;
				}
			}
		}
		if (m_coEnemyOwner != null) {
			m_coEnemyOwner.EventEnemyDestroyed-= EvEnemyDestroyed;
		}
	}

	protected virtual void OnDisable (){
	}
	protected virtual void OnEnable (){
	}

	protected bool ClipActive (){
		// While a clip is set and empty, reload time accumulates; on the frame it reaches
		// m_fClipReloadTime the clip refills and firing is allowed that same frame. Example: a 1.5
		// s reload at 0.5 s per frame refills on the third empty frame.
		if(m_nMaxClipSize > 0 && m_nCurrentClipSize <= 0){
			m_fReloadTimer += Time.deltaTime;
			if( m_fReloadTimer >= m_fClipReloadTime){
				m_fReloadTimer = 0;
				m_nCurrentClipSize = m_nMaxClipSize;
			} else {
				return false;
			}
		}
		
		return true;
	}

	protected override void LateUpdate (){
		m_vPosition = m_COTransform.position;
		m_qRotation = m_COTransform.rotation;
		m_fFireTime += Time.deltaTime;
		if(ClipActive() && m_bEnabled && m_fFireTime >= m_fFireRate){
			m_fFireTime = 0;
			// An off-screen weapon still resets its timer, so that shot is skipped rather than
			// queued.
			if(IsPlayerWeapon || IsVisible()){
				if(_FireFxSequence){
					if( m_FireSequencers != null ){
						m_FireSequencers[m_nActivePivot].ResetSequence();
					} else {
						_FireFxSequence.ResetSequence();
					}
					// This path only restarts the sequence; no further ticks fire until the
					// sequence finishes and re-enables the weapon.
					m_bEnabled = false;
				} else {
					// Each Fire call steps to the next pivot; the volley then plays one sound and
					// uses one clip round in total.
					if (FireSimultaneously) {
						for(int i = 0; i < _FirePivots.Length; ++i){
							Fire();
						}
						FireSfx();
						UpdateClip();
					} else {
						Fire();
					}
					OnFire();
				}
			}
		}
	}

	public override void Fire (){
		base.Fire ();
		if (!Detonated) {
			SetFirePivot(m_nActivePivot+1);
			if (!FireSimultaneously) {
				FireSfx();
				UpdateClip ();
			}
		}
	}

	virtual protected void UpdateClip(){
		if (m_nMaxClipSize > 0) {
			--m_nCurrentClipSize;
			// The reload sequence starts only when the count reaches exactly zero.
			if(m_nCurrentClipSize == 0 && ReloadSequence != null){
				ReloadSequence.ResetSequence();
			}
		}
	}

	protected void FireSfx(){
		if (_SfxFire) {
			float fPitch = Random.Range (m_vSfxPitchMinMax.x, m_vSfxPitchMinMax.y);
			float fVolume = Random.Range (m_vSfxVolumeMinMax.x, m_vSfxVolumeMinMax.y);
			TSingleton<SfxManager>.singleton.Play (_SfxFire, fVolume, fPitch);
		}
	}

	private void SetFirePivot(int nIdx){
		// With zero or one pivot the weapon stays where it is; an index past the end wraps to 0,
		// so with three pivots 3 becomes 0.
		if(_FirePivots.Length > 1){
			if(nIdx >= _FirePivots.Length){
				nIdx = 0;
			}
			
			m_nActivePivot = nIdx;
			Transform coTr = _FirePivots[nIdx];
			// The weapon sits at the pivot's origin; its rotation is reset only when
			// UsePivotOrientation is set.
			m_COTransform.parent = coTr;
			m_COTransform.localPosition = Vector3.zero;
			if(m_bUsePivotOrientation){
				m_COTransform.localRotation = Quaternion.identity;
			}
		}
	}

	protected override void OnFire(){
		if(animOnFire){
			if(animOnFire.GetComponent<Animation>()){
				animOnFire.GetComponent<Animation>().Play();
			} else if(animOnFire.GetComponent<Animator>()){
				animOnFire.GetComponent<Animator>().Play("Fire");
			}
		}
	}

	protected override Bullet CreateBullet(Vector3 position, Vector3 direction, float fSpeed){
		// The base call builds the velocity from direction times speed; the scalar speed is then
		// passed to the bullet as well.
		Bullet bullet = base.CreateBullet( position, direction * fSpeed, m_coBulletPrefab, BulletDamage);
		if(bullet != null){
			bullet.SetSpeed(fSpeed);
		}

		return bullet;
	}

	public bool IsVisible(bool bWideFrustrum=false){
		// Detached wins over _VisibilityOverride, which wins over the frustum test.
		if (m_bDetached) {
			return false;
		}
		
		if (_VisibilityOverride) {
			return true;
		}
		
		bool bVisible = TSingleton<GameCamera>.singleton.IsInsideFrustrum(m_COTransform.position, 0, bWideFrustrum);

		// Sometimes the weapon is too close to the camera. In that case, apply some offset so it works better
		if( bVisible == false && m_fActivationOffset > 0.01f ) {
			Vector3 vPos = m_COTransform.position;
			vPos.z -= m_fActivationOffset;
			bVisible = TSingleton<GameCamera>.singleton.IsInsideFrustrum(vPos, 0, bWideFrustrum);
		}
		else {
			m_fActivationOffset = 0.0f;
		}
		
		return bVisible;
	}

	protected void EnableParticleFX(bool bEnable)
	{
		if (_OnFireParticleFX != null) {
			// PLAY mode only starts the system and ignores false; EMIT mode switches emission on
			// or off.
			if(_ParticleFxAction == EParticleFXAction.PLAY){
				if(bEnable && !_OnFireParticleFX.isPlaying){
					_OnFireParticleFX.Play();
				}
			} else {
				ParticleSystem.EmissionModule em = _OnFireParticleFX.emission;
				em.enabled = bEnable;
			}
		}
	}

	public void RegisterEnemyEvents(Enemy coEnemy){
		if (coEnemy != null) {
			// The owner is kept so OnDestroy can unsubscribe if the enemy outlives the weapon.
			m_coEnemyOwner = coEnemy;
			coEnemy.EventEnemyDestroyed += EvEnemyDestroyed;
		}
	}

	void EvEnemyDestroyed(Enemy coEnemy)
	{
		// Detonation silences Fire and keeps EvSequenceFinished from re-enabling firing; the
		// handler then removes itself from the destroyed enemy.
		Detonate();
		// de-register the event
		coEnemy.EventEnemyDestroyed -= EvEnemyDestroyed;
	}

	void EvSequenceFinished (){
		m_bEnabled = !Detonated;
	}
}
