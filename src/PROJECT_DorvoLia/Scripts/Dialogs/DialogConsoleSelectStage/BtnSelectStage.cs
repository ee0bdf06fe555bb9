/*
 * A stage-selection button for the console select-stage dialog, built on MovingMenuButton. It
 * stores a 1-based stage number and a selected flag. SetSelected recolours the border and name
 * text and copies the flag onto the focus object. Awake subscribes to the dialog's static intro
 * events and OnDestroy removes them: intro start hides the focus, showing the buttons reveals it
 * for the selected button, and the end of the intro marks it selected. Subclasses override Init
 * and the virtual status properties, which here report false or zero.
 */
using UnityEngine;

//------------------------------------------------------------------------------------------------
// BtnSelectStage.
//------------------------------------------------------------------------------------------------
public class BtnSelectStage : MovingMenuButton
{
	//----------------------------------------------------------------
	// Variables.
	//----------------------------------------------------------------
	[Header("Dialog Select Stage")]
	public DialogConsoleSelectStage _DialogSelectStage;
	
	[Header("Text")]
	public TextMesh _Name;

	[Header("Anim")]
	public DialogMoveFromTo _HiScoreAnim;

	[Header("Audio")]
	public AudioClip _SfxGamePadBtnDownActive;
	public AudioClip _SfxGamePadBtnDownNotActive;

	[Header("Colors Selected")]
	public SOColor _ColorSelected;
	public SOColor _ColorNotSelected;
	public SOColor _ColorNameSelected;
	public SOColor _ColorNameNotSelected;
	
	/// <summary>
	/// Backing flag for IsSelected; it is written only through SetSelected, so the colours and the
	/// focus change with it.
	/// </summary>
	protected bool m_bIsSelected = false;
	
	/// <summary>
	/// 1-based stage number assigned by Init; it is 1 until then.
	/// </summary>
	protected int m_nStageNr = 1;
	
	//----------------------------------------------------------------
	// Properties.
	//----------------------------------------------------------------
	public override bool IsSelected { 
		get { return m_bIsSelected; } 
		// Assigning goes through the virtual SetSelected, so a subclass's recolouring and events
		// run here too.
		set { SetSelected(value); }
	}
	
	
	// Virtual Properties
	//----------------------------
	public virtual bool IsPlayable { 
		// A base button is never playable; subclasses compute this from their stage data.
		get { return false; }
	}
	
	public virtual Vector3 StageIconLocalPosition { 
		get { return Vector3.zero; }
	}
	
	public virtual bool IsStageCompleted { 
		get { return false; }
	}

	public virtual bool IsStageJustUnlocked { 
		get { return false; }
	}
	
	public int StageNr
	{
		get { return m_nStageNr; }
	}
	
	public int StageIndex
	{
		// Zero-based form of StageNr, so stage 3 gives index 2.
		get { return m_nStageNr - 1; }
	}
	
	
	//----------------------------------------------------------------
	// EVENTS.
	//----------------------------------------------------------------
	protected override void Awake()
	{
		base.Awake();
		
		// These events are static, so without the matching removals in OnDestroy they would keep a
		// destroyed button referenced and keep calling it.
		DialogConsoleSelectStage.EventIntroStartInitializing += EvDialogConsoleSelectStageIntroStartInitializing;
		
		DialogConsoleSelectStage.EventIntroShowButtons += EvDialogConsoleSelectStageIntroShowButtons;
		DialogConsoleSelectStage.EventIntroEndShowingButtons += EvDialogConsoleSelectStageIntroEndShowingButtons;
	}
	
	
	protected virtual void OnDestroy()
	{
		DialogConsoleSelectStage.EventIntroStartInitializing -= EvDialogConsoleSelectStageIntroStartInitializing;
		
		DialogConsoleSelectStage.EventIntroShowButtons -= EvDialogConsoleSelectStageIntroShowButtons;
		DialogConsoleSelectStage.EventIntroEndShowingButtons -= EvDialogConsoleSelectStageIntroEndShowingButtons;
	}
	
	
	protected virtual void EvDialogConsoleSelectStageIntroStartInitializing(DialogConsoleSelectStage pDialog)
	{
		// At intro start every button hides its focus before the buttons are shown.
		if (_Focus != null)
		{
			_Focus.SetVisible(false);
		}
	}
	
	
	protected virtual void EvDialogConsoleSelectStageIntroShowButtons(DialogConsoleSelectStage pDialog)
	{
		// While the buttons appear, only the selected button makes its focus visible.
		if (_Focus != null && IsSelected)
		{
			_Focus.Visible = true;
		}
	}
	
	
	protected virtual void EvDialogConsoleSelectStageIntroEndShowingButtons(DialogConsoleSelectStage pDialog)
	{
		if (IsSelected && _Focus != null)
		{
			_Focus.IsSelected = true;
		}
	}
	
	
	//----------------------------------------------------------------
	// FUNCTIONS
	//----------------------------------------------------------------
	public virtual void Init(int nStageNr, DialogConsoleSelectStage coDialog)
	{
		m_nStageNr = nStageNr;
		
		// The label is a localized prefix plus the number padded to two digits, so stage 7 reads
		// as the prefix followed by "07".
		_Name.text = TSingleton<LocalizationManager>.singleton.GetText("ID_M_026") + " " + nStageNr.ToString("D2");
		
		// Every button leaves Init unselected.
		SetSelected(false);
	}
	
	public virtual void InitStatus(DialogConsoleSelectStage coDialog)
	{
		
	}
	
	
	public virtual void Refresh()
	{
		
	}
	
	
	protected virtual void SetSelected(bool bSelected)
	{
		m_bIsSelected = bSelected;
		
		if (_BorderGUI != null)
		{
			// The border's material takes the selected or not-selected SOColor through
			// SetColorKeepAlpha.
			_BorderGUI.GetComponent<Renderer>().material.SetColorKeepAlpha(m_bIsSelected ? _ColorSelected : _ColorNotSelected);
		}
		
		_Name.SetColorKeepAlpha(m_bIsSelected ? _ColorNameSelected._Color : _ColorNameNotSelected._Color);
		
		if (_Focus != null)
		{
			_Focus.IsSelected = m_bIsSelected;
		}
	}
	
	
	public override void SetVisible(bool bVisible)
	{
		base.SetVisible(bVisible);
	}
	
	
	public virtual void PlaySfxOnTouchDownActive()
	{
		// Plays on the button's own AudioSource when it has one, otherwise on the DialogManager
		// default source. A missing clip falls back to the manager's default active sound.
		AudioSource _AudioSource = GetComponent<AudioSource>();
		if (GetComponent<AudioSource>() == null)
			_AudioSource = TSingleton<DialogManager>.singleton._DefaultAudioSource;
		_AudioSource.playClip((_SfxGamePadBtnDownActive != null) ? _SfxGamePadBtnDownActive : TSingleton<DialogManager>.singleton._DefaultSfxOnTouchDownActive);
	}

	public virtual void PlaySfxOnTouchDownDisabled()
	{
		AudioSource _AudioSource = GetComponent<AudioSource>();
		if (GetComponent<AudioSource>() == null)
			_AudioSource = TSingleton<DialogManager>.singleton._DefaultAudioSource;
		// When no not-active clip is assigned, this uses the manager's default active sound as
		// well.
		_AudioSource.playClip((_SfxGamePadBtnDownNotActive != null) ? _SfxGamePadBtnDownNotActive : TSingleton<DialogManager>.singleton._DefaultSfxOnTouchDownActive);
	}

	public override void SetWidth(float fPercent)
	{
		base.SetWidth(fPercent);

		// Moves the hi-score animation to the same percentage as the width, so the two stay in
		// step.
		if (_HiScoreAnim != null)
			_HiScoreAnim.SetPosNow(fPercent);
	}
}
