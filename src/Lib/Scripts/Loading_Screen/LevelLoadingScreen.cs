using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System;

/*	============================================================================

	LEVEL LOADING SCREEN

	============================================================================
*/
public class LevelLoadingScreen : TSingleton<LevelLoadingScreen>	
{
	public Camera 				_LoadingCamera;
	public DialogInOut			_FadeScreen;
	public DialogInOut			_TxtLoading;
	public LevelLoadingHintsManager _Hints;
	public DialogAnimScaleInOut	_LoadingIconAnimShow;
	[Header("Press To Continue")]
	public DialogInOut			_PressToContinue;

	private bool				m_bShowTextLoading = false;
	private bool				m_bShowIconLoading = false;
	private bool				m_bShowHints = false;
	private bool				m_bLoadSceneAsync = false;
	private string				m_strLoadingSceneName = string.Empty;
	private AsyncOperation 		m_asyncOperation = null;

	public static event Action 		EventFadeScreenEndShowing;
	public static event Action<string> EventStartLoadingScene;
	public static event Action<string> EventEndLoadingScene;
	public static event Action 			EventEndHiding;

	/// <summary>
	/// True from LoadStage until the fade screen has finished hiding and EvEndHidingFadeScreen
	/// clears the name again.
	/// </summary>
	public	bool				IsLoadingStage	{	get { return !string.IsNullOrEmpty( m_strLoadingSceneName ); }	}
	public	String				LoadingSceneName	{	get { return m_strLoadingSceneName;				}	}

	protected override void Awake() {
		base.Awake();

		if( this == singleton )
		{
			PlayerPrefsWrapper.SetInt("BackFromExtrasDialog",0);
			// Only the surviving instance persists; it has to, since the loading coroutines run on
			// this object through a Single-mode scene load.
			DontDestroyOnLoad( this.gameObject );
		}
	}
	
	protected override void SingletonStart() {
		base.SingletonStart();
		_LoadingIconAnimShow.SetVisible(false);
		_FadeScreen.SetVisible( false );
		_TxtLoading.SetVisible( false );
		_Hints.SetVisible( false );
	}
	
	protected override void OnDestroy() {	
		
		if( this == singleton )
		{		
			_TxtLoading._EvEndShowing -= EvTxtLoadingEndShowing;
			_TxtLoading._EvEndHiding -= EvTxtLoadingEndHiding;
			_FadeScreen._EvEndShowing -= EvEndShowingFadeScreen;
			_FadeScreen._EvEndHiding -= EvEndHidingFadeScreen;
			GameInput.EventVirtualButtonPressedInactive -= GameInput_EventVirtualButtonPressed;	
		}		
		
		base.OnDestroy();
	}

	public void LoadStage( string strStageName, bool bLoadAsync, bool bShowTextLoading=true, bool bShowIconLoading=true, bool bShowHints=false ) {
		// Input stays off for the whole sequence and only comes back in EvEndHidingFadeScreen,
		// which is why the hints prompt listens to the inactive-button event.
		GameInput.IsActive = false;
		m_strLoadingSceneName = strStageName;
		m_bShowTextLoading = bShowTextLoading;
		m_bShowIconLoading = bShowIconLoading;
		m_bShowHints = bShowHints;
		m_bLoadSceneAsync = bLoadAsync;		
		
		_LoadingIconAnimShow.SetVisible(false);
		_FadeScreen.SetVisible( false );
		_TxtLoading.SetVisible( false );
		_LoadingCamera.enabled = true;
		
		// Remove before adding so repeated calls never stack a second handler; every dialog
		// subscription below follows the same pattern.
		_FadeScreen._EvEndShowing -= EvEndShowingFadeScreen;
		_FadeScreen._EvEndShowing += EvEndShowingFadeScreen;
		_FadeScreen.Visible = true;
	}

	private IEnumerator LoadStageAsync( string strStageName ) {
		// A time scale of 0 would stall the scaled WaitForSeconds further down.
		Time.timeScale = 1f;

		if( m_bShowIconLoading )
		{
			_LoadingIconAnimShow.Visible = true;
			
			// wait to finish fading
			yield return new WaitForSecondsRealtime( _LoadingIconAnimShow._FadeInOutTime );
		}
		
		if( EventStartLoadingScene != null ) 
			EventStartLoadingScene( m_strLoadingSceneName );
		
		// The Application loads the Scene in the background as the current Scene runs.
		// This is particularly good for creating loading screens.

		AsyncOperation asyncOperation = SceneManager.LoadSceneAsync( strStageName, LoadSceneMode.Single  );
		// Held back so the old scene stays until FinishAsyncLoad; while activation is held, Unity
		// stops progress at 0.9, which is what the loop below waits for.
		asyncOperation.allowSceneActivation = false;
		m_asyncOperation = asyncOperation;

		// Wait until the asynchronous scene fully loads
		while ( asyncOperation.progress < 0.9f - Mathf.Epsilon ) {
			yield return null;
		}        
		// Scaled time, but the scale was forced to 1 above, so this is a quarter of a second.
		yield return new WaitForSeconds( 0.25f );
		
		EvLoadingSceneCompleted();
	}
	
	private void EvEndShowingFadeScreen() {
		
		if( EventFadeScreenEndShowing != null )
			EventFadeScreenEndShowing();
		
		PlayerPrefsWrapper.SaveRepository( "SaveGame" );

		// Reset here too because the synchronous branches never pass through LoadStageAsync.
		Time.timeScale = 1f;
		_FadeScreen._EvEndShowing -= EvEndShowingFadeScreen;
		
		// Activate text loading and recievew callback when it ends
		if( m_bShowTextLoading ) {
			_TxtLoading._EvEndShowing -= EvTxtLoadingEndShowing;
			_TxtLoading._EvEndHiding -= EvTxtLoadingEndHiding;
			_TxtLoading._EvEndShowing += EvTxtLoadingEndShowing;
			_TxtLoading.Visible = true;
			_Hints.Visible = m_bShowHints;
		}
		// Load async without showing the text loading screen.
		else if( m_bLoadSceneAsync ) {

			StartCoroutine( LoadStageAsync( m_strLoadingSceneName ) );
		}
		// Load stage sync when text loading is no showing neither we're loading async
		else {
			if( EventStartLoadingScene != null ) 
				EventStartLoadingScene( m_strLoadingSceneName );

			SceneManager.LoadScene( m_strLoadingSceneName, LoadSceneMode.Single );
			EvLoadingSceneCompleted();
		}
	}
	
	// Called when fade screen dialog ends hiding to disable camera, mark stage over and show input again
	private void EvEndHidingFadeScreen() {
		_FadeScreen._EvEndHiding -= EvEndHidingFadeScreen;
		_LoadingCamera.enabled = false;
		// Clearing the name is what turns IsLoadingStage false.
		m_strLoadingSceneName = string.Empty;
		GameInput.IsActive = true;		
		
		if( EventEndHiding != null ) 
			EventEndHiding();
	}
	
	// Reveice callback of End showin from text loading screen, to load next screen async 
	private void EvTxtLoadingEndShowing() {
		_TxtLoading._EvEndShowing -= EvTxtLoadingEndShowing;

		// load scene async
		if( m_bLoadSceneAsync ) {
			StartCoroutine( LoadStageAsync( m_strLoadingSceneName ) );
		}
		// load scene sync
		else {
			if( EventStartLoadingScene != null ) 
				EventStartLoadingScene( m_strLoadingSceneName );

			SceneManager.LoadScene( m_strLoadingSceneName, LoadSceneMode.Single );
			EvLoadingSceneCompleted();
		}
	}
	
	// Recieve callback when text loading ends hiding after loading scene ends
	private void EvTxtLoadingEndHiding() {
		_TxtLoading._EvEndHiding -= EvTxtLoadingEndHiding;
		StartCoroutine( FinishAsyncLoad( true ) );
	}
	
	private IEnumerator FinishAsyncLoad( bool bHideFadeScreen ) {
		GC.Collect();
		GC.WaitForPendingFinalizers();
		yield return null;
		yield return null;

		// Null after a synchronous load, which has already activated the scene; then only the fade
		// hide remains.
		if( m_asyncOperation != null ) {
			// Allow the scene to activate
			m_asyncOperation.allowSceneActivation = true;
			
			// Wait to we are done loading the scene
			while ( !m_asyncOperation.isDone )
				yield return null;

			m_asyncOperation = null;
		}
				
		yield return null;
		
		_FadeScreen._EvEndHiding -= EvEndHidingFadeScreen;
		_FadeScreen._EvEndHiding += EvEndHidingFadeScreen;
		// The sequence ends in EvEndHidingFadeScreen once the fade has finished hiding.
		_FadeScreen.Visible = false;
		
		if( bHideFadeScreen ) {
			// Only the text-loading path passes true here.
			FadeScreen.singleton.Visible = false;
		}
	}
	
	private void EvLoadingSceneCompleted() {		
		StartCoroutine( DelayedEventEndLoadingStage() );
	}

	private IEnumerator DelayedEventEndLoadingStage() {

		// On the async path this fires before the held scene may activate; activation waits for
		// FinishAsyncLoad.
		if( EventEndLoadingScene != null ) 
			EventEndLoadingScene( m_strLoadingSceneName );

		// wait some frames for player and the rest of objects to be initialized before
		// we close our loading screen
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;

		_LoadingIconAnimShow.Visible = false;

		// With hints the sequence stops here until Select is pressed; the hints then hide and
		// EvHintsEndHiding finishes the load.
		if( m_bShowHints ) {
			_TxtLoading.Visible = false;

			_PressToContinue.Visible = true;
            ParticleSystem[] particles = _PressToContinue.GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < particles.Length; i++)
                particles[i].Play();

            GameInput.EventVirtualButtonPressedInactive -= GameInput_EventVirtualButtonPressed;	
			GameInput.EventVirtualButtonPressedInactive += GameInput_EventVirtualButtonPressed;		
		}
		// Hide text loading first and when hidden finish hiding fade screen
		else if( _TxtLoading.Visible ) {
			// The text dialog hides first and FinishAsyncLoad runs from its end-hiding callback.
			_TxtLoading._EvEndHiding -= EvTxtLoadingEndHiding;
			_TxtLoading._EvEndHiding += EvTxtLoadingEndHiding;
			_TxtLoading.Visible = false;		
		}
		else {					
			StartCoroutine( FinishAsyncLoad( false ) );
		}
	}

	private void GameInput_EventVirtualButtonPressed(GameInput.EVirtualButton eButton, int nPlayerID) {
        if (eButton == GameInput.EVirtualButton.Select)
        {
            // Unsubscribe at once so a second Select press cannot start the hide again.
            GameInput.EventVirtualButtonPressedInactive -= GameInput_EventVirtualButtonPressed;
            _Hints.EventEndHiding -= EvHintsEndHiding;
            _Hints.EventEndHiding += EvHintsEndHiding;
            _Hints.Visible = false;
            _PressToContinue.Visible = false;
            // Needs an AudioSource on this same object.
            GetComponent<AudioSource>().Play();
            
            ParticleSystem[] particles = _PressToContinue.GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < particles.Length; i++)
                particles[i].Stop();
        }
	}
	
	private void EvHintsEndHiding() {
		StartCoroutine( FinishAsyncLoad( false ) );
	}
}
