/*
 * Shows a trophy screen for a defeated boss and lets the player spin the model and share a
 * screenshot. ShowDialog reads a packed boss-and-difficulty value from player prefs, loads that
 * boss's prefab under bossParent and hides it until the public Show, Bounce and AnimateModel steps
 * reveal it. Once BounceShinning runs, a single touch drag turns the model, and on release the
 * auto-rotator takes over with the drag speed. Back, Escape or Select fades everything out, and
 * the model's fade-out end then hides the dialog, raises EventEndFadingToStageSummary and destroys
 * the instance.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using Rewired;

public class DialogConsoleBossTrophy : TDialog
{
    public Camera bossCamera;
    public Camera blinkCamera;
    public BossPrefabs _Boss1Prefabs;
    public BossPrefabs _Boss2Prefabs;
    public BossPrefabs _Boss3Prefabs;
    public BossPrefabs _Boss6Prefabs;
    public BossPrefabs _Boss8Prefabs;
    public BossPrefabs _Boss10Prefabs;
    public BossPrefabs _Boss11Prefabs;
    public BossPrefabs _Boss13Prefabs;
    public Transform bossParent;
    public Transform bossParentRoot;
    private Transform m_COTransform;
    public Vector3 _StartRotation = new Vector3(0f, 30f, 0f);
    /// <summary>
    /// Indexed directly by the boss number decoded in InitDialog; indices 0 and 1 both hold the
    /// first boss's prefabs, and slots with no assigned prefabs are null.
    /// </summary>
    private BossPrefabs[] _BossPrefabs;

    public GameObject[] _ScreenshotRemoval;
    public TextMesh BossNameText;

    private string prefabPath;
    private int bossID;
    private EGameDifficulty currentDifficulty;
    private GameObject bossObject;

    private bool isDebug;

    private int m_nQualityLevel = -1;

    #region uiElements 

    [Header("Fade")]
    public DialogInOut _FadeBackgroud;
    public DialogInOut _FadeCongratulations;
    public DialogInOut _FadeHints;
    public DialogInOut _FadeBossName;
    public DialogInOut _FadeShinning;
    public DialogInOut _FadeButtons;
    public FakeGoldBlinks2 _GoldBlinks;
    DialogInOut m_FadeModel;
    RotateLocalEuler m_coEulerRotator;
    /// <summary>
    /// Yaw change of the model in degrees per second, measured in RotateBoss and carried into the
    /// release spin and the next grab.
    /// </summary>
    float rotationSpeed;
    Vector3 m_vGrabPos, m_vTouchPos;
    Quaternion m_qStartRotation, m_qTargetRotation = Quaternion.identity;
    bool canRotateManually = false;
    /// <summary>
    /// Id of the touch that currently drags the model, or -1 when none does, so only one touch
    /// rotates at a time.
    /// </summary>
    int m_nTouchId = -1;    
    #endregion

    public override void Awake()
    {
        base.Awake();

        _BossPrefabs = new BossPrefabs[14] { _Boss1Prefabs, _Boss1Prefabs, _Boss2Prefabs, _Boss3Prefabs, null, null, 
            _Boss6Prefabs, null, _Boss8Prefabs, null, _Boss10Prefabs, _Boss11Prefabs, null, _Boss13Prefabs };
    }

    protected override void Start()
    {       
        base.Start();             
    }

    private void InitDialog()
    {
        // The low three bits hold the difficulty and the value shifted right by four is the boss
        // index; for example 50 gives 50 & 7 = 2 and 50 >> 4 = 3.
        bossID = PlayerPrefsWrapper.GetInt("ShowTrophy", 0);

        EGameDifficulty eDifficulty = (EGameDifficulty)(bossID & 7);
        bossID = bossID >> 4;
        
        switch (eDifficulty)
        {
            case EGameDifficulty.Normal:
                prefabPath = _BossPrefabs[bossID].BossNormal;
                break;
            case EGameDifficulty.Hard:
                prefabPath = _BossPrefabs[bossID].BossHard;
                break;
            case EGameDifficulty.Insane:
                prefabPath = _BossPrefabs[bossID].BossInsane;
                break;
            case EGameDifficulty.Nightmare:
                prefabPath = _BossPrefabs[bossID].BossNightmare;
                break;
            default:
                prefabPath = _BossPrefabs[bossID].BossNormal;
                break;
        }
        currentDifficulty = eDifficulty;

        // The prefab is loaded by resource path, so the chosen field of BossPrefabs must name an
        // asset under a Resources folder.
        bossObject = Instantiate(Resources.Load(prefabPath, typeof(GameObject))) as GameObject;

        // The parent is detached and reset in world space before the model is attached, so the
        // model's local position of zero is set against a neutral parent. The parent is then put
        // back under bossParentRoot with identity local rotation and unit scale.
        bossParent.transform.parent = null;
        bossParent.transform.rotation = Quaternion.identity;
        bossParent.transform.localScale = Vector3.one;

        bossObject.transform.parent = bossParent;
        bossObject.transform.localPosition = Vector3.zero;

        bossParent.transform.parent = bossParentRoot;
        bossParent.transform.localRotation = Quaternion.identity;
        bossParent.transform.localScale = Vector3.one;     

        // Clears the stored value so the same trophy is not read again on a later ShowDialog.
        PlayerPrefsWrapper.SetInt("ShowTrophy", 0);
        m_coEulerRotator = bossObject.GetComponentInChildren<RotateLocalEuler>(true);
        // Pre-multiplying applies _StartRotation in the rotator's parent space, turning the model
        // 30 degrees about Y by default.
        m_coEulerRotator.transform.localRotation = Quaternion.Euler(_StartRotation) * m_coEulerRotator.transform.localRotation;
        m_FadeModel = bossObject.GetComponent<DialogInOut>();
        // The model starts hidden and only appears when ShowModel fades it in.
        m_FadeModel.SetVisible(false);

        SetDescription();

        // Manual rotation stays off until BounceShinning enables it.
        canRotateManually = false;
    }

    protected override void ButtonPressed( TDialogComponent coDialogComponent, int nTouchID, Camera coCamera )
    {
        switch( coDialogComponent.name )
        {
            case "BtnBack":
                EvBtnBackPressed();
                break;
            case "BtnShare_iOS":
                EvBtnSharePressed();
                break;
        }
    }

    public override void EvVirtualButtonPressed(GameInput.EVirtualButton eButton, int playerId)
    {
        base.EvVirtualButtonPressed(eButton, playerId);
        // Select only acts once the buttons have been shown, so it cannot back out during the
        // reveal.
        if (eButton == GameInput.EVirtualButton.Select && _FadeButtons.Visible)
            EvBtnBackPressed();
    }

    public override void EvEndHiding()
    {
        base.EvEndHiding();

        // Shadows switched on in ShowDialog are switched off again when the dialog finishes
        // hiding.
        if( QualityManager._CurrentQualityLevel >= 0 )
        {
            QualityManager.ShadowsEnabled = false;
        }
    }

    #region UI 
    //Background
    public void ShowBackgroud()
    {
        _FadeBackgroud.Visible = true;
    }

    //Congratulations
    public void ShowCongratulations()
    {
        _FadeCongratulations.Visible = true;
    }

    //Hints
    public void ShowHints()
    {
        _FadeHints.Visible = true;
    }

    //BossName
    public void ShowBossName()
    {
        _FadeBossName.Visible = true;
    }

    //Shining
    public void ShowShinning()
    {
        _FadeShinning.Visible = true;
    }

    public void BounceShinning()
    {
        FakeGoldBlinks2 FG = blinkCamera.GetComponent<FakeGoldBlinks2>();
        if (FG != null)
            FG.EmitBlinks();
        _FadeShinning.GetComponent<ResizeAnim>().Play();
        // Dragging the model is allowed from this reveal step onward.
        canRotateManually = true;
    }

    //Model
    public void ShowModel(float fFadeTime)
    {
        m_FadeModel.FadeTime = fFadeTime;
        m_FadeModel.Visible = true;
    }

    public void BounceModel()
    {
        bossParent.GetComponent<ResizeAnim>().Play();
    }

    //Buttons
    public void ShowButtons()
    {
        _FadeButtons.Visible = true;
    }
    /// <summary>
    /// tParams holds the target Y speed and the lerp duration, plus an optional start Y speed as a
    /// third entry; with only two entries the spin starts from zero.
    /// </summary>
    public void AnimateModel(float[] tParams)
    {
        float fTurns = tParams[0];
        float fDuration = tParams[1];
        Vector3 vStartSpeed = Vector3.zero;
        if (tParams.Length == 3)
            vStartSpeed = new Vector3(0, tParams[2], 0);
        m_coEulerRotator.SetSpeedLerp(vStartSpeed, new Vector3(0, fTurns, 0), fDuration);
        m_coEulerRotator.enabled = true;
    }

    void EvBtnSharePressed()
    {
        GameInput.IsActive = false;

        StartCoroutine(ShareScreenshot());

    }
    IEnumerator ShareScreenshot()
    {
        // A fixed file name means each share replaces the previous capture.
        m_strScreenShotFilename = string.Format("SFReloaded_boss.png");
        string strShareText = TSingleton<LocalizationManager>.singleton.GetText("ID_SF_SHARE_BOSS");
        bool bSaved = true;
        // The listed objects are hidden so they do not appear in the captured image, and they are
        // reactivated after the share or error.
        foreach (GameObject _Removed in _ScreenshotRemoval)
            _Removed.SetActive(false);
        try
        {
            Application.CaptureScreenshot(m_strScreenShotFilename);
        }
        catch (System.Exception ex)
        {
            bSaved = false;
            Debug.LogError(ex);
            IDEtceteraWrapper.ShowAlertWithTitleMessageAndButtons("Error!", "Could not save picture!", new string[] { "OK" });
        }

        float fTimeout = 3f;
        float fDelta = 0.2f;
        string strPath = Application.persistentDataPath + "/" + m_strScreenShotFilename;
        // Polls every 0.2 seconds for roughly three seconds until the screenshot file appears; if
        // it never does, the share is replaced by an error alert.
        while (fTimeout > 0f)
        {
            yield return new WaitForSeconds(fDelta);
            fTimeout -= fDelta;
            if (File.Exists(strPath))
                fTimeout = 0f;
            else if (fTimeout <= 0f)
                bSaved = false;
        }

        if (bSaved)
            IDEtceteraWrapper.ShareImage(strPath, string.Empty, string.Empty, string.Empty, strShareText, "http://SkyForceReloaded.example", EvShareCanceled, EvShareCompleted);
        else
            IDEtceteraWrapper.ShowAlertWithTitleMessageAndButtons("Error!", "Could not save picture!", new string[] { "OK" });
        foreach (GameObject _Removed in _ScreenshotRemoval)
            _Removed.SetActive(true);

        // Input was disabled in EvBtnSharePressed and is restored only when the coroutine ends.
        GameInput.IsActive = true;
    }
    string m_strScreenShotFilename;

    public void EvShareCanceled()
    {

    }

    public void EvShareCompleted(string strType)
    {

    }
    #endregion

    #region Description

    private void SetDescription()
    {
        // The key is built from the decoded boss index, e.g. bossID 3 gives ID_BOSS_NAME3.
        BossNameText.text = TSingleton<LocalizationManager>.singleton.GetText("ID_BOSS_NAME" + bossID);
    }

    private string SetColor(Color vColor, string strValue)
    {
        // Wraps text in a rich-text colour tag, e.g. Color.red gives
        // <color=#FF0000FF>text</color>.
        return "<color=#" + ColorUtility.ToHtmlStringRGBA(vColor) + ">" + strValue + "</color>";
    }


    private void EvFadeEndHiding()
    {
        // Unsubscribes itself so the handler runs once per ShowDialog subscription.
        FadeScreen.EventEndHiding -= EvFadeEndHiding;
        GameInput.IsActive = true;
    }
    #endregion



    public override void EvKeyESCPressed()
    {
        // The fade-out starts before the base class handles the key.
        EvBtnBackPressed();
        base.EvKeyESCPressed();
    }

    #region eventsMethods
    void EvBtnBackPressed()
    {
        // The dialog is hidden only when the model's fade-out ends, in EvFadeOutComplete.
        m_FadeModel._EvEndHiding += EvFadeOutComplete;
        _FadeCongratulations.Visible = false;
        _FadeHints.Visible = false;
        _FadeBossName.Visible = false;
        _FadeShinning.Visible = false;
        _FadeButtons.Visible = false;

        m_FadeModel.FadeTime = 0.35f;
        m_FadeModel.Visible = false;
        _GoldBlinks.Abort = true;

        // A full-screen fade is shown while the model fades out over 0.35 seconds.
        TSingleton<FadeScreen>.singleton.Visible = true;
        TSingleton<DialogManager>.singleton.PlayDefaultSfxOnTouchDown();

    }

    void EvFadeOutComplete()
    {
        // Unsubscribed first so a later fade of the same model does not repeat the teardown.
        m_FadeModel._EvEndHiding -= EvFadeOutComplete;
        HideDialog();
        if (EventEndFadingToStageSummary != null)
            EventEndFadingToStageSummary();
        // The boss instance is destroyed after listeners of the static event have run.
        Destroy(bossObject);
        bossObject = null;
    }

    public void EvFadeScreenEndShowing()
    {
        FadeScreen.EventEndShowing -= EvFadeScreenEndShowing;
        // Also unloads assets no longer referenced, such as the destroyed boss's prefab resources.
        HideDialog();
        Resources.UnloadUnusedAssets();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    public static event System.Action EventEndFadingToStageSummary;

    #region RotateBoss

    public override bool EvMouseButtonDown(int nID, Vector3 vPos, Camera coCamera)
    {
        // A grab starts only after the reveal enabled rotation and while no other touch holds the
        // model.
        if (canRotateManually && m_nTouchId < 0)
        {
            m_nTouchId = nID;
            m_vGrabPos = vPos;
            m_qStartRotation = m_qTargetRotation = m_coEulerRotator.transform.localRotation;
            Vector3 _vRot = m_qStartRotation.eulerAngles;
            // The grab start is pushed ahead by a third of the last measured speed, e.g. 300
            // degrees per second adds 100 degrees, and the speed is then zeroed.
            _vRot.y += rotationSpeed / 3f;
            m_qStartRotation.eulerAngles = _vRot;
            rotationSpeed = 0f;
            // Stopping the auto-rotator leaves RotateBoss in sole control of the model's rotation
            // while dragging.
            m_coEulerRotator.enabled = false;
        }
        return base.EvMouseButtonDown(nID, vPos, coCamera);
    }

    public override void EvMouseButton(int nID, Vector3 vPos, Camera coCamera)
    {
        if (nID == m_nTouchId)
        {
            m_vTouchPos = vPos;
            RotateBoss();
        }
        base.EvMouseButton(nID, vPos, coCamera);
    }

    public override void EvMouseButtonUp(int nID, Vector3 vPos, Camera coCamera)
    {
        if (nID == m_nTouchId)
        {
            m_nTouchId = -1;
            // On release the model spins from the last drag speed toward a Y speed of 20 over one
            // second.
            float[] _params = new float[] { 20, 1, rotationSpeed };
            AnimateModel(_params);
        }
        base.EvMouseButtonUp(nID, vPos, coCamera);
    }

    void RotateBoss()
    {
        Vector3 coEulerRotation = Vector3.zero;
        // A drag across the full screen width turns the model by 170 degrees; dragging 100 pixels
        // right on a 1000-wide screen gives -17 degrees.
        coEulerRotation.y = -(m_vTouchPos - m_vGrabPos).x * 170f / ScreenManager.Width;
        coEulerRotation.x = 0;
        float lastY = m_coEulerRotator.transform.localRotation.eulerAngles.y; 
        m_qTargetRotation = m_qStartRotation * Quaternion.Euler(coEulerRotation.x, 0, 0);
        m_qTargetRotation = Quaternion.Euler(0, coEulerRotation.y, 0) * m_qTargetRotation;
        float deltaTime = Time.deltaTime;
        // Using the frame time as the lerp factor moves the model only part of the way to the
        // target each frame, so it trails the finger smoothly.
        m_coEulerRotator.transform.localRotation = Quaternion.LerpUnclamped(m_coEulerRotator.transform.localRotation, m_qTargetRotation, deltaTime);
        rotationSpeed = m_coEulerRotator.transform.localRotation.eulerAngles.y-lastY;
        if (deltaTime > 0) rotationSpeed /= deltaTime;
        // The speed comes from the change in Euler Y, which jumps when the angle wraps past 0 or
        // 360, and the clamp keeps such jumps within 1000 degrees per second.
        rotationSpeed = Mathf.Clamp(rotationSpeed, -1000f, 1000f);        
    }
    #endregion

    #endregion

    public override void ShowDialog()
    {
        base.ShowDialog();

        // The buttons are hidden at once instead of fading, so they appear only when ShowButtons
        // runs.
        _FadeButtons.SetVisible(false);

        if (QualityManager._CurrentQualityLevel >= 0)
        {
            m_nQualityLevel = QualitySettings.GetQualityLevel();
            QualityManager.ShadowsEnabled = true;
        }

        InitDialog();
       
        // Removing before adding keeps only one subscription when the dialog is shown again.
        FadeScreen.EventEndHiding -= EvFadeEndHiding;
        FadeScreen.EventEndHiding += EvFadeEndHiding;
    }
}
