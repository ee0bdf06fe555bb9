/*
 * Destroys its object once the camera's fast-pos has passed the pivot by more than _Distance, with
 * a water offset added, or when the stage is cleaned up. On a bonus stage only this component is
 * removed at Start and the object stays.
 */
using UnityEngine;

public class DestroyIfOffscreen : MonoBehaviour
{
	public Transform _Pivot;
	public int _Distance = 8;

	#region Unity Events
	private void Awake()
	{
		Stage.EventCleanupStage += new System.Action(EvCleanupStage);
	}

	private void OnDestroy()
	{
		Stage.EventCleanupStage -= new System.Action(EvCleanupStage);
	}

	private void Start()
	{
		if( Stage.singleton && Stage.singleton._BonusStage ) Destroy(this);
	}

	private void Update()
	{
		if( CoTransform && TSingleton<GameCamera>.singleton && Stage.singleton && Stage.singleton.isStarted() )
		{
			// Camera FastPos minus the pivot's FastPos. For example, 20 - 10 = 10 already exceeds
			// the default 8 before any water offset.
			int fastpos = TSingleton<GameCamera>.singleton.FastPos - TSingleton<GameCamera>.singleton.DistanceToFastPos( CoTransform.position.z );
			fastpos += (int)GameCamera.GetFastPosWaterOffset( CoTransform.position );
			if( fastpos > _Distance )
				Destroy(gameObject);
		}
	}
	#endregion

	#region Info
	private Transform m_coTransform;
	private Transform CoTransform
	{
		get
		{
			if( m_coTransform == null ) m_coTransform = (_Pivot != null) ? _Pivot : transform;
			return m_coTransform;
		}
	}
	#endregion

	#region Events
	private void EvCleanupStage()
	{
		Destroy(gameObject);
	}
	#endregion
}
