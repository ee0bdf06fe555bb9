/*
 * SpawnDecoy runs a coroutine that plays the move particles and sound, hands movement to
 * positionTo for _MoveTime seconds, then swaps the move particles for the spawn and static ones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Decoy : MonoBehaviour {
    public ParticleSystem _MoveParticle;
    public ParticleSystem _SpawnParticle;
    public ParticleSystem _StaticParticle;

    public AudioSource _Sound;

    public float _MoveTime;

	private Vector3 m_targetPos;
	private bool m_isMovingToTarget=false;

    public void SpawnDecoy(Vector3 targetPos) {
        StartCoroutine(DoSpawn(targetPos));
    }

    // Use this for initialization
    void Start () {
    }

    private IEnumerator DoSpawn(Vector3 targetPos) {
        _MoveParticle.Play();
        _Sound.Play();

		m_targetPos = targetPos;
		m_isMovingToTarget = true;
		transform.positionTo(_MoveTime, targetPos, false);

        _StaticParticle.Stop();

        // Waiting the same _MoveTime lets the particle swap line up with the end of the move.
        yield return new WaitForSeconds(_MoveTime);

        _SpawnParticle.Play();

		_MoveParticle.Stop();
        _StaticParticle.Play();
    }

    // Update is called once per frame
    void Update () {
    }
}
