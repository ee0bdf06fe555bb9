/*
 * Shows a text hint through a fader while a level loads. Tutorial hints are shown once each in
 * order, tracked by a saved index, and after that a random hint is drawn from both arrays. A saved
 * counter records how many times hints were shown, and EventEndHiding fires when the fade-out
 * ends.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LevelLoadingHintsManager : MonoBehaviour {

	public event Action EventEndHiding;

	[Header("Text Hints")]
	public DialogFadeInOut _FaderTextHints;
	public GameObject _HintsRoot;
	public TextMesh _HintTexts;

	public string[] _TutorialoweHintsy;
	public string[] _PozostaleHintsy;

	//-------

	private int m_nNumShowedHints;

	private int NumShowedHints {
		set {
			m_nNumShowedHints = value;
			// Every change is saved immediately.
			PlayerPrefsWrapper.SetInt("NumShowedHints", value);
		} get { return m_nNumShowedHints; }
	}

	private void Awake() {

		DialogConsoleSelectDifficulty.EventBtnStartStagePressed += EvStartStagePressed;
		DialogConsoleSelectStage.EventTournamentStarted += EvTournamentStarted;

		// Restores the counter saved in earlier sessions.
		m_nNumShowedHints = PlayerPrefsWrapper.GetInt("NumShowedHints", 0);
	}

	private void OnDestroy() {
		DialogConsoleSelectDifficulty.EventBtnStartStagePressed -= EvStartStagePressed;
		DialogConsoleSelectStage.EventTournamentStarted -= EvTournamentStarted;
	}

	//------

	public bool Visible {
		set {
			if (value) {
				// Showing counts the display and picks the text in the same step.
				NumShowedHints++;
				_FaderTextHints.Visible = true;
				PrepareTextHint();
			} else {
				if (_FaderTextHints.Visible) {
					// Removing the handler before adding it keeps repeated hides from subscribing
					// it twice.
					_FaderTextHints._EvEndHiding -= EvTextHintsEndHiding;
					_FaderTextHints._EvEndHiding += EvTextHintsEndHiding;
					_FaderTextHints.Visible = false;
				}
			}
		} get { return _FaderTextHints.Visible; }
	}

	public void SetVisible(bool bVisible) {
		// Toggles the fader directly, without counting, choosing text or raising EventEndHiding.
		_FaderTextHints.SetVisible(bVisible);
	}

	private void PrepareTextHint() {


		int nHintID = PlayerPrefsWrapper.GetInt("HintID", 0);
		// Example with three tutorial hints: indices 0, 1 and 2 are shown in turn, and every later
		// call picks at random.
		if (nHintID < _TutorialoweHintsy.Length) {

			_HintTexts.text = TSingleton<LocalizationManager>.singleton.GetText(_TutorialoweHintsy[nHintID]);
			nHintID++;
			PlayerPrefsWrapper.SetInt("HintID", nHintID);

		} else {

			List<string> strList = new List<string>();
			strList.AddRange(_TutorialoweHintsy);
			strList.AddRange(_PozostaleHintsy);

			// The integer Random.Range excludes its upper bound, so every index in the list can be
			// chosen.
			_HintTexts.text = TSingleton<LocalizationManager>.singleton.GetText(strList[UnityEngine.Random.Range(0, strList.Count)]);
		}
	}

	private void EvStartStagePressed() { }

	private void EvTournamentStarted(DialogConsoleSelectStage pDialog) { }

	//------

	private void EvTextHintsEndHiding() {
		// Unsubscribing makes the handler fire once per hide.
		_FaderTextHints._EvEndHiding -= EvTextHintsEndHiding;
		if (EventEndHiding != null) EventEndHiding();
	}
}
