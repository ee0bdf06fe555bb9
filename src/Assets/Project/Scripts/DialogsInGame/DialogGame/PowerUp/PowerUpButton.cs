/*
 * A TButton that counts as active exactly when its own GameObject is active.
 */
using UnityEngine;

public class PowerUpButton : TButton {
    public GameObject _ForceTouchIcon;

    public override bool IsActive { get { return gameObject.activeSelf; } }
}
