/*
 * Holds serialized settings for a cascade of explosions; it has no behaviour of its own.
 */
using UnityEngine;

public class CascadeExplosion : MonoBehaviour 
{
	public int _Cascades;
	public Vector2 _Radius;
	public Vector2 _Bursts;
	public Vector3 _Translation;
	public float _Delay;
}
