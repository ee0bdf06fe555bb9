/*
 * Pulls collectible Bonus objects toward the ship while a timed magnet effect runs. A list of
 * bonuses on stage is kept from static Bonus create, collect and destroy events; each Update
 * during the lifetime gathers those in range and moves them toward the ship with a pull that fades
 * with squared distance. Collecting a magnet bonus or activating weapons starts it, and activation
 * raises a static event on which each other magnet instance hands its stage list to the new one.
 * SetUpgradeLvl must run before Activate to give a non-zero lifetime.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ShipEquipment_Magnet : MonoBehaviour {
	[Serializable]
	public class MagnetData {
		public float _Range;
		public float _Force;
		public float _LifeTime;
	}

	public float _MagnetForce = 5.0f;
	public GameObject _PrefabFxMagnetEnabled;

	public MagnetData[] _Upgrades;
	private MagnetData m_CurrentUpgrade;

	private float m_fRangeSqr = 1.0f;
	private float m_fForce = 1.0f;
	private float m_fLifeTime = 0;

	private Transform m_COTransform;
	private ParticleSystem m_COFxMagnetEnabled;
	private List<Bonus> m_vBonusOnStage = new List<Bonus>();
	private List<Bonus> m_vBonusInRange = new List<Bonus>();

	public static event Action<ShipEquipment_Magnet> EventMagnetActivated;
	public static event Action EventMagnetDeactivated;
	
	public bool IsActive{
		get{ return m_fLifeTime > 0; }
	}

	public void AddStageBonuses(List<Bonus> theList)
	{
		// Bonuses already listed are skipped, so merging lists from several magnets adds no
		// duplicates.
		if (theList != null && m_vBonusOnStage != null) {
			foreach (Bonus it in theList) {
				if(!m_vBonusOnStage.Contains(it))
				{
					m_vBonusOnStage.Add(it);
				}
			}
		}
	}

	void Awake(){
		m_CurrentUpgrade = new MagnetData ();
		Bonus.EventCollected += EvBonusCollected;
		Bonus.EventCreated += EvBonusCreated;
		Bonus.EventDestroyed += EvBonusDestroyed;
		Player.EventWeaponsActivated += EvWeaponsActivated;
		BonusMagnet.EventMagnetCollected += EvCollectedMagnet;
		EventMagnetActivated += EvMagnetActivated;

		// Starts disabled so Update only runs once Activate enables it.
		enabled = false;

		m_COTransform = transform;

		if (_PrefabFxMagnetEnabled) {
			m_COFxMagnetEnabled = ((GameObject)Instantiate(_PrefabFxMagnetEnabled)).GetComponent<ParticleSystem>();
			m_COFxMagnetEnabled.transform.parent = m_COTransform;
			m_COFxMagnetEnabled.transform.localPosition = Vector3.zero;
		}
	}
	private void EvMagnetActivated(ShipEquipment_Magnet other)
	{
		if (other != this) {
			other.AddStageBonuses(m_vBonusOnStage);
		}
	}
	void OnDestroy(){
		Bonus.EventCollected -= EvBonusCollected;
		Bonus.EventCreated -= EvBonusCreated;
		BonusMagnet.EventMagnetCollected -= EvCollectedMagnet;
		Bonus.EventDestroyed -= EvBonusDestroyed;
		Player.EventWeaponsActivated -= EvWeaponsActivated;
		EventMagnetActivated -= EvMagnetActivated;
	}
	
	void Update(){
		if (m_fLifeTime > 0) {
			CheckBonusInRange ();
			UpdateBonusInRange ();

			// Lifetime is counted down after the pull, and crossing zero deactivates once.
			m_fLifeTime -= Time.deltaTime;
			if (m_fLifeTime <= 0) {
				EvDeactivated ();
			}
		}
	}

	private void EvBonusCollected (Bonus coBonus){
		m_vBonusOnStage.Remove (coBonus);
	}
	
	private void EvBonusCreated (Bonus coBonus){
		m_vBonusOnStage.Add (coBonus);
	}
	
	private void EvBonusDestroyed (Bonus coBonus){
		m_vBonusOnStage.Remove (coBonus);
	}


	public void SetUpgradeLvl(int nLvl){
		int nMaxGapVal = TSingleton<GlobalGameData>.singleton._MaxUpgradeVal;
		int nLastIdx = _Upgrades.Length - 1;
		int nCurIdx = Mathf.Clamp( nLvl / nMaxGapVal, 0, nLastIdx);
		int nNextIdx = Mathf.Clamp( nCurIdx + 1, 0, nLastIdx);

		// Example: with _MaxUpgradeVal 5, level 12 blends entries 2 and 3 at 0.4; indices are
		// clamped, so high levels stay on the last entry.
		float fNormUpgradeVal = (nLvl % nMaxGapVal)/(float)nMaxGapVal;

		m_CurrentUpgrade._Range = Mathf.Lerp( _Upgrades[nCurIdx]._Range, _Upgrades[nNextIdx]._Range, fNormUpgradeVal);
		m_CurrentUpgrade._Force = Mathf.Lerp( _Upgrades[nCurIdx]._Force, _Upgrades[nNextIdx]._Force, fNormUpgradeVal);
		m_CurrentUpgrade._LifeTime = Mathf.Lerp( _Upgrades[nCurIdx]._LifeTime, _Upgrades[nNextIdx]._LifeTime, fNormUpgradeVal);

		m_fRangeSqr = m_CurrentUpgrade._Range * m_CurrentUpgrade._Range;
		// Both are stored squared: range 4 and force 3 give 16 and 9.
		m_fForce = m_CurrentUpgrade._Force * m_CurrentUpgrade._Force;
	}

	public void SetDebugUpgrade()
	{
		// Gives a radius of 10 and force 12 but leaves the lifetime untouched.
		m_fRangeSqr = 100;
		m_fForce = 12;
	}

	public void Activate()
	{
		m_fLifeTime = m_CurrentUpgrade._LifeTime;
		enabled = true;

		if (m_COFxMagnetEnabled) {
			m_COFxMagnetEnabled.Play ();
		}


		if (EventMagnetActivated != null) {
			EventMagnetActivated(this);
		}
	}

	public void Deactivate()
	{
		// Keeps the deactivation event from being raised when the magnet is already inactive.
		if (m_fLifeTime > 0) {
			EvDeactivated ();
		}
	}

	private void CheckBonusInRange(){
		// Walks backward so RemoveAt keeps unvisited indices valid; destroyed bonuses and ones
		// marked _IgnoreMagnet leave the stage list for good.
		for (int i=m_vBonusOnStage.Count-1; i>=0; --i){
			Bonus coBonus = m_vBonusOnStage[i];
			if(coBonus && !coBonus._IgnoreMagnet){
				float fDistSqr = (coBonus.Position - m_COTransform.position).sqrMagnitude;
				if(fDistSqr <= m_fRangeSqr){
					m_vBonusInRange.Add(coBonus);
				}
			} else {
				m_vBonusOnStage.RemoveAt(i);
			}
		}
	}

	private void UpdateBonusInRange(){
		if (m_vBonusInRange.Count > 0){
			for (int i=m_vBonusInRange.Count-1; i>=0; --i){
				// Bonuses with a disabled collider are dropped instead of pulled.
				if(m_vBonusInRange[i] && m_vBonusInRange[i].GetComponent<Collider>().enabled){
					Vector3 vBonusDeltaPos = m_COTransform.position - m_vBonusInRange[i].Position;
					// Step is direction times clamp01(1 - d²/r²) times force times deltaTime over
					// mass; at d²=4, r²=16, force 9, dt 0.02 and mass 1 it moves 0.75*9*0.02 =
					// 0.135 units.
					m_vBonusInRange[i].Position += vBonusDeltaPos.normalized * (Mathf.Clamp01(1f - vBonusDeltaPos.sqrMagnitude/m_fRangeSqr) * m_fForce * Time.deltaTime / m_vBonusInRange[i]._Mass);
				} else {
					m_vBonusInRange.RemoveAt(i);
				}
			}

			// CheckBonusInRange rebuilds this list every frame.
			m_vBonusInRange.Clear();
		} else if (m_fLifeTime <= 0){
			enabled = false;
		}
	}

	private void EvDeactivated(){
		m_fLifeTime = 0;
		m_vBonusInRange.Clear ();

		if (m_COFxMagnetEnabled) {
			m_COFxMagnetEnabled.Stop ();
		}

		if (EventMagnetDeactivated != null) {
			EventMagnetDeactivated();
		}
	}

	private void EvCollectedMagnet (BonusMagnet coBonus){
		Activate();	
	}

	private void EvWeaponsActivated(bool activated, bool emp){
		if (activated) {
			Activate();
		} else {
			// An EMP deactivation leaves a running magnet active.
			if (!emp) {
				Deactivate();
			}
		}
	}

	void OnDrawGizmos(){
		Gizmos.color = Color.green;
		// The radius is the square root of the stored squared range.
		Gizmos.DrawWireSphere (transform.position, Mathf.Sqrt(m_fRangeSqr));
	}
}
