/*
 * Drives a watching eye that releases an enemy when players linger in its trigger. A player
 * entering the trigger turns the eye red and starts the countdown in Update. Once every player
 * collider has left, the eye calms to blue and stops counting. On difficulties above Normal the
 * countdown spawns a random enemy, hides the eye and disables its collider. That enemy's
 * destruction event brings the eye back in its calm state.
 */
using UnityEngine;
using System.Collections.Generic;

public class OmegaEyeController : MonoBehaviour
{
    public GameObject[] _BagOfEnemies;
    public Transform _SpawnPivot;
    public Transform _EnemyRoot;
    public float _SpawnDelay;

    public GameObject _EyeRoot;
    public GameObject _RedEye;
    public GameObject _BlueEye;
    public ParticleSystem _RedGlow;
    public ParticleSystem _BlueGlow;
    public RotateLocalEuler _StaticRotator;
    public LookAtPlayer _PlayerLooker;
    public Animator _EyeShowAnim;
    public Collider _Collider;

    public AudioSource _SfxFound;
    public AudioSource _SfxCalm;
    public AudioSource _SfxRelease;
    public ParticleSystem _SteamFX;

    /// <summary>
    /// Countdown to the next release. It is reset only after a spawn, so time spent in the trigger
    /// carries over between visits.
    /// </summary>
    private float m_fTimer;

    private Enemy m_SpawnedEnemy;
    /// <summary>
    /// Colliders tagged Player that are currently inside the trigger, so the eye calms only when
    /// the last one leaves.
    /// </summary>
    private List<Collider> m_PlayerColliders = new List<Collider>();

    private void Start()
    {
        m_fTimer = _SpawnDelay;
        enabled = false;
    }

    private void Update()
    {
        // There is no countdown while the reference to a released enemy is still non-null.
        if (m_SpawnedEnemy != null)
        {
            return;
        }

        // Relies on the enum order: only difficulties declared after Normal release enemies.
        if (GameSettings.SelectedDifficulty > EGameDifficulty.Normal)
        {
            m_fTimer -= Time.deltaTime;
            if (m_fTimer <= 0.0f)
            {
                GameObject obj = GameObject.Instantiate(_BagOfEnemies[Random.Range(0, _BagOfEnemies.Length)], _SpawnPivot.position, Quaternion.identity) as GameObject;
                m_SpawnedEnemy = obj.GetComponent<Enemy>();
                m_SpawnedEnemy.transform.parent = _EnemyRoot;
                m_SpawnedEnemy.EventEnemyDestroyed += EvEnemyKilled;
                _EyeRoot.SetActive(false);
                m_fTimer = _SpawnDelay;
                _RedGlow.Stop();
                // With the collider off, no trigger exits arrive. The player list is therefore
                // cleared here instead, and the component switches itself off.
                _Collider.enabled = false;
                enabled = false;
                _SteamFX.Play();
                _SfxRelease.Play();
                m_PlayerColliders.Clear();
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (!m_PlayerColliders.Contains(other))
            {
                m_PlayerColliders.Add(other);
            }
            _SfxFound.Play();
            enabled = true;
            _RedEye.SetActive(true);
            _BlueEye.SetActive(false);
            _PlayerLooker.enabled = true;
            _StaticRotator.enabled = false;
            _RedGlow.Play();
            _BlueGlow.Stop();
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (m_PlayerColliders.Contains(other))
            {
                m_PlayerColliders.Remove(other);
            }
            if (m_PlayerColliders.Count == 0)
            {
                _SfxCalm.Play();
                enabled = false;
                _RedEye.SetActive(false);
                _BlueEye.SetActive(true);
                _RedGlow.Stop();
                _BlueGlow.Play();
                _PlayerLooker.enabled = false;
                _StaticRotator.enabled = true;
            }
        }
    }

    private void OnDestroy()
    {
        if (m_SpawnedEnemy != null)
        {
            m_SpawnedEnemy.EventEnemyDestroyed -= EvEnemyKilled;
        }
    }

    private void EvEnemyKilled(Enemy enemy)
    {
        _EyeRoot.SetActive(true);
        _EyeShowAnim.Play("Show");
        _RedEye.SetActive(false);
        _BlueEye.SetActive(true);
        _BlueGlow.Play();
        _PlayerLooker.enabled = false;
        _StaticRotator.enabled = true;
        // Turning the collider back on lets players trigger the eye again.
        _Collider.enabled = true;
    }
}
