using UnityEngine;

public class DraggedBarrelWithChain : MonoBehaviour {
    /// <summary>
    /// Body that DraggedBarrel connects its joint to; may stay unset.
    /// </summary>
    public Rigidbody _ConnectingRigidbody;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
