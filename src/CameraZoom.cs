/*
 * While this marker is near the camera's current fast position, narrows the game camera's field of
 * view toward _TargetFov. The weight depends on how far the player is from the marker's hit point
 * on the main plane. Disabling the component releases the zoom.
 */
using UnityEngine;

public class CameraZoom : MonoBehaviour 
{
	public AnimationCurve _ZoomAnimation;
	public float _TargetFov;
	public float _Range;
    public float _DistanceScaleIfCrossed = 1.0f;
	public float _ZoomFadeRange;
	public float _SmoothTime;
	
	Transform m_CoTransform;

    private Transform CoTransform
    {
        get
        {
            if(!m_CoTransform) m_CoTransform = transform;
            return m_CoTransform;
        }
    }

	void Update () 
	{
        int iDistToFastPos = GameCamera.singleton.DistanceToFastPos(CoTransform.position.z);
        int iCurrFastPos = GameCamera.singleton.FastPos - iDistToFastPos;
        // Zooming only happens while iCurrFastPos is strictly between -12 and 10.
        if (iCurrFastPos < 10 && iCurrFastPos > -12)
        {
            Vector3 planeHitPosition = TSingleton<GameCamera>.singleton.GetMainPlanePosition(CoTransform.position);
            float fDistanceFromPlayer = (Player.singleton.Position - planeHitPosition).magnitude;
            float diffZWithPlayer = Player.singleton.Position.z - planeHitPosition.z;
            // Once the player is at or past the marker in z, the distance is scaled by
            // _DistanceScaleIfCrossed.
            float distanceScale = (diffZWithPlayer >= 0) ? _DistanceScaleIfCrossed : 1.0f;
            // The weight is 1 within _Range and falls to 0 at _ZoomFadeRange. For example, range
            // 5, fade 15 and distance 10 give 0.5, which the curve then reshapes.
            float interpolator = 1.0f - Mathf.Clamp01( Mathf.InverseLerp(_Range, _ZoomFadeRange, distanceScale*fDistanceFromPlayer) );
            interpolator = _ZoomAnimation.Evaluate(interpolator);

            TSingleton<GameCamera>.singleton.SetFov(_TargetFov, interpolator, _SmoothTime);
        }
	}
	
	void OnDisable()
	{
		// Weight 0 over 0.5 s returns the camera from the zoom.
		TSingleton<GameCamera>.singleton.SetFov(_TargetFov, 0.0f, 0.5f);
	}
	
	// visualize zoom range
	void OnDrawGizmos()
	{
        Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(CoTransform.position, _Range);
	}
}
