/// <summary>
/// BulletFallingWreck checks if the wreck has hit an envObj and destroy them
/// </summary>
using UnityEngine;
using System;

public class BulletFallingWreck : MonoBehaviour {

    public static event System.Action<Enemy> EventDestroyedEnvObj;

    void OnTriggerEnter(Collider other) {
        // Only EnvObj and Lantern colliders are affected. Already destroyed enemies are skipped,
        // so the event fires once per enemy.
        if (other.CompareTag("EnvObj") || other.CompareTag("Lantern")) {
            Enemy enemy = other.attachedRigidbody.GetComponent<Enemy>();
            if (enemy != null && !enemy.IsDestroyed) {
                enemy.TakeDamage(1000f, enemy.Position);
                if (EventDestroyedEnvObj != null) {
                    EventDestroyedEnvObj(enemy);
                }
            }
        }
    }
}
