/*
 * Destroys enemy bullets that enter a pulsing box or sphere around the object. The object stays
 * active only while the selected technician has HasDirtyShield, which is rechecked in Awake, on
 * stage start and on technician selection. Each Update scans every Bullet under the PoolManager
 * and destroys those not fired by the player whose RealPosition lies inside the collider. It then
 * sets the uniform scale from _ScaleAnimation.
 */
using UnityEngine;

public class DirtyShield : MonoBehaviour {

    public enum EffectType
    {
        Swipe,
        Pulse
    }
    
    public Collider _Collider;

    public EffectType _EffectType;
	 
	float halfX;
	float halfY;
	float halfZ;

    public AnimationCurve _ScaleAnimation;
    public float _AnimationSpeed;
    float animTime;
    float currentScale;

    BoxCollider m_BoxCollider;
    SphereCollider m_SphereCollider;

	void Start ()
    {
        switch(_EffectType)
        {
            case EffectType.Swipe:
            // Swipe needs _Collider to be a BoxCollider and Pulse needs a SphereCollider, since
            // each cast throws InvalidCastException otherwise. The half sizes are cached once
            // here.
            m_BoxCollider = (BoxCollider)_Collider;
            halfX = m_BoxCollider.size.x * .5f;
            halfY = m_BoxCollider.size.y * .5f;
            halfZ = m_BoxCollider.size.z * .5f;
            break;

            case EffectType.Pulse:
            m_SphereCollider = (SphereCollider)_Collider;
            halfX = halfY = halfZ = m_SphereCollider.radius;
            break;

        }
	}

    void Awake() 
    {
        // PingPong makes Evaluate bounce back and forth once animTime passes the curve's end, so
        // the scale keeps oscillating.
        _ScaleAnimation.postWrapMode = WrapMode.PingPong;
        DialogConsoleEquipShip.EventStartStagePressed += RefreshCopilot;
        TechniciansManager.EventTechnicianSelected += EvCopilotSelected;
        RefreshCopilot();
    }
 
    void OnDestroy() 
    {
        DialogConsoleEquipShip.EventStartStagePressed -= RefreshCopilot;
        TechniciansManager.EventTechnicianSelected -= EvCopilotSelected;
    }

    void RefreshCopilot()
    {
        gameObject.SetActive(TSingleton<TechniciansManager>.singleton.SelectedTechnician.HasDirtyShield);
    }

    void EvCopilotSelected(int copilotId, bool active)
    {
        RefreshCopilot();
    }
    
    void Update()
    {
        Bullet[] b = PoolManager.singleton.GetComponentsInChildren<Bullet>();
        foreach (Bullet bullet in b)
        {
            if (!bullet.projectedByPlayer)
                if (PointInCollider(bullet.RealPosition))
                    bullet.DestroyBullet(false);
        }

        animTime += Time.deltaTime * _AnimationSpeed;
        currentScale = _ScaleAnimation.Evaluate(animTime);
        transform.localScale = Vector3.one * currentScale;
	}
	
	bool PointInOABB(Vector3 point, BoxCollider box) 
    {
	    // Moving the point into the box's local space, centred on the box, lets a plain
	    // half-extent check handle the box's rotation and scale.
	    point = box.transform.InverseTransformPoint(point) - box.center;
	
	    if (point.x < halfX && point.x > -halfX &&
	        point.y < halfY && point.y > -halfY &&
	        point.z < halfZ && point.z > -halfZ)
		return true;
	    else
		return false;
	}
    
    bool PointInSphere(Vector3 point, SphereCollider sphere)
    {
        point = sphere.transform.InverseTransformPoint(point) - sphere.center;

        // The radius used is the cached collider radius times the current curve value.
        return point.magnitude < halfX * currentScale;
    }


    bool PointInCollider(Vector3 point)
    {
        switch (_EffectType)
        {
            case EffectType.Swipe: return PointInOABB(point, m_BoxCollider);
            case EffectType.Pulse: return PointInSphere(point, m_SphereCollider);
            default: return false;
        }

    }
	
}
