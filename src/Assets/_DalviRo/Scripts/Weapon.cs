/*
 * Base class for weapons that fire pooled Bullet instances. Awake caches the transform and
 * SfxStage and subscribes to the static stage-completed and game-over events, which switch the
 * weapon off and stop its reload sequence; OnDestroy removes those handlers. Subclasses drive
 * timing through m_fFireTime, m_fFireRate and the clip fields. CreateBullet flattens the shot
 * direction onto the horizontal plane, sets the bullet's damage, rotation and velocity, and plays
 * an optional fire effect.
 */
using UnityEngine;
public class Weapon : MonoBehaviour {
	protected Bullet		m_coBulletPrefab;
	protected float			m_fFireRate;
	
	protected Transform		m_COTransform;
	protected SfxStage		m_CoSfxStage;
	protected Vector2		m_vSfxPitchMinMax = new Vector2 (1f, 1f);
	protected Vector2		m_vSfxVolumeMinMax = new Vector2 (1f, 1f);
	/// <summary>
	/// Counted upward against the fire rate; SetDelay makes it negative so the first shot waits out
	/// the extra delay.
	/// </summary>
	protected float			m_fFireTime = 1f; //start ready to fire
	protected float			m_fDamageMultipier = 1f;
	protected float			m_fActivationOffset;

	/// <summary>
	/// A max clip size of 0 means there is no clip limit.
	/// </summary>
	protected int			m_nMaxClipSize = 0;
	protected int			m_nCurrentClipSize = 0;
	protected float			m_fClipReloadTime = 0;
	protected float			m_fReloadTimer;
	
	private ZALNORIA_FxSequencer	m_coReloadSequence;
	private bool 			m_bInheritRotation = true;
	private bool			m_bInheritScrollSpeed = false;
	private bool			m_bDetonated = false;

	public ZALNORIA_FxSequencer ReloadSequence{ 
		get{ return m_coReloadSequence; }
		set{ m_coReloadSequence = value; }
	}
	
	public bool InheritRotation{
		get{ return m_bInheritRotation; }
		set{ m_bInheritRotation = value; }
	}
	
	public bool InheritScrollSpeed{
		get{ return m_bInheritScrollSpeed; }
		set{ m_bInheritScrollSpeed = value; }
	}

	public float DamageMultiplier{
		set{ m_fDamageMultipier = value; }
	}

	public float ActivationOffset{
		set{ m_fActivationOffset = value; }
	}

	public virtual bool IsPlayerWeapon{
		get{ return false; }
	}

	public virtual float BulletDamage{
		get { return 0; }
	}

	public bool Detonated
	{
		get {return m_bDetonated;}
	}

	protected virtual void Awake (){
		m_COTransform = transform;
		m_CoSfxStage = gameObject.GetComponent<SfxStage>();
		Stage.EventStageCompleted += EvGameCompleted;
		Stage.EventGameOver += EvGameOver;
	}

	protected virtual void OnDestroy() {
		Stage.EventStageCompleted -= EvGameCompleted;
		Stage.EventGameOver -= EvGameOver;
	}

	protected virtual void Start (){
	}

	protected virtual void LateUpdate (){
	}
	
	/// <summary>
	/// Example: SetDelay(2) with a fire rate of 0.5 lets the first shot come after about 2.5
	/// seconds of accumulated time.
	/// </summary>
	public virtual void SetDelay(float delay){
		m_fFireTime = -delay;
	}

	public virtual void SetClip(int clipSize, float reloadTime){
		m_nMaxClipSize = clipSize;
		m_nCurrentClipSize = m_nMaxClipSize;
		m_fClipReloadTime = reloadTime;
	}

	public virtual void SetFireRate(float rate){
		m_fFireRate = rate;
	}

	public virtual void Fire(){
		// A detonated weapon stays silent; pitch and volume are picked between the min and max
		// pairs, which default to exactly 1.
		if (Detonated == false && m_CoSfxStage) {
			float fPitch = Random.Range (m_vSfxPitchMinMax.x, m_vSfxPitchMinMax.y);
			float fVolume = Random.Range (m_vSfxVolumeMinMax.x, m_vSfxVolumeMinMax.y);
			m_CoSfxStage.Play (null, fVolume, fPitch);
		}
	}

	protected virtual void OnFire() {

	}

	public virtual void Detonate(){
		m_bDetonated = true;
	}

	/// <summary>
	/// Scales the unit direction by the speed and uses the weapon's own prefab and BulletDamage.
	/// </summary>
	protected virtual Bullet CreateBullet(Vector3 position, Vector3 direction, float fSpeed){
		return CreateBullet(position, direction * fSpeed, m_coBulletPrefab, BulletDamage);
	}

	public Bullet CreateBullet(Vector3 position, Vector3 direction, Bullet prefab, float fDamage){
		// This function actually does the firing, so has a lot of camera stuff in

		// Set the initial camera space position of the bullet we're about to fire
		Vector3 spawnPosition = position;

		Quaternion rot = Quaternion.identity;
		if (InheritScrollSpeed == false) {
			// Only the fire effect uses this projected position; the bullet itself is created at
			// the given position.
			spawnPosition = TSingleton<GameCamera>.singleton.GetMainPlanePosition( position );
		}

		// now that the camera space position has been set, the direction gets transformed to the camera plane
		float originalMag = direction.magnitude;
		// Example: (3, 4, 0) has magnitude 5, flattens to (1, 0, 0) and is scaled back to (5, 0,
		// 0), so speed is kept while the vertical part is dropped.
		direction.y = 0; 
		direction = direction.normalized;

		// set the rotation that we're going to impart to the bullet we're firing now that we've got a camera plane direction vector
		rot.SetLookRotation( direction );
		// multiply by the original magnitude to finish adjusting into camera space
		direction *= originalMag;

		Bullet bullet = PoolManager.Create (prefab,  position,  rot);
		if (bullet!=null) {
			bullet.projectedByPlayer = IsPlayerWeapon;
			bullet.gameObject.SetActive (true);
	
			bullet.Damage = fDamage;
			bullet.ActivationOffset = m_fActivationOffset;

			float distance = (TSingleton<GameCamera>.singleton.CameraPosition-position).magnitude;
			
			Vector3 velocity = direction;
			// Player bullets keep the flat velocity and ignore scroll speed; other bullets are
			// scaled by distance over camera height, so camera height 20 at distance 40 doubles
			// the speed.
			if(IsPlayerWeapon){
				bullet.scrollSpeedModifier = 0;
			} else if (InheritScrollSpeed) {
				bullet.scrollSpeedModifier = 1;
				velocity = direction * (1 / (TSingleton<GameCamera>.singleton.CameraPosition.y / distance));
			} else {
				velocity = direction * (1 / (TSingleton<GameCamera>.singleton.CameraPosition.y / distance));
			}
			
			bullet.SetSpeed (velocity);
			bullet.Init ();
	
			// onFireFxIdx is one-based here: 0 means no effect, and the FX manager gets the index
			// minus one.
			if (prefab.onFireFxIdx > 0) {
				TSingleton<FXManager>.singleton.FireFX (prefab.onFireFxIdx - 1, spawnPosition, bullet.Rotation);
		    }
		}

		return bullet;
	}

	/// <summary>
	/// Both end-of-game handlers disable the component, which stops its LateUpdate, and halt any
	/// running reload sequence.
	/// </summary>
	protected virtual void EvGameOver()
	{
		enabled = false;

		if (ReloadSequence != null)
		{
			ReloadSequence.Stop();
		}
	}

	protected virtual void EvGameCompleted()
	{
		enabled = false;

		if (ReloadSequence != null)
		{
			ReloadSequence.Stop();
		}
	}
}
