// Stand-in for the Water script of Unity's Standard Assets (Unity's engine can't be had here): no rendering,
// only the wave settings the game writes.
using UnityEngine;

public class Water : MonoBehaviour
{
	public Vector4 m_WaveSpeed;
	public Vector4 m_WaveScale;
}
