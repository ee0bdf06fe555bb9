// Stand-in for the MotionBlur image effect of Unity's Standard Assets (Unity's engine can't be had here): no
// rendering, only the setting the game writes.
using UnityEngine;

public class MotionBlur : MonoBehaviour
{
	public float blurAmount = 0.8f;
}
