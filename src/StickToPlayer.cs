/*
 * Moves the object to the player's position every frame.
 */
using UnityEngine;

public class StickToPlayer : MonoBehaviour
{
    private Transform m_CoTransform;

	void Start ()
    {
        m_CoTransform = transform;
	}
	
	void Update ()
    {
        m_CoTransform.position = Player.singleton.Position;
	}
}
