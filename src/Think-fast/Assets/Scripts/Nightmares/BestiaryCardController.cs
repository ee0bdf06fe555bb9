/*
 * Drives one bestiary card. When the dialog is shown, it loads the card's data once, textures the
 * front, resets the flip and shows either the unlocked or the locked root. It listens to
 * ButtonConsoleSelectCard events and ignores any whose _CardID differs from its own. Selecting the
 * card starts a coroutine that reveals _AnimSelected once the card has scrolled near the centre,
 * and a flip press rotates _FlippedCard with a Go tween. A flip requested while a tween is running
 * is remembered in m_bRotatePressed and replayed when that tween completes. Focus changes are
 * rebroadcast as static events so the dialog can scroll to the card.
 */
using System;
using System.Collections;
using UnityEngine;

public class BestiaryCardController : MonoBehaviour
{
    [Header("Roots")]
    public Transform _FocusGameObject;
    public GameObject _Unlocked;
    public GameObject _Locked;

    [Header("Card Settings")]
    public Renderer _Front;

    [Header("Anim Rotation")]
    public Transform _FlippedCard;
    public float _RotationTime = 0.25f;
    public GoEaseType _EasyType;

    [Header("Anim Selected")]
    public DialogAnimInOutNormalized _AnimSelected;
    public float _DistanceToStartAnim = 20f;

    [Header("Fx Just Unlocked")]
    public GameObject	_FxJustCollected;

    /// <summary>
    /// Must equal the _CardID of the ButtonConsoleSelectCard that drives this card, because every
    /// handler drops events for other IDs. It also builds the "BestiaryJU" preference key.
    /// </summary>
    public string 							_CardID;

    /// <summary>
    /// m_bFrontVisible says which face the card shows or is turning to, m_bAnimationActive is true
    /// while a rotation tween runs, and m_bRotatePressed queues at most one flip for when that
    /// tween ends.
    /// </summary>
    bool 									m_bFrontVisible = true;
    bool 									m_bAnimationActive;
    bool 									m_bRotatePressed;
    float 									m_fDir;

    CardsManager.CardData 					m_pData;

    Transform								m_COTransform;
    Transform								m_COParent;

    /// <summary>
    /// Holds the DelayStartAnim coroutine while it waits and is null once the coroutine has
    /// finished or been stopped. The unselected handler uses null to mean the selected animation is
    /// already visible.
    /// </summary>
    IEnumerator								m_EnumeratorAnim;

    public static event System.Action<BestiaryCardController> EventGotFocus;
    public static event System.Action<BestiaryCardController> EventLostFocus;

    public void Awake()
    {
        // These are static events, so OnDestroy removes every subscription made here.
        DialogConsoleBestiary.EventShowed += EvDialogBestiaryShowed;
        DialogConsoleBestiary.EventEndFadingToMainMenu += EvDialogEndFadingToMainMenu;
        ButtonConsoleSelectCard.EventButtonSelected += EvButtonSelectShipSelected;
        ButtonConsoleSelectCard.EventButtonUnselected += EvButtonSelectCardUnselected;
        ButtonConsoleSelectCard.EventCardFlipped += EvCardFlipped;

        m_COTransform = transform;
        // The parent is cached so DelayStartAnim can add both local x positions every frame.
        m_COParent = m_COTransform.parent;
        m_fDir = 1f;
    }

    public void OnDestroy()
    {
        DialogConsoleBestiary.EventShowed -= EvDialogBestiaryShowed;
        DialogConsoleBestiary.EventEndFadingToMainMenu -= EvDialogEndFadingToMainMenu;
        ButtonConsoleSelectCard.EventButtonSelected -= EvButtonSelectShipSelected;
        ButtonConsoleSelectCard.EventButtonUnselected -= EvButtonSelectCardUnselected;
        ButtonConsoleSelectCard.EventCardFlipped -= EvCardFlipped;
    }

    void EvDialogEndFadingToMainMenu(DialogConsoleBestiary pDialog)
    {
        // On leaving to the main menu, a visible just-collected effect is hidden and its
        // preference is set to 0, so it appears only until the first exit after collection.
        if (_FxJustCollected != null && _FxJustCollected.activeSelf)
        {
            _FxJustCollected.SetActive(false);

            PlayerPrefsWrapper.SetInt("BestiaryJU" + _CardID, 0);
        }

        // A reveal still waiting is stopped here, so it cannot show _AnimSelected after the fade.
        if(m_EnumeratorAnim != null)
        {
            StopCoroutine(m_EnumeratorAnim);
            m_EnumeratorAnim = null;
        }

    }

    void EvDialogBestiaryShowed(DialogConsoleBestiary pDialog)
    {
        // Card data is fetched on the first showing only. Later showings reuse it and keep the
        // texture already set.
        if(m_pData == null)
        {
            m_pData = TSingleton<CardsManager>.singleton.GetCollectedCard(_CardID);

            if (_Front != null)
            {
                // Set Card Image
                _Front.material.SetTexture("_MainTex", m_pData._Card.LoadTexture());
                // The scale and offset pick half the texture's width and its upper 83.5% of
                // height. With _TextureOffset 0 the left half shows; with 1 the x offset becomes
                // 0.5 and the right half shows.
                _Front.material.SetTextureScale("_MainTex", new Vector2(0.5f, 0.835f));
                _Front.material.SetTextureOffset("_MainTex", new Vector2(0.5f * m_pData._Card._TextureOffset, 0.165f));
            }
        }

        if (_FlippedCard != null)
        {
        	// Every showing resets the card to face front, matching m_bFrontVisible below.
        	_FlippedCard.localRotation = Quaternion.identity;
        }

        m_bFrontVisible = true;

        if (_FxJustCollected != null)
        {
            // The effect shows only when the stored value is exactly 1; a missing key reads as 0.
            _FxJustCollected.SetActive(PlayerPrefsWrapper.GetInt("BestiaryJU" + _CardID, 0) == 1);
        }

        if (m_pData.IsCollected)
        {
            _Unlocked.SetActive(true);
            _Locked.SetActive(false);
        }
        else
        {
            _Unlocked.SetActive(false);
            _Locked.SetActive(true);
        }
    }

    void EvButtonSelectCardUnselected(ButtonConsoleSelectCard pButton)
    {
        if(pButton._CardID == _CardID)
        {
            m_bRotatePressed = false;

            // If the reveal coroutine is still waiting, the animation was never shown, so stopping
            // the coroutine is enough. Otherwise the visible animation is hidden.
            if(_AnimSelected != null && pButton.IsCollected)
            {
                if(m_EnumeratorAnim == null)
                {
                    _AnimSelected.Visible = false;
                }
                else
                {
                    StopCoroutine(m_EnumeratorAnim);
                    m_EnumeratorAnim = null;
                }
            }

            // A card left showing its back is turned to the front when it loses focus. If a tween
            // is running, that flip is queued for EvRotationCompleted instead.
            if (!m_bFrontVisible)
            {
                m_bRotatePressed = false;

                if (!m_bAnimationActive)
                {
                    StartRotation();
                }
                else
                {
                    m_bRotatePressed = true;
                }
            }
            else if (m_bRotatePressed)
            {
                m_bRotatePressed = false;
            }

            if (EventLostFocus != null)
            {
                EventLostFocus(this);
            }
        }

    }

    void EvButtonSelectShipSelected(ButtonConsoleSelectCard pButton)
    {
        if (pButton._CardID == _CardID)
        {
            if (_AnimSelected != null && pButton.IsCollected)
            {
                // A reveal still waiting is stopped before a new one starts, so only one coroutine
                // is held in m_EnumeratorAnim.
                if (m_EnumeratorAnim != null)
                {
                    StopCoroutine(m_EnumeratorAnim);
                }

                m_EnumeratorAnim = DelayStartAnim();
                StartCoroutine(m_EnumeratorAnim);
            }

            if (EventGotFocus != null)
            {
                EventGotFocus(this);
            }
        }
    }

    IEnumerator DelayStartAnim()
    {
        // Waits frame by frame until the card's x plus its parent's x is within
        // _DistanceToStartAnim of zero. For example, card x 50 and parent x -40 give 10, which
        // ends the wait with the default of 20.
        while(Mathf.Abs(m_COTransform.localPosition.x + m_COParent.localPosition.x) > _DistanceToStartAnim)
        {
            yield return null;
        }

        _AnimSelected.Visible = true;

        // Clearing the field marks the animation as shown, which the unselected handler relies on
        // to hide it.
        m_EnumeratorAnim = null;
    }

    void EvCardFlipped(ButtonConsoleSelectCard pButton)
    {
        // Only collected cards flip. A press during a tween is queued rather than restarting the
        // tween.
        if (pButton._CardID == _CardID && pButton.IsCollected)
        {
            if (!m_bAnimationActive)
            {
                StartRotation();
            }
            else
            {
                m_bRotatePressed = true;
            }
        }
    }

    void StartRotation()
    {
        if(_FlippedCard != null)
        {
            // Neither direction targets or starts from an exact half turn. Front to back stops at
            // -179.5 degrees, and back to front first snaps to -180.1 before tweening to 0.
            if(m_bFrontVisible)
            {
                m_bFrontVisible = !m_bFrontVisible;
                m_bAnimationActive = true;
                Go.to(_FlippedCard, _RotationTime, new GoTweenConfig().localRotation(Quaternion.Euler(0, -179.5f, 0), false).setEaseType(_EasyType).onComplete(EvRotationCompleted));
            }
            else
            {
                m_bFrontVisible = !m_bFrontVisible;
                m_bAnimationActive = true;
                _FlippedCard.localRotation = Quaternion.Euler(0, -180.1f, 0);
                Go.to(_FlippedCard, _RotationTime, new GoTweenConfig().localRotation(Quaternion.Euler(0, 0, 0), false).setEaseType(_EasyType).onComplete(EvRotationCompleted));
            }
        }
    }

	void EvRotationCompleted(AbstractGoTween coTween)
	{
        m_bAnimationActive = false;

        // The finished tween is removed from Go. A queued flip, if any, then starts at once and
        // clears the queue flag.
        Go.removeTween(coTween);

        if(m_bRotatePressed)
        {
            m_bRotatePressed = false;
            StartRotation();
        }
	}

}
