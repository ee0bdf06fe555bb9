/*
 * Drives a one-at-a-time radio dialogue popup with a single queue slot. ShowAvatar picks an entry
 * from _Avatars, and SetupCurrentAvatar loads its localized text, face texture, speech clip and
 * screen position. Update then steps a state machine through ShowDelay, Show, FillText, an
 * optional HideDelay and Hide, typing the text one character at a time while the speech plays. A
 * request made while an avatar is active is held in m_nNextAvatarIndex and started when Hide ends.
 * Pause, resume, quit and skip events are subscribed in Awake and removed in OnDestroy, and
 * slow-mode avatars ease Time.timeScale down and back.
 */
using System;
using System.Diagnostics;
using UnityEngine;

/// <summary>
/// Shows radio avatars with their speech audio and typed-out text.
/// The instance registers itself as the singleton in Awake.
/// </summary>
public class RadioAvatarManager : MonoBehaviour {

	/// <summary>
	/// Raised from AvatarFinishedShowing only when the finishing avatar's EventOnFinish returns
	/// true.
	/// </summary>
	public static event Action EventAvatarFinished;

	/// <summary>Singleton set in Awake.</summary>
	public static RadioAvatarManager singleton;

	/// <summary>
	/// ShowAvatar ignores any index outside this array.
	/// </summary>
	public RadioAvatarData[] _Avatars;
	public Camera _ReferenceCamera;

	public AudioSource _InterruptAudio;

	/// <summary>
	/// Fractions of the screen: x and y are multiplied by the screen width and height, and z is
	/// passed as depth to ScreenToWorldPoint. Left places GIRL and Right places BOSS, so x = 0.2 on
	/// a 1920-pixel screen gives 384 pixels.
	/// </summary>
	public Vector3 _PositionLeft;
	public Vector3 _PositionRight;

	public Animator _AnimationPivot;
	
	public Renderer _FaceRenderer;
	public TextMesh[] _TextMeshes;
	/// <summary>
	/// Local position that the boss text is shifted left from, by 0.8 of its rendered width, in
	/// SetupCurrentAvatar.
	/// </summary>
	public Vector3 _BossTextPivot;
	
	public ParticleSystem _GirlBlink;
	public ParticleSystem _GirlLips;
	public ParticleSystem _BossBlink;
	public ParticleSystem _BossLips;

	public AudioSource _ExtraAudioSource;

	/// <summary>
	/// Seconds between typed characters. SetupCurrentAvatar overwrites it for each avatar, so the
	/// inspector value matters only before the first setup.
	/// </summary>
	public float _CharacterFillInterval;
	
	// ===================================================================================
	// private
	// ===================================================================================
	private TextMesh		m_TextMesh;

	/// <summary>
	/// Order matters: IsShowing treats every state below Hide as showing.
	/// </summary>
	public enum EAvatarState
	{
		ShowDelay = 0,
		Show,
		FillText,
		HideDelay,
		Hide
	}
	private EAvatarState	m_EState;
	private RadioAvatarData	m_CurrentAvatar;

	/// <summary>
	/// -1 means no avatar is waiting. ShowAvatar sets it while another avatar is active, and the
	/// Hide state consumes it.
	/// </summary>
	private int				m_nNextAvatarIndex;
	private int				m_nTextIndex;
	private int				m_nFaceAnimFrameIndex;

	private char[]			m_TextChars;
	private float			m_fFaceFrameTimer;
	private float			m_fTargetTimeScale;
	/// <summary>
	/// Holds 1 / Time.timeScale, which turns scaled deltaTime back into real seconds.
	/// </summary>
	private float			m_fTimeFactor			= 1f;
	
	private AudioSource		m_CoAudioSource;
	private float			m_fNextCharacterTimer;

	private float			m_fStateTimer;
	/// <summary>
	/// Audio position saved by EvPause; -1 means there is nothing to resume.
	/// </summary>
	private float			m_fClipPlaybackTime		= -1f;
	private float			m_fShowingTime;

	private bool			m_bEnabled;


	// ===================================================================================
	// Component Properties
	// ===================================================================================
	private bool		Enabled
	{
		get { return m_bEnabled; }

		set
		{
			m_bEnabled = value;
			// Mirrors the flag onto the component, so Update stops running while the manager is
			// idle.
			enabled = m_bEnabled;
		}
	}

	// ===================================================================================
	// Component Methods
	// ===================================================================================
	[ContextMenu("Clear Saved IDs")]
	public void ClearIDs()
	{
		// Deletes the per-difficulty flags that SetupCurrentAvatar and SaveAvatarID write as
		// _SaveID plus the difficulty name, for show-once avatars only.
		foreach (RadioAvatarData avatar in _Avatars)
		{
			if (avatar._ShowOnce)
			{
				PlayerPrefsWrapper.DeleteKey(avatar._SaveID + "Default");
				PlayerPrefsWrapper.DeleteKey(avatar._SaveID + "Hard");
				PlayerPrefsWrapper.DeleteKey(avatar._SaveID + "Insane");
			}
		}
	}

	// ===================================================================================
	// MonoBehaviour Methods and Coroutines
	// ===================================================================================
	private void Awake()
	{
		singleton = this;

		DialogConsolePauseMenu.EventBtnResumePressed	+= EvUnpause;
		DialogConsolePauseMenu.EventQuitStage			+= EvQuit;

		DialogConsoleGamePanel.EventBtnPausePressed		+= EvPause;
		ButtonGamePanelCollect.EventBtnNextPressed		+= EvQuit;

		GameInput.EventSkipPressed						+= EvGamePadButtonDown;

		m_CoAudioSource									= GetComponent<AudioSource>();

		m_nNextAvatarIndex								= -1;
	}
	
	private void Start()
	{
		// Update stays off until SetupCurrentAvatar enables it.
		Enabled										= false;

		int nStageNumber							= GameSettings.SelectedStage;
		for (int i = 0; i < _Avatars.Length; i++)
		{
			if (_Avatars[i]._StageNumber == nStageNumber)
			{
				// Preloads resources only for avatars whose stage number matches the selected
				// stage.
				_Avatars[i].CacheResources();
			
				string textID						= _Avatars[i].GetTextID();
				if (!string.IsNullOrEmpty(textID))
				{
					_TextMeshes[0].text				= TSingleton<LocalizationManager>.singleton.GetText(textID);
				}			
			}
		}

		_TextMeshes[0].text							= string.Empty;
	}
	
	private void Update()
	{
		// Skipped while paused, to avoid dividing by zero.
		if (Time.timeScale != 0f)
		{
			// The inverse time scale keeps the face particles at real-time speed during slow
			// motion; at timeScale 0.1 they play ten times faster in scaled time.
			float fBlinkSpeedFactor				= 1f / Time.timeScale;
			_BossLips.playbackSpeed				= fBlinkSpeedFactor;
			_GirlBlink.playbackSpeed			= fBlinkSpeedFactor;
			_GirlLips.playbackSpeed				= fBlinkSpeedFactor;
			_BossBlink.playbackSpeed			= fBlinkSpeedFactor;
		}

		// Keeps the extra source sample-aligned with the main speech source while it plays.
		if ((_ExtraAudioSource != null) && m_CoAudioSource.isPlaying && (m_CoAudioSource.timeSamples - _ExtraAudioSource.timeSamples) != 0)
		{
			_ExtraAudioSource.timeSamples		= m_CoAudioSource.timeSamples;
		}

		// With no avatar to show, Update switches itself off.
		if (m_CurrentAvatar == null)
		{
			Enabled							= false;
			return;
		}

		if (m_CurrentAvatar._SlowMode)
		{
			AlterTime();
		}

		// With timeScale 0.1, deltaTime is a tenth of real time and the factor of 10 restores it,
		// so every state timer below counts real seconds.
		m_fTimeFactor								= 1f/Time.timeScale;
		// A zero timeScale makes the factor infinite, and the state machine holds still for that
		// frame.
		if (m_fTimeFactor == float.PositiveInfinity ||
			m_fTimeFactor == 0f)
		{
			return;
		}

		switch (m_EState)
		{
			case (EAvatarState.ShowDelay):
			{
				// Counts down the avatar data's own _ShowDelay field, so the value is used up and
				// stays at or below zero afterwards.
				m_CurrentAvatar._ShowDelay			-= Time.deltaTime*m_fTimeFactor;
				if (m_CurrentAvatar._ShowDelay <= 0f)
				{
					// Gives the show animation half a second before the speech starts.
					m_fStateTimer					= 0.5f;

					_AnimationPivot.Play("Show_" + m_CurrentAvatar._Person);
					AnimateLips(true);

					m_EState						= EAvatarState.Show;

					_TextMeshes[0].text				= string.Empty;
					_TextMeshes[1].text				= string.Empty;
				}

				break;
			}

			case (EAvatarState.Show):
			{
				m_fStateTimer						-= Time.deltaTime*m_fTimeFactor;
				if (m_fStateTimer <= 0f)
				{
					// Speech and typing start together once the show animation has had its time.
					m_fNextCharacterTimer					= _CharacterFillInterval;

					m_CoAudioSource.time					= 0f;
					m_CoAudioSource.Play();

					if (_ExtraAudioSource != null)
					{
						_ExtraAudioSource.time				= 0f;
						_ExtraAudioSource.Play();
					}

					// FillText lasts the avatar's showing time, taken from GetTime in
					// SetupCurrentAvatar.
					m_fStateTimer							= m_fShowingTime;
					m_EState								= EAvatarState.FillText;
				}

				break;
			}

			case (EAvatarState.FillText):
			{
				
				m_fStateTimer						-= Time.deltaTime*m_fTimeFactor;

				m_fNextCharacterTimer				-= Time.deltaTime*m_fTimeFactor;
				if (m_fNextCharacterTimer <= 0f)
				{
					m_fNextCharacterTimer				= _CharacterFillInterval;
					
					// Once every character is placed, the remaining time only lets the speech
					// finish.
					if (m_nTextIndex < m_TextChars.Length)
					{
						m_TextMesh.text						+= m_TextChars[m_nTextIndex].ToString();
						m_nTextIndex						+= 1;
					}
				}

				// Blinking and closing the mouth mark the end of the speech.
				if (m_fStateTimer <= 0f)
				{
					BlinkEyes();
					AnimateLips(false);

					// A positive hide delay keeps the avatar up silently before hiding; otherwise
					// it hides at once.
					if (m_CurrentAvatar._HideDelay > 0f)
					{
						m_EState						= EAvatarState.HideDelay;
						m_fStateTimer					= m_CurrentAvatar._HideDelay;
						break;
					}
					else
					{
						_AnimationPivot.Play("Hide_" + m_CurrentAvatar._Person);
						m_EState							= EAvatarState.Hide;
						_InterruptAudio.Play();

						AvatarFinishedShowing();
					}

					// 0.67 seconds for the hide animation. This line is reached only on the direct
					// hide, because the HideDelay branch breaks out first.
					m_fStateTimer						= 0.67f;
				}

				break;
			}

			case (EAvatarState.HideDelay):
			{
				m_fStateTimer						-= Time.deltaTime*m_fTimeFactor;
				if (m_fStateTimer <= 0f)
				{
					m_fStateTimer						= 0.67f;

					_AnimationPivot.Play("Hide_" + m_CurrentAvatar._Person);
					m_EState							= EAvatarState.Hide;
					_InterruptAudio.Play();

					AvatarFinishedShowing();
				}

				break;
			}

			case (EAvatarState.Hide):
			{
				// Resets the slow-mode target, so AlterTime eases back toward normal speed while
				// the hide plays.
				m_fTargetTimeScale					= 1f;
				m_fStateTimer						-= Time.deltaTime*m_fTimeFactor;
				if (m_fStateTimer <= 0f)
				{
					foreach (GameObject objectToActivate in m_CurrentAvatar._ActivateOnHide)
					{
						objectToActivate.SetActive(true);
					}					
					
					// Snaps any slow motion that remains back to normal speed.
					if (m_CurrentAvatar._SlowMode)
					{
						Time.timeScale						= 1f;
					}

					// Starts the queued avatar, if there is one; SetupCurrentAvatar then clears
					// the queue again.
					if (m_nNextAvatarIndex >= 0 &&
						m_nNextAvatarIndex < _Avatars.Length)
					{
						m_CurrentAvatar						= _Avatars[m_nNextAvatarIndex];
						SetupCurrentAvatar();
					}
					else
					{
						Enabled								= false;
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// Turns lip particle emission on or off for the shown face. Any person other than GIRL uses
	/// the boss particles.
	/// </summary>
	private void AnimateLips(bool enable)
	{
		if (m_CurrentAvatar._Person == RadioAvatarData.ERadioPerson.GIRL)
		{
			if (_GirlLips)
			{
				var girlLipEmission			= _GirlLips.emission;
				girlLipEmission.enabled		= enable;
			}
		}
		else
		{
			if (_BossLips)
			{
				var bossLipEmission			= _BossLips.emission;
				bossLipEmission.enabled		= enable;
			}
		}
	}

	/// <summary>
	/// Fires a single blink on the shown face, choosing particles the same way as AnimateLips.
	/// </summary>
	private void BlinkEyes()
	{
		if (m_CurrentAvatar._Person == RadioAvatarData.ERadioPerson.GIRL)
		{
			if (_GirlBlink)
			{
				_GirlBlink.Play();
			}
		}
		else
		{
			if (_BossBlink)
			{
				_BossBlink.Play();
			}
		}
	}

	/// <summary>
	/// Each frame, eases timeScale 7 percent of the remaining gap toward the target; going from 1
	/// toward 0.1, the first step gives 0.937. Any mouse button press sets the target back to 1.
	/// </summary>
	private void AlterTime()
	{
		Time.timeScale							= Mathf.Lerp(Time.timeScale, m_fTargetTimeScale, 0.07f);

		if (Input.GetMouseButtonDown(0) ||
			Input.GetMouseButtonDown(1) ||
			Input.GetMouseButtonDown(2))
		{
			m_fTargetTimeScale					= 1f;
		}
	}

	/// <summary>
	/// For slow-mode avatars, skip input does the same: one easing step and a target of 1.
	/// </summary>
	private void EvGamePadButtonDown(bool bActive)
	{
		if (m_CurrentAvatar != null &&
			m_CurrentAvatar._SlowMode)
		{
			Time.timeScale							= Mathf.Lerp(Time.timeScale, m_fTargetTimeScale, 0.07f);
			m_fTargetTimeScale						= 1f;
		}
	}

	/// <summary>
	/// Loads everything for m_CurrentAvatar and starts the state machine, so callers must set
	/// m_CurrentAvatar first.
	/// </summary>
	private void SetupCurrentAvatar()
	{
		// Marks a show-once avatar as seen for the current difficulty right away, unless
		// _UnlessBossWins is set, which leaves it to SaveAvatarID.
		if (m_CurrentAvatar._ShowOnce && !m_CurrentAvatar._UnlessBossWins)
		{
			PlayerPrefsWrapper.SetInt(m_CurrentAvatar._SaveID + GameSettings.SelectedDifficulty.ToString(), 1);
		}
		m_CurrentAvatar._AlreadyShown			= true;

		m_nTextIndex							= 0;


		string strText;

		if (m_CurrentAvatar.GetTextID() != string.Empty)
		{
			strText								= TSingleton<LocalizationManager>.singleton.GetText(m_CurrentAvatar.GetTextID());
		}
		else
		{
			strText								= "<MISSING LOCALIZATION ID>";
		}
		m_TextChars								= strText.ToCharArray();

		// Fills the text in two thirds of the showing time. For example, 3 seconds and 20
		// characters give 3 / 20 / 1.5 = 0.1 seconds per character, so typing ends after about 2
		// seconds.
		_CharacterFillInterval					= m_CurrentAvatar.GetTime()/m_TextChars.Length/1.5f;

		if (m_CurrentAvatar._SlowMode)
		{
			// Slow mode eases time down to a tenth through AlterTime.
			m_fTargetTimeScale					= .1f;
		}

		switch (m_CurrentAvatar._Person)
		{
			case RadioAvatarData.ERadioPerson.GIRL:
			{
				transform.position				= _ReferenceCamera.ScreenToWorldPoint(new Vector3(Screen.width*_PositionLeft.x, Screen.height*_PositionLeft.y, _PositionLeft.z));
				break;
			}
			case RadioAvatarData.ERadioPerson.BOSS:
			{
				transform.position				= _ReferenceCamera.ScreenToWorldPoint(new Vector3(Screen.width*_PositionRight.x, Screen.height*_PositionRight.y, _PositionRight.z));
				break;
			}
		}

		_FaceRenderer.material.SetTexture("_MainTex", m_CurrentAvatar.GetTexture());

		m_fShowingTime						= m_CurrentAvatar.GetTime();

		m_CoAudioSource.clip				= m_CurrentAvatar.GetAudioClip();

		if (_ExtraAudioSource != null)
		{
			_ExtraAudioSource.clip			= m_CurrentAvatar.GetAudioClip();
		}

		// The text meshes are indexed by the person's enum value.
		m_TextMesh							= _TextMeshes[(int)m_CurrentAvatar._Person];

		if (m_CurrentAvatar._Person == RadioAvatarData.ERadioPerson.BOSS)
		{
			// Sets the full text briefly so its rendered width can be measured. The mesh is then
			// moved left of _BossTextPivot by 0.8 of that width and cleared for typing.
			m_TextMesh.text					= strText;

			m_TextMesh.transform.localPosition	= _BossTextPivot-Vector3.right*m_TextMesh.GetComponent<Renderer>().bounds.size.x*0.8f;
		}

		m_TextMesh.text						= string.Empty;

		foreach (GameObject objectToActivate in m_CurrentAvatar._ActivateOnShow)
		{
			objectToActivate.SetActive(true);
		}

		// With no delay, the show animation starts now, matching the ShowDelay branch in Update.
		if (m_CurrentAvatar._ShowDelay <= 0f)
		{
			m_fStateTimer					= 0.5f;

			_AnimationPivot.Play("Show_" + m_CurrentAvatar._Person);
			AnimateLips(true);

			m_EState						= EAvatarState.Show;		
			_TextMeshes[0].text				= string.Empty;
			_TextMeshes[1].text				= string.Empty;
		}
		else
		{
			m_EState							= EAvatarState.ShowDelay;
		}

		if (m_CurrentAvatar._BlockStartButton)
		{
			// Hides one component of the equip dialog while the avatar shows;
			// AvatarFinishedShowing turns it back on.
			TSingleton<DialogManager>.singleton.GetDialog("DialogConsoleEquipShip")._Components[1].gameObject.SetActive(false);
		}
		if (_GirlBlink)
		{
			_GirlBlink.Stop();
		}

		// Clears the queue, including the index that led here from the Hide state.
		m_nNextAvatarIndex						= -1;

		_AnimationPivot.speed					= 1f;

		Enabled									= true;
	}

	// ===================================================================================
	// public
	// ===================================================================================
	public void ShowAvatar(int avatarIndex, GameObject[] overrideOnShow, GameObject[] overrideOnHide)
	{

		// Ignores bad indices and avatars whose CanBeShown returns false.
		if (avatarIndex < 0 ||
			avatarIndex >= _Avatars.Length ||
			!_Avatars[avatarIndex].CanBeShown())
		{
			return;
		}

		if (m_CoAudioSource == null)
		{
			m_CoAudioSource						= GetComponent<AudioSource>();
		}

		// Non-empty overrides replace the avatar data's arrays and stay in place for later
		// showings.
		if (overrideOnShow != null && overrideOnShow.Length > 0)
		{
			_Avatars[avatarIndex]._ActivateOnShow	= overrideOnShow;
		}

		if (overrideOnHide != null && overrideOnHide.Length > 0)
		{
			_Avatars[avatarIndex]._ActivateOnHide	= overrideOnHide;
		}

		// While busy, a different avatar is queued and replaces any earlier queued index; asking
		// for the current avatar does not restart it.
		if (Enabled)
		{
			if (_Avatars[avatarIndex] == m_CurrentAvatar)
			{
				return;
			}

			m_nNextAvatarIndex					= avatarIndex;
		}
		else
		{
			m_CurrentAvatar						= _Avatars[avatarIndex];
			SetupCurrentAvatar();
		}
	}

	/// <summary>
	/// Rounds the float argument to the nearest index, so 2.4 shows avatar 2 and 2.6 shows avatar
	/// 3.
	/// </summary>
	public void ShowAvatarBySequencer(float floatingIndex)
	{
		ShowAvatar(Mathf.RoundToInt(floatingIndex), null, null);
	}

	public void SaveAvatarID(int avIndex)
	{
		if (avIndex >= _Avatars.Length)
			return;

		// Records the avatar as seen for the current difficulty only if it has already been shown.
		if (_Avatars[avIndex]._AlreadyShown)
		{
			PlayerPrefsWrapper.SetInt(_Avatars[avIndex]._SaveID + GameSettings.SelectedDifficulty.ToString(), 1);
		}
	}

	/// <summary>
	/// Starts the hide at once but leaves the component enabled. The Hide state then runs its 0.67
	/// seconds and switches Update off, because the queue is cleared.
	/// </summary>
	public void ForceClose()
	{
		if (Enabled &&
			m_EState != EAvatarState.Hide)
		{
			m_nNextAvatarIndex		= -1;

			AvatarFinishedShowing();
			m_CoAudioSource.Stop();
			if (_ExtraAudioSource != null)
			{
				_ExtraAudioSource.Stop();
			}
			_InterruptAudio.Play();

			m_fStateTimer       	= 0.67f;
			_AnimationPivot.Play("Hide_" + m_CurrentAvatar._Person);
			m_EState				= EAvatarState.Hide;
		}
	}
	
	private void AvatarFinishedShowing()
	{
		// The event is raised only when the avatar asks for it and there are subscribers.
		if (m_CurrentAvatar.EventOnFinish() &&
			EventAvatarFinished != null)
		{
			EventAvatarFinished();
		}


		if(m_CurrentAvatar._BlockStartButton)
		{
			TSingleton<DialogManager>.singleton.GetDialog("DialogConsoleEquipShip")._Components[1].gameObject.SetActive(true);
		}
	}

	// ===================================================================================
	// getters & setters
	// ===================================================================================
	public bool IsShowing
	{
		// True from setup until the hide starts.
		get {return Enabled && m_EState < EAvatarState.Hide; }
	}

	/// <summary>
	/// Each index must lie within _Avatars.
	/// </summary>
	public void CacheSamples(int[] sampleIndices)
	{
		foreach (int idx in sampleIndices)
		{
			_Avatars[idx].CacheResources();
		}
	}

	public void CacheFonts(int[] sampleIndices)
	{
	}

	/// <summary>
	/// Freezes the animation and stops the audio, remembering the position so EvUnpause can resume
	/// from it.
	/// </summary>
	private void EvPause()
	{
		if (Enabled)
		{
			_AnimationPivot.speed			= 0f;

			if (m_CoAudioSource.isPlaying)
			{
				m_fClipPlaybackTime		= m_CoAudioSource.time;
				m_CoAudioSource.Stop();

				if (_ExtraAudioSource != null)
				{
					_ExtraAudioSource.Stop();
				}
			}
		}
	}

	private void EvUnpause()
	{
		if (Enabled)
		{
			// Restarts the character interval, so typing resumes at its normal pace.
			m_fNextCharacterTimer			= _CharacterFillInterval;

			// Audio resumes only if the saved position is greater than zero; the saved value is
			// then reset to -1.
			if (m_fClipPlaybackTime > 0f)
			{
				m_CoAudioSource.Play();
				m_CoAudioSource.time	= m_fClipPlaybackTime;

				if (_ExtraAudioSource != null)
				{
					_ExtraAudioSource.Play();
					_ExtraAudioSource.time	= m_fClipPlaybackTime;
				}

				m_fClipPlaybackTime		= -1f;
			}
		}
		
		// Animation speed is restored even when idle, which undoes the speed EvQuit sets.
		_AnimationPivot.speed				= 1f;
	}

	/// <summary>
	/// Unlike ForceClose, this turns the component off at once and sets the animator speed to 10 so
	/// the hide animation finishes quickly. The speed is set even when nothing is showing.
	/// </summary>
	private void EvQuit()
	{
		if (Enabled &&
			m_EState != EAvatarState.Hide)
		{
			m_nNextAvatarIndex		= -1;

			AvatarFinishedShowing();
			m_CoAudioSource.Stop();
			if (_ExtraAudioSource != null)
			{
				_ExtraAudioSource.Stop();
			}

			_AnimationPivot.Play("Hide_" + m_CurrentAvatar._Person);
			Enabled		= false;
		}

		_AnimationPivot.speed = 10f;
	}

	private void OnDestroy()
	{
		DialogConsolePauseMenu.EventBtnResumePressed	-= EvUnpause;
		DialogConsoleGamePanel.EventBtnPausePressed		-= EvPause;

		DialogConsolePauseMenu.EventQuitStage			-= EvQuit;
		ButtonGamePanelCollect.EventBtnNextPressed		-= EvQuit;

		GameInput.EventSkipPressed						-= EvGamePadButtonDown;
	}

	/// <summary>
	/// Editor helper: sets each speech entry's showing time to the length of its clip, loaded from
	/// Resources/Speech. Entries with no name or no loadable clip keep their time.
	/// </summary>
	[ContextMenu("Set clip times")]
	public void SetClipTimes()
	{
		foreach (RadioAvatarData avatar in _Avatars)
		{
			for (int i = 0; i < avatar._SpeechData.Length; i++)
			{
				if (string.IsNullOrEmpty(avatar._SpeechData[i]._ClipName) == false)
				{
					var loadedClip			= Resources.Load<AudioClip>("Speech/" + avatar._SpeechData[i]._ClipName);
					if (loadedClip != null)
					{
						avatar._SpeechData[i]._ShowingTime	= loadedClip.length;
					}
				}
			}
		}
	}

	/// <summary>
	/// Editor helper: uses each show-once avatar's GameObject name as its save key.
	/// </summary>
	[ContextMenu("Set save IDs")]
	public void SetSaveIDs()
	{
		foreach (RadioAvatarData avatar in _Avatars)
		{
			if (avatar._ShowOnce)
			{
				avatar._SaveID				= avatar.gameObject.name;
			}
		}
	}

	/// <summary>
	/// Calls to this method are compiled out unless ENABLE_LOGS is defined.
	/// </summary>
	[Conditional("ENABLE_LOGS")]
	private void Log(string strLog)
	{
		UnityEngine.Debug.Log("<" + GetType().Name + ">: " + strLog);
	}
}
