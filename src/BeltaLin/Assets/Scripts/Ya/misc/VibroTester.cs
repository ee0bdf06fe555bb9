/*
 * Forces a rumble through the sibling GamepadVibrations whenever joystick button 0 is pressed.
 */
using UnityEngine;

public class VibroTester : MonoBehaviour
{
    void Start ()
    {
	}

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.JoystickButton0))
            GetComponent<GamepadVibrations>().ForceVibrate();
    }
}
