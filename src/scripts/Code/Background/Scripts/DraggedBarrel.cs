/*
 * On Start, spawns the barrel prefab at this object's position plus _StartOffset and links the
 * assigned joint to the barrel's connecting rigidbody.
 */
using UnityEngine;

public class DraggedBarrel : MonoBehaviour {
    public GameObject _BarrellPrefab;
    public Vector3 _StartOffset;
    public Vector3 _DragAnchor;
    public Joint spring;// SpringJoint

    // Use this for initialization
    void Start () {
        GameObject barrel = GameObject.Instantiate(_BarrellPrefab, transform.position + _StartOffset, _BarrellPrefab.transform.rotation);

        Rigidbody connectingRigidbody = barrel.GetComponent<DraggedBarrelWithChain>()._ConnectingRigidbody;

        // The joint is linked only when both ends are assigned.
        if(spring && connectingRigidbody)
            spring.connectedBody = connectingRigidbody;
    }

    // Update is called once per frame
    void Update () {
		
	}
}
