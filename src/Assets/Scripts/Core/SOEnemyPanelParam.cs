/*
 * ScriptableObject holding enemy-panel tuning values with inline defaults; the health thresholds
 * are percentages, 50 and 25 by default.
 */
using UnityEngine;

public class SOEnemyPanelParam : ScriptableObject
{
	public Color _ColorHealthWarning;

	public float _PositionLerp = 0.9f;

	public float _MinHealthPercentToAlwaysShow = 50f;

	public float _MinHealthPercentToBlink = 25f;

	public float _ActiveTime = 2f;

	public bool _DestroyAfterEnemyDestroyed = true;

	public SOEnemyPanelParam()
	{
	}
}
