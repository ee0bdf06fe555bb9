/*
 * Pools AudioSource instances cloned from registered prefabs and plays one-shot sounds through
 * them, scaled by the sfx or music volume setting. Awake calls Init on each SfxData entry and
 * indexes it by its prefab, so every public Play overload looks a prefab up and forwards to that
 * entry, ignoring prefabs that were not registered. Each SfxData moves its sources between an
 * active list and an idle list; a play takes the idle list's first element and appends it to the
 * active list. Game events drive the jingles, the upgrade sounds and a rising pitch for
 * consecutive star pickups.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SfxManager : TSingleton<SfxManager> 
{
	/// <summary>
	/// Per-prefab pool and play settings, edited in the inspector as elements of _SfxPrefabs. Init
	/// must run before any Play, because it stores the parent for new clones and the prefab's
	/// original pitch.
	/// </summary>
	[Serializable]
	public class SfxData
	{
		[HideInInspector]
		public string _Name;
		public GameObject _PrefabSfx;
		[Range(0.0f, 1.0f)]
		public float _Volume = 1.0f;
		/// <summary>
		/// Caps both the total number of clones CreateNewSfx will make and the count at which
		/// IsMaxNumSfxPlaying reports true.
		/// </summary>
		public int _MaxNumSfxPlaying = 10;
		/// <summary>
		/// A play request is dropped unless strictly more than this many seconds have passed since
		/// the last successful play of this entry.
		/// </summary>
		public float _MinDeltaTime = 0.1f;
		public Vector2 _MinMaxPitch = new Vector2(1.0f, 1.0f);
		public Vector2 _MinMaxVolume = new Vector2(1.0f, 1.0f);
		public bool _ForcePlay;
		/// <summary>
		/// When set, every play except PlaySelectedVolumePitch ignores the requested pitch and
		/// volume and instead picks random values within _MinMaxPitch and _MinMaxVolume.
		/// </summary>
		public bool _OverridePitchAndVolume;

		private float m_fLastPlayedTime;
		private List<AudioSource> m_vListSfxActive = new List<AudioSource>();
		private List<AudioSource> m_vListSfxNotActive = new List<AudioSource>();
		private AudioSource m_COAudio;
		private float m_fInitVolume;
		private float m_fInitPitch;
		private Transform m_COParent;

		public float InitVolume { get { return m_fInitVolume; } }

		public int NumNotActiveSfx { get { return m_vListSfxNotActive.Count; } }

		/// <summary>
		/// Counts sources still in the active list, which can include ones that have finished but
		/// have not yet been swept back by CheckListSfxCompleted.
		/// </summary>
		public bool IsMaxNumSfxPlaying { get { return m_vListSfxActive.Count >= _MaxNumSfxPlaying; } }

		public void Init(Transform coParent)
		{
			AudioSource coAudioSource = _PrefabSfx.GetComponent<AudioSource>();
			m_fInitVolume = coAudioSource.volume;
			m_fInitPitch = coAudioSource.pitch;
			m_COParent = coParent;
		}

		/// <summary>
		/// Grows the pool lazily, one clone per call, only while idle plus active stays below
		/// _MaxNumSfxPlaying. With a cap of 10 and 10 sources already made, nothing is added.
		/// </summary>
		private void CreateNewSfx()
		{
			if((m_vListSfxNotActive.Count + m_vListSfxActive.Count) < _MaxNumSfxPlaying)
			{
				GameObject coGoSfx = GameObject.Instantiate(_PrefabSfx) as GameObject;
				coGoSfx.transform.parent = m_COParent;
				m_vListSfxNotActive.Add(coGoSfx.GetComponent<AudioSource>());
			}
		}

		/// <summary>
		/// Walks backwards so RemoveAt does not shift elements that are still to be checked;
		/// finished sources keep their relative order when appended to the idle list.
		/// </summary>
		private void CheckListSfxCompleted(List<AudioSource> vActive, List<AudioSource> vNotActive)
		{
			for(int index = vActive.Count - 1; index >= 0; --index)
			{
				if(vActive[index].isPlaying == false)
				{
					vNotActive.Add(vActive[index]);
					vActive.RemoveAt(index);
				}
			}
		}

		/// <summary>
		/// Contract with the Play methods: a non-null result is always m_vListSfxNotActive[0],
		/// which the caller then moves to the active list. Finished sources are swept only when the
		/// idle list is empty.
		/// </summary>
		private AudioSource GetAudioSource(float fPitch, bool bForcePlay)
		{
			if(m_vListSfxNotActive.Count == 0)
			{
				CheckListSfxCompleted(m_vListSfxActive, m_vListSfxNotActive);
			}

			if(m_vListSfxNotActive.Count > 0)
			{
				return m_vListSfxNotActive[0];
			}
			else
			{
				// An active source already at the requested pitch is reused without stopping it,
				// since PlayOneShot layers a new clip on the same source; the idle list was empty,
				// so the moved source becomes index 0.
				for(int i = 0; i < m_vListSfxActive.Count; ++i)
				{
					if(m_vListSfxActive[i].pitch == fPitch)
					{
						m_vListSfxNotActive.Add(m_vListSfxActive[i]);
						m_vListSfxActive.RemoveAt(i);
						return m_vListSfxNotActive[0];
					}
				}

				// Only when no pitch match exists is a new clone tried; if the cap blocks that,
				// the result is null unless forcing is requested.
				CreateNewSfx();
				if(m_vListSfxNotActive.Count > 0)
				{
					return m_vListSfxNotActive[0];
				}
				else if(bForcePlay && m_vListSfxActive.Count > 0)
				{
					// Picks the active source with the largest playback time; with >= a tie goes
					// to the later index. For times 0.3, 0.8, 0.8 index 2 is chosen.
					float fMaxPlayedTime = 0.0f;
					int index = 0;
					for(int a = 0; a < m_vListSfxActive.Count; ++a)
					{
						if(m_vListSfxActive[a].time >= fMaxPlayedTime)
						{
							fMaxPlayedTime = m_vListSfxActive[a].time;
							index = a;
						}
					}

					m_vListSfxNotActive.Add(m_vListSfxActive[index]);
					m_vListSfxActive.RemoveAt(index);
					return m_vListSfxNotActive[0];
				}

				return null;
			}
		}

		/// <summary>
		/// Each Play variant follows the same sequence: rate-limit check, pitch and volume choice,
		/// borrow a source, set its pitch only when it differs, PlayOneShot, then move idle[0] to
		/// active.
		/// </summary>
		public void Play()
		{
			if((Time.time - m_fLastPlayedTime) > _MinDeltaTime)
			{
				float fNewPitch = (_OverridePitchAndVolume == false) ? m_fInitPitch : UnityEngine.Random.Range(_MinMaxPitch.x, _MinMaxPitch.y);
				float fVolume = (_OverridePitchAndVolume == false) ? _Volume : UnityEngine.Random.Range(_MinMaxVolume.x, _MinMaxVolume.y);
				AudioSource coAudio = GetAudioSource(fNewPitch, _ForcePlay);

				if(coAudio != null)
				{
					if(coAudio.pitch != fNewPitch)
					{
						coAudio.pitch = fNewPitch;
					}

					// The volume passed here scales the source's own volume, so the prefab's
					// AudioSource volume still applies on top of _Volume.
					coAudio.PlayOneShot(coAudio.clip, fVolume);
					m_fLastPlayedTime = Time.time;
					m_vListSfxActive.Add(m_vListSfxNotActive[0]);
					m_vListSfxNotActive.RemoveAt(0);
				}
			}
		}

		public void Play(float fVolumeScale)
		{
			if((Time.time - m_fLastPlayedTime) > _MinDeltaTime)
			{
				float fNewPitch = (_OverridePitchAndVolume == false) ? m_fInitPitch : UnityEngine.Random.Range(_MinMaxPitch.x, _MinMaxPitch.y);
				// Example without override: _Volume 0.5 and a scale of 0.8 give 0.4; with override
				// the random value is scaled the same way.
				float fVolume = (_OverridePitchAndVolume == false) ? _Volume * fVolumeScale : UnityEngine.Random.Range(_MinMaxVolume.x, _MinMaxVolume.y) * fVolumeScale;
				AudioSource coAudio = GetAudioSource(fNewPitch, _ForcePlay);
				
				if(coAudio != null)
				{
					if(coAudio.pitch != fNewPitch)
					{
						coAudio.pitch = fNewPitch;
					}
					
					coAudio.PlayOneShot(coAudio.clip, fVolume);
					m_fLastPlayedTime = Time.time;
					m_vListSfxActive.Add(m_vListSfxNotActive[0]);
					m_vListSfxNotActive.RemoveAt(0);
				}
			}
		}

		public void Play(Vector3 vPosition, float fVolumeScale)
		{
			if((Time.time - m_fLastPlayedTime) > _MinDeltaTime)
			{
				float fNewPitch = (_OverridePitchAndVolume == false) ? m_fInitPitch : UnityEngine.Random.Range(_MinMaxPitch.x, _MinMaxPitch.y);
				float fVolume = (_OverridePitchAndVolume == false) ? _Volume * fVolumeScale : UnityEngine.Random.Range(_MinMaxVolume.x, _MinMaxVolume.y) * fVolumeScale;
				AudioSource coAudio = GetAudioSource(fNewPitch, _ForcePlay);
				
				if(coAudio != null)
				{
					if(coAudio.pitch != fNewPitch)
					{
						coAudio.pitch = fNewPitch;
					}
					
					coAudio.PlayOneShot(coAudio.clip, fVolume);
					// The source is moved after PlayOneShot starts, within the same frame.
					coAudio.transform.position = vPosition;
					m_fLastPlayedTime = Time.time;
					m_vListSfxActive.Add(m_vListSfxNotActive[0]);
					m_vListSfxNotActive.RemoveAt(0);
				}
			}
		}

		public void PlayVolume(float fVolume, float fVolumeScale)
		{
			if((Time.time - m_fLastPlayedTime) > _MinDeltaTime)
			{
				float fNewPitch = (_OverridePitchAndVolume == false) ? m_fInitPitch : UnityEngine.Random.Range(_MinMaxPitch.x, _MinMaxPitch.y);
				float fNewVolume = (_OverridePitchAndVolume == false) ? fVolume * fVolumeScale : UnityEngine.Random.Range(_MinMaxVolume.x, _MinMaxVolume.y) * fVolumeScale;
				AudioSource coAudio = GetAudioSource(fNewPitch, _ForcePlay);
				
				if(coAudio != null)
				{
					if(coAudio.pitch != fNewPitch)
					{
						coAudio.pitch = fNewPitch;
					}
					
					coAudio.PlayOneShot(coAudio.clip, fNewVolume);
					m_fLastPlayedTime = Time.time;
					m_vListSfxActive.Add(m_vListSfxNotActive[0]);
					m_vListSfxNotActive.RemoveAt(0);
				}
			}
		}

		public void PlayPitch(float fPitch, float fVolumeScale)
		{
			if((Time.time - m_fLastPlayedTime) > _MinDeltaTime)
			{
				float fNewPitch = (_OverridePitchAndVolume == false) ? fPitch : UnityEngine.Random.Range(_MinMaxPitch.x, _MinMaxPitch.y);
				float fNewVolume = (_OverridePitchAndVolume == false) ? _Volume * fVolumeScale : UnityEngine.Random.Range(_MinMaxVolume.x, _MinMaxVolume.y) * fVolumeScale;
				AudioSource coAudio = GetAudioSource(fNewPitch, _ForcePlay);
				
				if(coAudio != null)
				{
					if(coAudio.pitch != fNewPitch)
					{
						coAudio.pitch = fNewPitch;
					}
					
					coAudio.PlayOneShot(coAudio.clip, fNewVolume);
					m_fLastPlayedTime = Time.time;
					m_vListSfxActive.Add(m_vListSfxNotActive[0]);
					m_vListSfxNotActive.RemoveAt(0);
				}
			}
		}

		public void PlayVolumePitch(float fVolume, float fVolumeScale, float fPitch)
		{
			if((Time.time - m_fLastPlayedTime) > _MinDeltaTime)
			{
				float fNewPitch = (_OverridePitchAndVolume == false) ? fPitch : UnityEngine.Random.Range(_MinMaxPitch.x, _MinMaxPitch.y);
				float fNewVolume = (_OverridePitchAndVolume == false) ? fVolume * fVolumeScale : UnityEngine.Random.Range(_MinMaxVolume.x, _MinMaxVolume.y) * fVolumeScale;
				AudioSource coAudio = GetAudioSource(fNewPitch, _ForcePlay);
				
				if(coAudio != null)
				{
					if(coAudio.pitch != fNewPitch)
					{
						coAudio.pitch = fNewPitch;
					}
					
					coAudio.PlayOneShot(coAudio.clip, fNewVolume);
					m_fLastPlayedTime = Time.time;
					m_vListSfxActive.Add(m_vListSfxNotActive[0]);
					m_vListSfxNotActive.RemoveAt(0);
				}
			}
		}

		/// <summary>
		/// Bypasses _OverridePitchAndVolume, so the given pitch and volume are always used.
		/// </summary>
		public void PlaySelectedVolumePitch(float fVolume, float fVolumeScale, float fPitch)
		{
			if((Time.time - m_fLastPlayedTime) > _MinDeltaTime)
			{
				float fNewPitch = fPitch;
				float fNewVolume = fVolume * fVolumeScale;
				AudioSource coAudio = GetAudioSource(fNewPitch, _ForcePlay);
				
				if(coAudio != null)
				{
					if(coAudio.pitch != fNewPitch)
					{
						coAudio.pitch = fNewPitch;
					}
					
					coAudio.PlayOneShot(coAudio.clip, fNewVolume);
					m_fLastPlayedTime = Time.time;
					m_vListSfxActive.Add(m_vListSfxNotActive[0]);
					m_vListSfxNotActive.RemoveAt(0);
				}
			}
		}

		public void PlayVolumePitchForced(float fVolume, float fVolumeScale, float fPitch)
		{
			if((Time.time - m_fLastPlayedTime) > _MinDeltaTime)
			{
				float fNewPitch = (_OverridePitchAndVolume == false) ? fPitch : UnityEngine.Random.Range(_MinMaxPitch.x, _MinMaxPitch.y);
				float fNewVolume = (_OverridePitchAndVolume == false) ? fVolume * fVolumeScale : UnityEngine.Random.Range(_MinMaxVolume.x, _MinMaxVolume.y) * fVolumeScale;
				// Forces stealing even when _ForcePlay is off, so a sound still plays once the
				// pool is full and every source is busy.
				AudioSource coAudio = GetAudioSource(fNewPitch, true);
				
				if(coAudio != null)
				{
					if(coAudio.pitch != fNewPitch)
					{
						coAudio.pitch = fNewPitch;
					}
					
					coAudio.PlayOneShot(coAudio.clip, fNewVolume);
					m_fLastPlayedTime = Time.time;
					m_vListSfxActive.Add(m_vListSfxNotActive[0]);
					m_vListSfxNotActive.RemoveAt(0);
				}
			}
		}

		/// <summary>
		/// Out-of-range indices are ignored. Index 0 is the earliest-added source still active,
		/// because sources are only ever appended and removals keep the order of the rest.
		/// </summary>
		public void StopSfx(int nIndex)
		{
			if(nIndex < m_vListSfxActive.Count)
			{
				m_vListSfxActive[nIndex].Stop();
				m_vListSfxNotActive.Add(m_vListSfxActive[nIndex]);
				m_vListSfxActive.RemoveAt(nIndex);
			}
		}
	}

	public SfxData[] _SfxPrefabs;
	public GameObject _SfxGameCompleted;
	public GameObject _SfxGameOver;
	public GameObject _SfxGameCompletedRetro;
	public GameObject _SfxGameOverRetro;
	public GameObject _SfxUpgradeCompleted;
	public GameObject _SfxEquipCompleted;
	public GameObject _SfxCoopSpawned;
	public Vector2 _StarCollectMinMaxPitch = Vector2.one;
	public float _StarCollectPitchStep = 0.2f;
	public float _StarCollectPitchResetDelay = 1.0f;

	/// <summary>
	/// Pitch for the next star pickup; it starts at the range minimum and climbs by
	/// _StarCollectPitchStep.
	/// </summary>
	private float m_fStarColletedPitch;
	private float m_fStarCollectedPitchTimer;
	private Dictionary<GameObject, SfxData> m_vSfxDictionary = new Dictionary<GameObject, SfxData>();
	private bool m_bRetroMode;
	private Transform m_COTransform;

	/// <summary>
	/// Volume scale passed to every sfx play; it is updated by the settings event and PlayJingle
	/// uses the music volume instead.
	/// </summary>
	private float m_fMaxVolume = 1;

	protected override void Awake()
	{
		base.Awake();

		// Only the instance that became the singleton registers entries and events, so duplicates
		// neither add keys twice nor subscribe.
		if(TSingleton<SfxManager>.singleton == this)
		{
			m_COTransform = transform;
			m_fMaxVolume = GameSettings.SfxVolume;
			m_fStarColletedPitch = _StarCollectMinMaxPitch.x;

			for(int index = 0; index < _SfxPrefabs.Length; ++index)
			{
				_SfxPrefabs[index].Init(m_COTransform);
				// Dictionary.Add throws if two entries share a prefab, so every _PrefabSfx must be
				// distinct.
				m_vSfxDictionary.Add(_SfxPrefabs[index]._PrefabSfx, _SfxPrefabs[index]);
			}


			BonusStar.EventStarCollected += EvCollectedStar;
			GameSettings.EventSfxMaxVolumeChanged += EvSfxMaxVolumeChanged;
			Stage.EventGameOver += EvGameOver;
			Stage.EventStageCompleted += EvGameCompleted;
			PixelFX.EventPixelizeEnabled += EvPixelizeEnabled;
			DialogConsoleSelectStage.EventStartInitializing += EvDialogConsoleSelectStageStartInitializing;

			// Update is used only for the star pitch timer, so the component stays disabled until
			// a star is collected.
			enabled = false;
		}
	}

	protected override void OnDestroy()
	{
		// Unsubscribes the same handlers that Awake or the dialog event added; removing a handler
		// that was never added has no effect.
		if(TSingleton<SfxManager>.singleton == this)
		{
			BonusStar.EventStarCollected -= EvCollectedStar;
			GameSettings.EventSfxMaxVolumeChanged -= EvSfxMaxVolumeChanged;
			Stage.EventGameOver -= EvGameOver;
			Stage.EventStageCompleted -= EvGameCompleted;
			PixelFX.EventPixelizeEnabled -= EvPixelizeEnabled;
			UpgradeManager.EventUpgradeCompleted -= EvUpgradeCompleted;
			DialogConsoleSelectStage.EventStartInitializing -= EvDialogConsoleSelectStageStartInitializing;
		}

		base.OnDestroy();
	}

	/// <summary>
	/// Counts down the reset delay and, once it expires, restores the lowest pitch and disables
	/// itself again.
	/// </summary>
	private void Update()
	{
		if(m_fStarCollectedPitchTimer > 0.0f)
		{
			m_fStarCollectedPitchTimer -= Time.deltaTime;

			if(m_fStarCollectedPitchTimer <= 0.0f)
			{
				m_fStarColletedPitch = _StarCollectMinMaxPitch.x;
				enabled = false;
			}
		}
	}

	private float GetInitVolume(GameObject goSfxPrefab)
	{
		if(goSfxPrefab && m_vSfxDictionary.ContainsKey(goSfxPrefab))
		{
			return m_vSfxDictionary[goSfxPrefab].InitVolume;
		}

		return 1;
	}

	/// <summary>
	/// The star's prefab must be registered, since the dictionary indexer throws for a missing key.
	/// At the cap the oldest active sound is stopped to free a slot. With a range of 1 to 2 and
	/// step 0.2, quick pickups play 1.0, 1.2, 1.4 and so on, held at 2.0.
	/// </summary>
	private void EvCollectedStar(BonusStar coStar)
	{
		if(m_vSfxDictionary[coStar._PrefabSfxOnCollected].IsMaxNumSfxPlaying)
		{
			m_vSfxDictionary[coStar._PrefabSfxOnCollected].StopSfx(0);
		}

		Play(m_fStarColletedPitch, coStar._PrefabSfxOnCollected);
		// Each pickup restarts the reset delay, so the pitch only falls back after a pause longer
		// than _StarCollectPitchResetDelay.
		m_fStarCollectedPitchTimer = _StarCollectPitchResetDelay;
		m_fStarColletedPitch = Mathf.Clamp(m_fStarColletedPitch + _StarCollectPitchStep, _StarCollectMinMaxPitch.x, _StarCollectMinMaxPitch.y);
		enabled = true;
	}

	private void EvSfxMaxVolumeChanged(float fMaxVolume)
	{
		m_fMaxVolume = fMaxVolume;
	}

	private void EvGameOver()
	{
		PlayJingle(m_bRetroMode ? _SfxGameOverRetro : _SfxGameOver);
	}

	private void EvGameCompleted()
	{
		PlayJingle(m_bRetroMode ? _SfxGameCompletedRetro : _SfxGameCompleted);
	}

	private void EvPixelizeEnabled(bool bEnabled)
	{
		m_bRetroMode = bEnabled;
	}

	private void EvUpgradeCompleted(UpgradeManager.EShipEquipmentType eType, int nCurrentUpgradeLevel, int nMaxupgradeLevel)
	{
		// Level 0 means the item was just equipped; higher levels play the upgrade sound.
		if(nCurrentUpgradeLevel == 0)
		{
			Play(_SfxEquipCompleted);
		}
		else
		{
			Play(_SfxUpgradeCompleted);
		}
	}

	private void EvBtnStartPressed()
	{
		UpgradeManager.EventUpgradeCompleted -= EvUpgradeCompleted;
	}

	/// <summary>
	/// Removing before adding keeps exactly one subscription, however often the dialog starts
	/// initializing.
	/// </summary>
	private void EvDialogConsoleSelectStageStartInitializing(DialogConsoleSelectStage coDialog)
	{
		UpgradeManager.EventUpgradeCompleted -= EvUpgradeCompleted;
		UpgradeManager.EventUpgradeCompleted += EvUpgradeCompleted;
	}

	public void Play(GameObject goSfxPrefab)
	{
		if(goSfxPrefab != null && m_vSfxDictionary.ContainsKey(goSfxPrefab))
		{
			m_vSfxDictionary[goSfxPrefab].Play(m_fMaxVolume);
		}
	}

	/// <summary>
	/// Uses the music volume setting as the scale, so jingles follow music rather than sfx volume.
	/// </summary>
	public void PlayJingle(GameObject goSfxPrefab)
	{
		if(goSfxPrefab != null && m_vSfxDictionary.ContainsKey(goSfxPrefab))
		{
			m_vSfxDictionary[goSfxPrefab].Play(GameSettings.MusicVolume);
		}
	}

	public void Play(GameObject goSfxPrefab, Vector3 vPosition)
	{
		if(goSfxPrefab && m_vSfxDictionary.ContainsKey(goSfxPrefab))
		{
			m_vSfxDictionary[goSfxPrefab].Play(vPosition, m_fMaxVolume);
		}
	}

	public void Play(GameObject goSfxPrefab, float fVolume)
	{
		if(goSfxPrefab && m_vSfxDictionary.ContainsKey(goSfxPrefab))
		{
			m_vSfxDictionary[goSfxPrefab].PlayVolume(fVolume, m_fMaxVolume);
		}
	}

	public void Play(float fPitch, GameObject goSfxPrefab)
	{
		if(goSfxPrefab && m_vSfxDictionary.ContainsKey(goSfxPrefab))
		{
			m_vSfxDictionary[goSfxPrefab].PlayPitch(fPitch, m_fMaxVolume);
		}
	}

	public void Play(GameObject goSfxPrefab, float fVolume, float fPitch)
	{
		if(goSfxPrefab && m_vSfxDictionary.ContainsKey(goSfxPrefab))
		{
			m_vSfxDictionary[goSfxPrefab].PlayVolumePitch(fVolume, m_fMaxVolume, fPitch);
		}
	}

	public void PlaySelectedVolumeAndPitch(GameObject goSfxPrefab, float fVolume, float fPitch)
	{
		if(goSfxPrefab && m_vSfxDictionary.ContainsKey(goSfxPrefab))
		{
			m_vSfxDictionary[goSfxPrefab].PlaySelectedVolumePitch(fVolume, m_fMaxVolume, fPitch);
		}
	}

	public void PlayForced(GameObject goSfxPrefab, float fVolume, float fPitch)
	{
		if(goSfxPrefab && m_vSfxDictionary.ContainsKey(goSfxPrefab))
		{
			m_vSfxDictionary[goSfxPrefab].PlayVolumePitchForced(fVolume, m_fMaxVolume, fPitch);
		}
	}

	/// <summary>
	/// Editor-only: refreshes each entry's _Name from its prefab's clip name, or "[Empty]" when the
	/// prefab, AudioSource or clip is missing.
	/// </summary>
	private void OnDrawGizmosSelected()
	{
		foreach(SfxData coData in _SfxPrefabs)
		{
			if(coData._PrefabSfx && coData._PrefabSfx.GetComponent<AudioSource>() && coData._PrefabSfx.GetComponent<AudioSource>().clip)
			{
				coData._Name = coData._PrefabSfx.GetComponent<AudioSource>().clip.name;
			}
			else
			{
				coData._Name = "[Empty]";
			}
		}
	}

	/// <summary>
	/// Stops a sfx.
	/// </summary>
	/// <param name="goSfxPrefab">Go sfx prefab.</param>
	public void Stop(GameObject goSfxPrefab)
	{
		if(goSfxPrefab && m_vSfxDictionary.ContainsKey(goSfxPrefab))
		{
			m_vSfxDictionary[goSfxPrefab].StopSfx(0);
		}
	}
}
