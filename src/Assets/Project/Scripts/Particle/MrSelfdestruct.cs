using UnityEngine;
 using System.Collections;
 
 public class MrSelfdestruct : MonoBehaviour {
     // In case you want to destroy the object after it is disabled, 
     // by default it will destroyed after KillDelay setting or after particle systems finishing
     public bool destroyOnDisable;
     // Destroy automatically when it is enabled
     public bool destroyOnStart = true;
     // Instead of destroying the gameobject you can however disable it, good for reusing game objects.
     public bool disableOnly;
     // How long before destroying after enabled or disabled.
     public float KillDelay;

     private ParticleSystem m_coParticleSystem;
     private float m_fKillDelay;

     private ParticleSystem coParticleSystem {
         get {
             if (m_coParticleSystem == null) {
                 m_coParticleSystem = GetComponent<ParticleSystem>();
             }
             return m_coParticleSystem;
         }
     }

     void Start() {
         if (coParticleSystem != null) {
             if (coParticleSystem.loop) {
                 m_fKillDelay = coParticleSystem.startLifetime + coParticleSystem.duration;
             } else {
                 m_fKillDelay = coParticleSystem.startLifetime;
             }
         } else {
             m_fKillDelay = KillDelay;
         }

         StopAllCoroutines();
         if (destroyOnStart) {
             DestroyMe();
         }
     }

     void OnDisable() {
         if (gameObject && destroyOnDisable) {
             DestroyMe();
        }
     }

     void Anihilate() {
         DestroyMe();
     }

     private void DestroyMe() {
         if (disableOnly) { // instead of destroying the object for better optimization, inactive it only.
             StartCoroutine(Deactivate(m_fKillDelay));
         } else {
             Destroy(gameObject, m_fKillDelay);
         }
     }

     private IEnumerator Deactivate(float fDelay) {
         yield return new WaitForSeconds(fDelay);
         coParticleSystem.Stop(false); // false will make the system not to restart if the loop is set as true.
         coParticleSystem.Clear(false);
         coParticleSystem.GetComponent<Renderer>().enabled = false;
     }
 }
