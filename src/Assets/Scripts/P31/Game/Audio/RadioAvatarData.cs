using System;
using UnityEngine;

// One radio message shown by RadioAvatarManager: who speaks (the girl or the stage boss), the line (text ID, voice
// clip under Resources/Speech, showing time) and how it is shown. A show-once message is remembered per difficulty
// under _SaveID + difficulty.
public class RadioAvatarData : MonoBehaviour
{
	public enum ERadioPerson
	{
		GIRL = 0,
		BOSS = 1
	}

	[Serializable]
	public class SpeechData
	{
		public string _TextID;
		public string _ClipName;
		public float _ShowingTime;
	}

	public ERadioPerson _Person;
	public int _StageNumber;

	// one line per difficulty (Normal, Hard, Insane, Nightmare); a missing one falls back to the last line
	public SpeechData[] _SpeechData = new SpeechData[0];

	[Header("Showing")]
	public float _ShowDelay;
	public float _HideDelay;
	public bool _SlowMode;
	public bool _BlockStartButton;
	public bool _FireEventOnFinish = true;
	public GameObject[] _ActivateOnShow = new GameObject[0];
	public GameObject[] _ActivateOnHide = new GameObject[0];

	[Header("Show Once")]
	public bool _ShowOnce;
	// remembered only once the boss is beaten (RadioAvatarManager.SaveAvatarID)
	public bool _UnlessBossWins;
	public string _SaveID;

	[HideInInspector]
	public bool _AlreadyShown;

	private AudioClip m_Clip;
	private Texture2D m_Texture;

	//------------------------------------------------
	private SpeechData Speech
	{
		get
		{
			if (_SpeechData == null || _SpeechData.Length == 0)
				return null;

			return _SpeechData[Mathf.Clamp((int)GameSettings.SelectedDifficulty, 0, _SpeechData.Length - 1)];
		}
	}

	//------------------------------------------------
	public bool CanBeShown()
	{
		if (_ShowOnce)
		{
			if (_AlreadyShown || PlayerPrefsWrapper.GetInt(_SaveID + GameSettings.SelectedDifficulty.ToString(), 0) == 1)
				return false;
		}
		return true;
	}

	// loads the voice and the face before the message is needed
	public void CacheResources()
	{
		m_Clip = null;
		m_Texture = null;

		GetAudioClip();
		GetTexture();
	}

	public string GetTextID()
	{
		SpeechData speech = Speech;
		return (speech != null && speech._TextID != null) ? speech._TextID : string.Empty;
	}

	public AudioClip GetAudioClip()
	{
		SpeechData speech = Speech;
		if (m_Clip == null && speech != null && !string.IsNullOrEmpty(speech._ClipName))
		{
			m_Clip = Resources.Load<AudioClip>("Speech/" + speech._ClipName);
		}
		return m_Clip;
	}

	// showing time of the line: as set, else the length of its voice
	public float GetTime()
	{
		SpeechData speech = Speech;
		if (speech != null && speech._ShowingTime > 0f)
			return speech._ShowingTime;

		AudioClip clip = GetAudioClip();
		return clip != null ? clip.length : 0f;
	}

	// the girl's face, or the face of the stage's boss
	public Texture2D GetTexture()
	{
		if (m_Texture == null)
		{
			m_Texture = Resources.Load<Texture2D>(_Person == ERadioPerson.GIRL ? "Avatars/Girl" : "Avatars/Bad_" + _StageNumber);
		}
		return m_Texture;
	}

	// the message has ended: true when RadioAvatarManager should announce it (EventAvatarFinished)
	public bool EventOnFinish()
	{
		return _FireEventOnFinish;
	}
}
