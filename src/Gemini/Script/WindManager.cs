/*
 * Keeps a list of WindNode components and gives spring impulses to those inside a horizontal
 * radius around a point. Nodes join and leave the list through WindNode's static events. Only the
 * instance that is the singleton subscribes to those events, and only when the selected quality
 * allows animated vegetation. OnDestroy removes the same handlers. Named wind types map to the
 * four WindSetup presets. Mega bomb activation and player destruction both fire the high preset.
 * The idle sway speed and amplitude are read by each node every frame.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class WindSetup
{
	[Range( 0.1f, 15.0f )] public float _Radius;		// Sphere radius of influence
	[Range( 0.1f, 5.0f )] public float _Strength;
	[Range( 1.0f, 100.0f )] public float _WaveSpeed;	// wave speed
}
public class WindManager : TSingleton<WindManager>
{
	public enum eWindType
	{
		None,
		SphericalLow,
		SphericalMedium,
		SphericalHigh,
		SphericalAtomic,
		Custom
	}

	public WindSetup _SphericalLow;
	public WindSetup _SphericalMedium;
	public WindSetup _SphericalHigh;
	public WindSetup _SphericalAtomic;

	public Vector2 _IdleWindSpeed = new Vector2(0.4f, 0.3f);
	public Vector2 _IdleWindAmplitude = new Vector2(2.5f , 1.5f );

	private List<WindNode> m_WindNodes = new List<WindNode>();

	protected override void Awake()
	{
		base.Awake();
		// Subscribing only from the singleton instance keeps a second WindManager from adding a
		// second set of handlers.
		if ( this == TSingleton<WindManager>.singleton )
		{
			bool bEnable = true;			
			if ( QualityManager._Selected != null )
				bEnable = QualityManager._Selected.AnimatedVegetation;

			if ( bEnable )
			{
				WindNode.EventCreated   += EvCreatedNode;
				WindNode.EventDestroyed += EvDestroyedNode;
				Weapon_MegaBomb.EventMegaBombActivated += EvMegaBombActivated;
				Player.EventPlayerDestroyed += EvPlayerDestroyed;
			}
			else
			{
				// With no subscription the node list stays empty, so any wind request reaches no
				// node.
				this.enabled = false;
			}
		}
	}
	protected override void OnDestroy()
	{
		// Removing a handler that was never added does nothing, so this is harmless when animated
		// vegetation was off.
		if ( this == TSingleton<WindManager>.singleton )
		{
			WindNode.EventCreated   -= EvCreatedNode;
			WindNode.EventDestroyed -= EvDestroyedNode;
			Weapon_MegaBomb.EventMegaBombActivated -= EvMegaBombActivated;
			Player.EventPlayerDestroyed -= EvPlayerDestroyed;
		}
		base.OnDestroy();
	}
	/// <summary>
	/// None and Custom match no case and do nothing here. Custom values go through the public
	/// SphericalWind overload.
	/// </summary>
	public void ApplyWind( Vector3 vPosition, eWindType type )
	{
		switch( type )
		{
		case eWindType.SphericalLow:
			SphericalWind( vPosition, _SphericalLow );
			break;
		case eWindType.SphericalMedium:
			SphericalWind( vPosition, _SphericalMedium );
			break;
		case eWindType.SphericalHigh:
			SphericalWind( vPosition, _SphericalHigh );
			break;
		case eWindType.SphericalAtomic:
			SphericalWind( vPosition, _SphericalAtomic );
			break;
		}
	}
	private void SphericalWind( Vector3 vPosition, WindSetup setup )
	{
		SphericalWind( vPosition, setup._Radius, setup._Strength, setup._WaveSpeed);
	}
	public void SphericalWind( Vector3 vPosition, float fRadius, float fStrength, float fSpeed )
	{
		foreach ( WindNode node in m_WindNodes )
		{
			// Unity's bool conversion also skips nodes that are already destroyed but still
			// listed.
			if ( node )
			{
				Vector3 vNodePos = node.transform.position;
				Vector3 vForward = vNodePos - vPosition;
				// Height is ignored, so both the radius test and the direction lie in the XZ
				// plane.
				vForward.y = 0.0f;
				float fDist = vForward.magnitude;
				if ( fDist < fRadius )
				{
					vForward.Normalize();
					// Strength falls off with the square of (1 - d/r). For example, r = 4 and d =
					// 1 give x = 0.75, so strength is scaled by 0.5625. The delay d/speed makes
					// nodes further out react later: d = 1 and speed 4 give 0.25 s. A node exactly
					// at the centre normalizes to a zero direction and does not tilt.
					float x = Mathf.Clamp01(1.0f - (fDist / fRadius));
					node.AddSpring( vForward, fStrength * x*x, fDist, fDist / fSpeed );
				}
			}
		}
	}
	private void EvCreatedNode( WindNode node )
	{
		m_WindNodes.Add( node );
	}
	private void EvDestroyedNode( WindNode node )
	{
		m_WindNodes.Remove( node );
	}
	/// <summary>
	/// Calls to this method exist only where UNITY_EDITOR is defined. Keys 8, 9 and 0 fire the low,
	/// medium and high presets at the player.
	/// </summary>
	[System.Diagnostics.Conditional ("UNITY_EDITOR")]
	private void DebugUpdate()
	{
		if ( Input.GetKeyDown( KeyCode.Alpha8) )
			ApplyWind( Player.singleton.Position, eWindType.SphericalLow );
		if ( Input.GetKeyDown( KeyCode.Alpha9) )
			ApplyWind( Player.singleton.Position, eWindType.SphericalMedium );
		if ( Input.GetKeyDown( KeyCode.Alpha0) )
			ApplyWind( Player.singleton.Position, eWindType.SphericalHigh );
	}
	/// <summary>
	/// The count is ignored, and the wind is centred on the player rather than on the bomb.
	/// </summary>
	private void EvMegaBombActivated( int nMegabombs )
	{
		ApplyWind( Player.singleton.Position, eWindType.SphericalHigh );
	}
	private void EvPlayerDestroyed( Player player )
	{
		ApplyWind( player.Position, eWindType.SphericalHigh );
	}

}
