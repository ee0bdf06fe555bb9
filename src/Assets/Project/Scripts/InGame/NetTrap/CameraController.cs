/*
 * Holds inspector values only: a camera target angle, an animation speed, and a slow-motion angle
 * speed with three multipliers.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
	[Header("Camera Anim")]
	public Vector3 _CameraTargetAngle;
	public float _AnimationSpeed;

	[Header("Slow Motion")]
	public float _SlowMoAngleChangeSpeed = 1.0F;
	public float _SlowMoMultiplier1 = 0.5F;
	public float _SlowMoMultiplier2 = 0.25F;
	public float _SlowMoMultiplier3 = 0.1F;
}
