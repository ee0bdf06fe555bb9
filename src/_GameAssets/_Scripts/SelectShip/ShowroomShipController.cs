/*
 * Sets up one ship model in the showroom from its Skin. Collected ships show the full ship and
 * shadow; uncollected ones show the silhouette and per-part renderers. It reacts to ship button
 * focus by setting the animator's "Selected" flag. When the focused skin is its own, it raises
 * EventGotFocus, which DialogConsoleSelectShip uses to scroll to FocusTransform. It re-initialises
 * on every dialog show, so collection and selection changes since the last visit are picked up. It
 * also hides or restores its particle scaler around the overview button.
 */
using UnityEngine;

public class ShowroomShipController : MonoBehaviour 
{
	public Transform FocusTransform;

	public GameObject Silhouette;
	public GameObject Shadow;
	public Renderer[] partRenderers;
	public GameObject FullShip;
	public GameObject ShipParts;
	public Skin theSkin;
	public Material lockedMaterial;
	public ParticleSystem justUnlockedEffect;

    public GameObject _SelectedIndicator;
    public Animator _ShipAnimator;

    public DialogScaleInOut _ParticleScaleInOut;

    static public event System.Action<ShowroomShipController> EventGotFocus;

	public void Awake()
	{
        InitShip();

        DialogConsoleSelectShip.EventShowed += EvDialogSelectShipShowed;
        ButtonConsoleSelectShip.EventButtonSelected += EvButtonSelectShipSelected;
        ButtonConsoleSelectShip.EventSkinSelected += EvShipSelected;
        // Only ships with a FocusTransform react to the overview button. OnDestroy removes these
        // handlers unconditionally, which is a no-op when they were never added.
        if (FocusTransform != null)
        {
            ButtonConsoleSelectShipOverview.EventButtonSelected += EvButtonOverviewSelected;
            ButtonConsoleSelectShipOverview.EventButtonUnselected += EvButtonOverviewUnselected;
        }
	}

    public void OnDestroy()
    {
        DialogConsoleSelectShip.EventShowed -= EvDialogSelectShipShowed;
        ButtonConsoleSelectShip.EventButtonSelected -= EvButtonSelectShipSelected;
        ButtonConsoleSelectShip.EventSkinSelected -= EvShipSelected;
        ButtonConsoleSelectShipOverview.EventButtonSelected -= EvButtonOverviewSelected;
        ButtonConsoleSelectShipOverview.EventButtonUnselected -= EvButtonOverviewUnselected;
    }

    void EvDialogSelectShipShowed(DialogConsoleSelectShip pDialog)
    {
        InitShip();
    }

    void EvButtonSelectShipSelected(ButtonConsoleSelectShip pButton)
    {
        // Unity's bool conversion covers a missing or destroyed animator. SetBool is only called
        // on an initialised, active animator.
        if (_ShipAnimator && _ShipAnimator.isInitialized && _ShipAnimator.isActiveAndEnabled)
        {
            // Every showroom ship receives this event, and only the matching collected ship gets
            // true, so at most one plays its selected state.
            _ShipAnimator.SetBool("Selected", pButton.IsCollected == true && pButton._SkinID == theSkin._SkinID);
        }

        // Raised for the matching skin even when it is uncollected; the dialog then scrolls only
        // if FocusTransform is set.
        if (pButton._SkinID == theSkin._SkinID)
        {
            if (EventGotFocus != null)
            {
                EventGotFocus(this);
            }
        }
    }

    void InitShip()
    {
        bool isCollected = theSkin.IsCollected;
        Silhouette.SetActive(!isCollected);
        Shadow.SetActive(isCollected);
        FullShip.SetActive(isCollected);
        ShipParts.SetActive(!isCollected);
        if (!isCollected)
        {
            // partRenderers[i] is paired with CollectedParts[i], so CollectedParts needs at least
            // as many entries as partRenderers. Collected parts take the skin's lockedMaterial;
            // missing parts take this controller's lockedMaterial.
            for (int iPartRenderer = 0; iPartRenderer < partRenderers.Length; iPartRenderer++)
            {
                if (theSkin.CollectedParts[iPartRenderer])
                {
                    partRenderers[iPartRenderer].material = theSkin.lockedMaterial;
                }
                else
                {
                    partRenderers[iPartRenderer].material = lockedMaterial;
                }
            }
        }

        if (justUnlockedEffect != null)
        {
            // The effect shows only on the ship whose _SkinNumber equals the stored
            // "NewSkinUnlocked" value. DialogConsoleSelectShip writes 0 there on leaving via ESC.
            if (PlayerPrefsWrapper.GetInt("NewSkinUnlocked", 0) == theSkin._SkinNumber)
            {
                justUnlockedEffect.gameObject.SetActive(true);
            }
            else
            {
                justUnlockedEffect.gameObject.SetActive(false);
            }
        }

        if (_SelectedIndicator != null)
        {
            _SelectedIndicator.SetActive(theSkin._SkinID == TSingleton<SkinsManager>.singleton.SelectedSkinMainPlayer._SkinID);
        }
    }

    void EvShipSelected(ButtonConsoleSelectShip pButton)
    {
        if (_SelectedIndicator != null)
        {
            // Reads SkinsManager instead of the pressed button, because ButtonConsoleSelectShip
            // calls SelectSkin before raising this event. Every ship therefore updates against the
            // new choice.
            _SelectedIndicator.SetActive(TSingleton<SkinsManager>.singleton.SelectedSkinMainPlayer._SkinID == theSkin._SkinID);
        }
        
        if (_ShipAnimator && _ShipAnimator.isInitialized && _ShipAnimator.isActiveAndEnabled)
        {
            _ShipAnimator.SetBool("Selected", theSkin.IsCollected == true && TSingleton<SkinsManager>.singleton.SelectedSkinMainPlayer._SkinID == theSkin._SkinID);
        }
    }

    void EvButtonOverviewSelected(ButtonConsoleSelectShipOverview pButton)
    {
        if (_ParticleScaleInOut != null)
        {
            _ParticleScaleInOut.Visible = false;
        }
    }

    void EvButtonOverviewUnselected(ButtonConsoleSelectShipOverview pButton)
    {
        if (_ParticleScaleInOut != null)
        {
            _ParticleScaleInOut.Visible = true;
        }
    }
}
