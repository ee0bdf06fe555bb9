/*
 * While enabled, fades _AudioSource out over _TimeFadeOut seconds when the collect panel's Next
 * button is pressed. It does this by running the AudioSource fadeOut coroutine.
 */
using UnityEngine;

public class SfxDisableOnGameOver : MonoBehaviour
{
	public AudioSource _AudioSource;
	public float _TimeFadeOut = 0.5f;

	private void OnEnable()
	{
		ButtonGamePanelCollect.EventBtnNextPressed += EvBtnNextPressed;
	}

	private void OnDisable()
	{
		ButtonGamePanelCollect.EventBtnNextPressed -= EvBtnNextPressed;
	}
	
    private void EvBtnNextPressed()
    {
        StartCoroutine(_AudioSource.fadeOut(_TimeFadeOut));
    }
}
