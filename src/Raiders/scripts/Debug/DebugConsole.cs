/*
 * Declares debug data: a background name paired with its platform prefab, plus FPS and timer
 * toggles.
 */
using UnityEngine;

[System.Serializable]
public class dbgWorldBackground
{
    public string backgroundName;
    public GameObject platformPrefab;
}

public class DebugConsole : MonoBehaviour
{
    public bool _ShowFPS;
    public bool _ShowTimer;
}
