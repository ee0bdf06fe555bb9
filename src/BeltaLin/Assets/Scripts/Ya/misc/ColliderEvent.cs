/*
 * Whenever any collider enters this trigger, raises onColliderEnter with this object's own
 * GameObject, if a listener is attached.
 */
using UnityEngine.Events;
using UnityEngine;

public class ColliderEvent : MonoBehaviour
{
    public System.Action<GameObject> onColliderEnter;

    void OnTriggerEnter(Collider other)
    {
        if (onColliderEnter != null)
        {
            onColliderEnter(gameObject);
        }
    }
}
