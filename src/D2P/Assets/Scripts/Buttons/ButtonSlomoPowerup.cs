/*
 * Base for the slow-motion power-up buttons. Each time slow motion is enabled, it shows its
 * GameObject when the stored count is above zero and hides it otherwise. Subclasses supply the
 * count, the upgrade level and the cap.
 */
using UnityEngine;

public class ButtonSlomoPowerup : MonoBehaviour {
    public GameObject _StateActive;

    public virtual int CurrentNumPowerUps { get { return 0; } set { } }
    public virtual int UpgradeLevel { get { return 0;} }
    public virtual int MaxNumPowerUps { get { return 1; } }
    /// <summary>
    /// A level of 0 still counts as equipped; only a negative level reports false.
    /// </summary>
    public bool IsEquiped { get { return UpgradeLevel >= 0; } }
    public bool IsMaxNumPowerups { get { return CurrentNumPowerUps >= MaxNumPowerUps; } }

    protected virtual void Awake()
    {
        DialogConsoleGamePanel.EventSloMotionEnabled += EvSlomoEnabled;
    }

    protected virtual void OnDestroy()
    {
        DialogConsoleGamePanel.EventSloMotionEnabled -= EvSlomoEnabled;
    }

    private void EvSlomoEnabled()
    {
       Init();
    }

    protected void Init()
    {
        if (CurrentNumPowerUps > 0)
            gameObject.SetActive(true);
        else
            gameObject.SetActive(false);
    }
}
