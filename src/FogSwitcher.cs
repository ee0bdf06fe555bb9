/*
 * Each OnGUI pass draws a 128x64 "Fog" toggle in the bottom-right corner and writes
 * RenderSettings.fog only when the toggle changes it.
 */
using UnityEngine;

public class FogSwitcher : MonoBehaviour {

   

    void OnGUI()
    {
        bool fog = RenderSettings.fog;
        fog = GUI.Toggle(new Rect(Screen.width - 128, Screen.height - 64, 128, 64), fog, "Fog");
        if (fog != RenderSettings.fog)
        {
            RenderSettings.fog = fog;
        }
    }
}
