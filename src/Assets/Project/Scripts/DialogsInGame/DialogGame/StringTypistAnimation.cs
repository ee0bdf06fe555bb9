/*
 * Reveals a TextMesh string one character at a time as a typewriter effect. Play stores the text,
 * clears the mesh, waits _Delay seconds, then enables the component. Update then appends one
 * character every _TimeBtwLetters seconds of unscaled time, with an optional tap sound. Past the
 * last character it disables itself and raises EventAnimationCompleted. _PlayOn chooses whether
 * Play starts from Awake, from Start, or only when called.
 */
using System;
using UnityEngine;
using System.Collections;

public class StringTypistAnimation : MonoBehaviour {
	public enum EPlayOnState {
		DONT_PLAY,
		AWAKE,
		START
	};

	public event Action EventAnimationCompleted;

	public bool _SkipSpace;
	public float _TimeBtwLetters = 0.25f;
	public EPlayOnState _PlayOn;

	public TextMesh _Text;
	public AudioSource _SfxTap;
	public float _Delay;

	void Awake() {
		if (_PlayOn == EPlayOnState.AWAKE) {
			// Kept disabled until Play's delay ends, so Update never runs before the text is
			// stored.
			enabled = false;
			StartCoroutine(Play(_Text.text));
		}
	}

	// Use this for initialization
	void Start() {
		if (_PlayOn != EPlayOnState.AWAKE) {
			enabled = false;
		}
		if (_PlayOn == EPlayOnState.START) {
			StartCoroutine(Play(_Text.text));
		}
	}
	
	// Update is called once per frame
	void Update() {
		m_fTimer += Time.unscaledDeltaTime;

		if (m_fTimer >= _TimeBtwLetters) {
			m_fTimer = 0.0F;

			// Skipped spaces are never appended, so "a b" is shown as "ab" after two ticks.
			if (_SkipSpace && !string.IsNullOrEmpty(m_strInitString)) {
				while (m_nCurrentIndex < m_strInitString.Length && m_strInitString[m_nCurrentIndex] == ' ') {
					m_nCurrentIndex++;
				}
			}

			if (m_nCurrentIndex < m_strInitString.Length) {
				_Text.text += m_strInitString[m_nCurrentIndex];
				if (_SfxTap != null) {
					_SfxTap.PlayOneShot(_SfxTap.clip);
				}
			}

			m_nCurrentIndex++;

			// Completion fires in the same tick that types the last character.
			if (m_nCurrentIndex >= m_strInitString.Length) {
				this.enabled = false;
				if (EventAnimationCompleted != null) {
					EventAnimationCompleted();
				}
			}
		}
	}

	// Private members
	private int m_nCurrentIndex;
	private float m_fTimer;
	private string m_strInitString;

	// Public methods
	public IEnumerator Play(string strText) {
		m_strInitString = strText;
		m_nCurrentIndex = 0;
		m_fTimer = 0.0F;
		_Text.text = string.Empty;
		yield return new WaitForSeconds(_Delay);
		this.enabled = true;
	}
};
