/*
 * While enabled, pauses _AudioSource when the game panel's Pause button is pressed, if the source
 * is playing. It then listens for Resume to play the source again. The resume handler is removed
 * before it is added, so repeated pauses leave only one subscription.
 */
using UnityEngine;

public class SfxPauseOnPauseMenu : MonoBehaviour
{
	public AudioSource _AudioSource;

	private void OnEnable()
	{
		DialogConsoleGamePanel.EventBtnPausePressed += EvBtnPausePressed;
	}

	private void OnDisable()
	{
		// The resume handler is removed here too, because it may still be registered from a pause.
		DialogConsolePauseMenu.EventBtnResumePressed -= EvBtnResumePressed;
		DialogConsoleGamePanel.EventBtnPausePressed -= EvBtnPausePressed;
	}

	private void EvBtnPausePressed()
	{
		if(_AudioSource)
		{
			if(_AudioSource.isPlaying)
			{
				_AudioSource.Pause();
				DialogConsolePauseMenu.EventBtnResumePressed -= EvBtnResumePressed;
				DialogConsolePauseMenu.EventBtnResumePressed += EvBtnResumePressed;
			}
		}
		else
		{
			Debug.LogWarning("AudioSource not found: "+name);
		}
	}

	private void EvBtnResumePressed()
	{
		_AudioSource.Play();
	}
}
