/*
 * Stops the ParticleSystem on the same GameObject when the stage raises its game-over event, and
 * unsubscribes when destroyed.
 */
using UnityEngine;

public class StopShurikenOnGameOver : MonoBehaviour
{
    void Start()
    {
        // Subscribed in Start, so a game over raised before then is missed.
        Stage.EventGameOver += EvGameOver;
    }

    void OnDestroy()
    {
        Stage.EventGameOver -= EvGameOver;
    }

    void EvGameOver()
    {
        ParticleSystem tempSystem = GetComponent<ParticleSystem>();
        if (tempSystem != null)
        {
            tempSystem.Stop();
        }
    }
}
