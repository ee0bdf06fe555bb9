/*
 * Drives the collect/next button on the end-of-stage panel after either stage completion or game
 * over. Both events show the button with the earned star count and arm a Fire/Select listener. On
 * completion, if a card or skin was collected, arming waits until that presentation ends, plus a
 * real-time delay. The first Fire or Select press unsubscribes, plays press feedback, raises
 * EventBtnNextPressed (DialogGameOver opens on it) and plays the collect sound. When the button's
 * show animation ends, the x2 coins badge is enabled only if the star doubler is active.
 */
using System;
using System.Collections;
using UnityEngine;

public class ButtonGamePanelCollect : MonoBehaviour
{
    [Header("Fader")]
	public DialogAnimInOutNormalized _Fader;
	public DialogFadeInOut _FaderIconNext;

	[Header("GameOver/Completed")]
	public GameObject SfxCollectStars;
	public GameObject _CoinsMultiplierX2;
	public TextMesh _TextNumStarsCollected;
	public GameObject _FxPressed;
	public GameObject _Circle;

	[Header("Activation")]
	public float _DelayToEnableCollectCard = 1f;
	public float _DelayToEnableCollectSkin = 1.3f;

	/// <summary>
	/// Raised on the first Fire or Select press after the button is armed.
	/// </summary>
	public static event Action EventBtnNextPressed;

	private void Awake()
	{
		Stage.EventStageCompleted += EvStageCompleted;
		Stage.EventGameOver += EvGameOver;
	}

	private void OnDestroy()
	{
		Stage.EventStageCompleted -= EvStageCompleted;
		Stage.EventGameOver -= EvGameOver;
		GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
		CardsManager.EventShowingCollectedCardCompleted -= EvCollectedCardEndShowing;
		SkinsManager.EventShowingCollectedSkinCompleted -= EvCollectedSkinEndShowing;
	}

	private void Start()
	{
		// Starts hidden; only the stage-completed and game-over handlers show it.
		_Fader.SetVisible( false );
	}

	private void EvStageCompleted()
	{
		_Fader._EvEndShowing -= EvEndAnimBtnCollect;
		_Fader._EvEndShowing += EvEndAnimBtnCollect;

		// With the star doubler active, the text shows half the earned stars using integer
		// division: 30 earned shows 15, and 31 also shows 15.
		_TextNumStarsCollected.text = ( TSingleton<CardsManager>.singleton.IsStarDoublerActive ?
				Stage.singleton._Stats_StarsEarned / 2 : Stage.singleton._Stats_StarsEarned ) + "";
		_Fader.Visible = true;

		// Three cases: nothing collected arms input now; a card collected waits for the card
		// presentation; otherwise, a skin only, waits for the skin. If both a card and a skin were
		// collected, only the card path is taken.
		if( !TSingleton<CardsManager>.singleton.IsCardCollected && !TSingleton<SkinsManager>.singleton.IsSkinCollected )
        {
			GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
			GameInput.EventVirtualButtonPressed += GameInput_EventVirtualButtonPressed;
			_FaderIconNext.Visible = true;
		}
		else if( TSingleton<CardsManager>.singleton.IsCardCollected )
		{
			CardsManager.EventShowingCollectedCardCompleted -= EvCollectedCardEndShowing;
			CardsManager.EventShowingCollectedCardCompleted += EvCollectedCardEndShowing;
		}
		else
		{
			SkinsManager.EventShowingCollectedSkinCompleted -= EvCollectedSkinEndShowing;
			SkinsManager.EventShowingCollectedSkinCompleted += EvCollectedSkinEndShowing;
		}

		GameInput.SetJoystickMapCategory( 0, -1 );
	}

	private void EvGameOver()
	{
		// Game over arms input immediately, with no wait for card or skin presentations.
		_Fader._EvEndShowing -= EvEndAnimBtnCollect;
		_Fader._EvEndShowing += EvEndAnimBtnCollect;

		_TextNumStarsCollected.text = ( TSingleton<CardsManager>.singleton.IsStarDoublerActive ?
				Stage.singleton._Stats_StarsEarned / 2 : Stage.singleton._Stats_StarsEarned ) + "";
		_Fader.Visible = true;

		_FaderIconNext.Visible = true;
		GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
		GameInput.EventVirtualButtonPressed += GameInput_EventVirtualButtonPressed;
		GameInput.SetJoystickMapCategory( 0, -1 );
	}

	private void GameInput_EventVirtualButtonPressed( GameInput.EVirtualButton eButton, int nPlayerID )
	{
		// Any other button is ignored and the listener stays armed.
		if( eButton == GameInput.EVirtualButton.Fire || eButton == GameInput.EVirtualButton.Select )
		{
			// Unsubscribing before raising the event means a second quick press cannot raise
			// EventBtnNextPressed again.
			GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
			EvBtnCollectPressed();
		}
	}

	private void EvEndAnimBtnCollect()
	{
		// One-shot, so later show animations of the same fader do not re-run it.
		_Fader._EvEndShowing -= EvEndAnimBtnCollect;
		_CoinsMultiplierX2.SetActive( TSingleton<CardsManager>.singleton.IsStarDoublerActive );
	}

	private void EvOutroStarted( OutroSequence coOutro )
	{
		_Fader.Visible = false;
	}

	private void EvBtnCollectPressed()
	{
		_FxPressed.SetActive( true );
		_Circle.SetActive( false );

		// An event with no subscribers is null, so invoking it unchecked would throw.
		if( EventBtnNextPressed != null )
			EventBtnNextPressed();

		GameInput.SetJoystickMapCategory( 0, -1 );
		TSingleton<SfxManager>.singleton.Play( SfxCollectStars );
	}

	private void UpdateTxtCollectedStars()
	{
		if( TSingleton<CardsManager>.singleton.IsStarDoublerActive )
			_TextNumStarsCollected.text = Stage.singleton._Stats_StarsEarned + "";
	}

	private void UpdateTxtCollectedStarsHalf()
	{
		if( TSingleton<CardsManager>.singleton.IsStarDoublerActive )
			_TextNumStarsCollected.text = ( Stage.singleton._Stats_StarsEarned / 2 ) + "";
	}

	private void EvCollectedCardEndShowing()
	{
		StartCoroutine( DelayActivateButton( _DelayToEnableCollectCard ) );
	}

	private void EvCollectedSkinEndShowing()
	{
		StartCoroutine( DelayActivateButton( _DelayToEnableCollectSkin ) );
	}

	private IEnumerator DelayActivateButton( float fTime )
	{
		// Real-time wait, so the delay still elapses if Time.timeScale is 0.
		yield return new WaitForSecondsRealtime( fTime );

		// Remove-then-add prevents a double subscription, which would run the collect action twice
		// per press.
		GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
		GameInput.EventVirtualButtonPressed += GameInput_EventVirtualButtonPressed;
		_FaderIconNext.Visible = true;
	}
}
