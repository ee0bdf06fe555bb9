/*
 * Skip stops each sequencer and its pending invokes, fades each SfxFade with 0 and its own
 * _TargetPitch over fadeTime, and plays _AnimatorState either now or after _SwitchDelay.
 */
using UnityEngine;

public class CutsceneSkipHelper : MonoBehaviour 
{
	public ZALNORIA_FxSequencer[] _Sequencers;
	public SfxFade[] _AudioFades;
	public Animator _SwitchAnimator;
	public string _AnimatorState;
	public float _SwitchDelay;
	
	public void Skip(float fadeTime)
	{
		foreach(ZALNORIA_FxSequencer seq in _Sequencers)
		{
			seq.CancelInvoke();
			seq.enabled = false;
		}
		
		foreach(SfxFade fade in _AudioFades)
		{
			fade.Fade(0, fade._TargetPitch, fadeTime);
		}
		
		if(_SwitchAnimator != null)
		{
			if(_SwitchDelay > 0)
			{
				// Invoked by name, so renaming SwitchAnimator breaks this.
				Invoke("SwitchAnimator", _SwitchDelay);
			}
			else
			{
				_SwitchAnimator.Play(_AnimatorState);
			}
		}
	}
	
	private void SwitchAnimator()
	{
		_SwitchAnimator.Play(_AnimatorState);
	}
}
