/*
 * Pushes wind onto nearby vegetation from this object's position through the WindManager
 * singleton. With _ConstantWind off it applies once in Awake and then disables the component. With
 * it on, a coroutine reapplies roughly every 1/60 second until the flag is cleared, and it is not
 * restarted afterwards.
 */
using UnityEngine;
using System.Collections;

public class WindAnimZone : MonoBehaviour
{
	[Header( "Custom Wind" )]
	public bool _ConstantWind;
	public WindManager.eWindType _Type = WindManager.eWindType.Custom;
	public float _Radius = 3.0f;			// Sphere radius of influence
	public float _Strength = 0.2f;
	public float _Speed = 4.0f;				// wave speed

	private void Awake()
	{
		if ( !_ConstantWind )
		{
			ApplyWind();
			this.enabled = false;
		}
		else
		{
			StartCoroutine( ConstantWind() );
		}
	}
	private IEnumerator ConstantWind()
	{
		while ( _ConstantWind )
		{
			yield return new WaitForSeconds( 1.0f / 60.0f );
			ApplyWind();
		}
	}
	private void ApplyWind()
	{
		// Custom uses this component's radius, strength and speed, and the other types use the
		// manager's presets.
		if ( TSingleton<WindManager>.IsSingletonCreated && _Type != WindManager.eWindType.None)
		{
			if ( _Type != WindManager.eWindType.Custom )
				TSingleton<WindManager>.singleton.ApplyWind( transform.position, _Type );
			else
				TSingleton<WindManager>.singleton.SphericalWind( transform.position, _Radius, _Strength, _Speed );
		}
	}
}
