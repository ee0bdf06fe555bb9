/*
 * Full-screen dialog that opens when the end-panel collect button is pressed.
 * SaveGame.IsIntroPlayed is read once in Awake. When the show animation ends, if the intro was
 * played it raises EventEndShowing and hides its in-out animation. Otherwise it forces a garbage
 * collection and loads the "Options" scene. The dialog is hidden immediately on Start.
 */
using System;
using UnityEngine;

public class DialogGameOver : TDialog
{
	public GameObject _FadeOutBgr;
	public static event Action EventEndShowing;

	/// <summary>
	/// Cached in Awake, so later changes to SaveGame.IsIntroPlayed during this scene do not change
	/// the branch taken in EvEndShowing.
	/// </summary>
	private bool m_bIsIntroPlayed = true;

    public override void Awake()
	{
		base.Awake();

		m_bIsIntroPlayed = SaveGame.IsIntroPlayed;
		ButtonGamePanelCollect.EventBtnNextPressed += EvBtnNextPressed;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		ButtonGamePanelCollect.EventBtnNextPressed -= EvBtnNextPressed;
	}

    protected override void Start()
	{
		base.Start();
		HideDialogNow();
	}

	private void EvGameOver()
	{
		_FadeOutBgr.SetActive( true );
		// The dialog manager is given this GameObject's name to identify which dialog to show.
		TSingleton<DialogManager>.singleton.ShowDialog( name );
	}

	private void EvGameWon()
	{
		_FadeOutBgr.SetActive( true );
		TSingleton<DialogManager>.singleton.ShowDialog( name );
	}

	private void EvBtnNextPressed()
	{
		_FadeOutBgr.SetActive( true );
		TSingleton<DialogManager>.singleton.ShowDialog( name );
	}

	public override void EvEndShowing()
	{
		base.EvEndShowing();

		if( m_bIsIntroPlayed )
		{
			// DialogConsoleGamePanel hides itself in response to this event.
			if( EventEndShowing != null )
				EventEndShowing();

			_DialogInOut.SetVisible( false );
		}
		else
		{
			System.GC.Collect();
			UnityEngine.SceneManagement.SceneManager.LoadScene( "Options" );
		}
	}

	public override void EvEndHiding()
	{
		base.EvEndHiding();
	}

	private void EvOutroBecameVisible( OutroSequence coOutro )
	{
		ButtonGamePanelCollect.EventBtnNextPressed -= EvBtnNextPressed;
	}
}
