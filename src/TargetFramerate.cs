/*
 * Sets a 60 frame target and warms all shaders during Awake.
 */
using UnityEngine;

public class TargetFramerate : MonoBehaviour {
  void Awake () {
    Application.targetFrameRate = 60;
    Shader.WarmupAllShaders();
  }

  void Update () {

  }
}
