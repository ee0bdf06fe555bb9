/*
 * Directs a scripted sequence of raptors that ride splines and laser a list of enemies.
 * LetTheRaptorsOut switches Update on, which then steps through phases. While playful, each raptor
 * moves onto an escape path once its position falls inside that path's range. When all have
 * escaped and reached their path ends, the raptors either lock lasers onto random enemies and
 * damage them every frame, or leave along their final paths. Enemy destruction events shrink the
 * list, retarget the lasers, or send the raptors away.
 */
using System.Collections.Generic;
using UnityEngine;

public class LaserRaptorsDirector : MonoBehaviour
{
    /// <summary>
    /// Phases advance only in Update, in the order PLAYFUL, RUNNING, then FIGHTING or EXITING.
    /// </summary>
    private enum ERaptorPhase
    {
        PLAYFUL,
        RUNNING,
        FIGHTING,
        EXITING
    }

    /// <summary>
    /// An escape route, taken once the raptor's clamped position on its current spline lies
    /// strictly between _Range.x and _Range.y, and ridden at _Speed.
    /// </summary>
    [System.Serializable]
    public class RaptorEscapePath
    {
        public ZALNORIA_RNS _Path;   
        public Vector2 _Range;
        public float _Speed;
    }

    [System.Serializable]
    public class RaptorData
    {
        public string _Name;
        public ZALNORIA_RNSRider _Engine;
        public RaptorEscapePath[] _EscapePaths;
        public ZALNORIA_RNS _FinalPath;
        public float _FinalSpeed;
        /// <summary>
        /// Set once the raptor has switched onto an escape path, so its ranges are not checked
        /// again.
        /// </summary>
        public bool _Escaped;

        /// <summary>
        /// Laser endpoints, aimed at the targeted enemy's destruction effect spawn point.
        /// </summary>
        public StickToTarget[] _LaserStickers;
        public Enemy _TargetedEnemy;
    }
              
    public float _LaserDamage;
    public GameObject _LaserHellObject;
    public List<Enemy> _Enemies = new List<Enemy>();
    public List<RaptorData> _Raptors = new List<RaptorData>();
    public SfxFade[] _LaserSoundFades;
    public QuickAnimation[] _BoneScalers;
    public ParticleSystem[] _LaserHitEffects;

    private ERaptorPhase m_eCurrentPhase;
    /// <summary>
    /// Scratch flag, recomputed each frame as an AND over all raptors and reset after a phase
    /// change.
    /// </summary>
    private bool m_bGoalMetByAllRaptors = false;

    private void Awake()
    {
        // Subscribed in Awake, so enemies destroyed before the sequence starts are still dropped
        // from the list.
        foreach (Enemy e in _Enemies)
        {
            e.EventEnemyDestroyed += EvEnemyDestroyed;
        }
    }

    private void Start()
    {
        // Stays idle until LetTheRaptorsOut enables it.
        enabled = false;
    }

    private void Update()
    {
        switch (m_eCurrentPhase)
        {
            case ERaptorPhase.PLAYFUL:
            {
                m_bGoalMetByAllRaptors = true;
                foreach (RaptorData r in _Raptors)
                {
                    if (!r._Escaped)
                    {
                        foreach (RaptorEscapePath p in r._EscapePaths)
                        {
                            if (r._Engine.ClampedRelativePosition > p._Range.x && r._Engine.ClampedRelativePosition < p._Range.y)
                            {
                                r._Engine._Spline = p._Path;
                                r._Engine._Speed = p._Speed;
                                // ClampForever holds the position curve at its last value past the
                                // end of the new path.
                                r._Engine._PositionCurve.postWrapMode = WrapMode.ClampForever;
                                r._Engine.Stop();
                                r._Engine.Play();
                                r._Escaped = true;
                            }
                        }
                    }
                    // A raptor counts toward the goal only once it has escaped, so a single raptor
                    // that has not keeps the phase playful.
                    m_bGoalMetByAllRaptors &= (r._Escaped);
                }

                if (m_bGoalMetByAllRaptors)
                {
                    m_eCurrentPhase = ERaptorPhase.RUNNING;
                    m_bGoalMetByAllRaptors = false;
                }
            }
            break;
            case ERaptorPhase.RUNNING:
            {
                m_bGoalMetByAllRaptors = true;

                foreach (RaptorData r in _Raptors)
                {
                    // Every raptor must reach a relative position of at least 1 on its escape
                    // spline before the fight or the exit begins.
                    m_bGoalMetByAllRaptors &= (r._Engine.RelativePosition >= 1);
                }

                if (m_bGoalMetByAllRaptors)
                {
                    // Enemies destroyed earlier were already removed, so an empty list skips the
                    // fight and sends the raptors away at once.
                    if (_Enemies.Count > 0)
                    {
                        m_eCurrentPhase = ERaptorPhase.FIGHTING;

                        // Targets are chosen first, then the lasers are snapped onto them before
                        // the laser object is shown.
                        SelectTargets();
                        ForceLaserPositions();

                        _LaserHellObject.SetActive(true);
                    }
                    else
                    {
                        RaptorsGoAway();
                        m_eCurrentPhase = ERaptorPhase.EXITING;
                    }
                    m_bGoalMetByAllRaptors = false;
                }
            }
            break;
            case ERaptorPhase.FIGHTING:
            {
                foreach (RaptorData r in _Raptors)
                {
                    if (r._TargetedEnemy != null)
                    {
                        // Damage is a per-second rate scaled by frame time, and raptors sharing a
                        // target add up: a rate of 10 from two raptors at 60 fps deals about 0.33
                        // per frame.
                        r._TargetedEnemy.TakeDamage(_LaserDamage * Time.deltaTime);
                    }
                }
            }
            break;
            case ERaptorPhase.EXITING:
            {
            }
            break;
            default:
                break;
        }
    }

    public void LetTheRaptorsOut()
    {
        enabled = true;
    }

    /// <summary>
    /// Sends every raptor along its final path at its final speed, fades each laser sound, starts
    /// each bone scaler and stops each hit effect.
    /// </summary>
    private void RaptorsGoAway()
    {
        foreach (RaptorData r in _Raptors)
        {
            r._Engine._Spline = r._FinalPath;
            r._Engine._Speed = r._FinalSpeed;
            r._Engine._PositionCurve.postWrapMode = WrapMode.ClampForever;
            r._Engine.Stop();
            r._Engine.Play();
        }
        foreach (SfxFade fade in _LaserSoundFades)
        {
            fade.Fade(0f, .5f, 0.25f);
        }
        foreach (QuickAnimation b in _BoneScalers)
        {
            b.enabled = true;
        }
        foreach (ParticleSystem l in _LaserHitEffects)
        {
            l.Stop();
        }
    }

    /// <summary>
    /// Moves each laser sticker straight onto its newly set target, so the lasers sit on the
    /// enemies when the laser object is switched on.
    /// </summary>
    private void ForceLaserPositions()
    {
        foreach (RaptorData r in _Raptors)
        {
            foreach (StickToTarget stt in r._LaserStickers)
            {
                stt.transform.position = stt._Target.position;
            }
        }
    }

    /// <summary>
    /// Each raptor picks an enemy independently, so several may share one. Callers check that the
    /// list is non-empty; an empty list would make the index out of range.
    /// </summary>
    private void SelectTargets()
    {
        foreach (RaptorData r in _Raptors)
        {
            r._TargetedEnemy = _Enemies[Random.Range(0, _Enemies.Count)];
            foreach (StickToTarget stt in r._LaserStickers)
            {
                stt._Target = r._TargetedEnemy.destryoFxSpawnPoint;
            }
        }
    }

    /// <summary>
    /// The destroyed enemy leaves the list even before the sequence runs. While running, losing the
    /// last enemy during the fight sends the raptors away, and any other loss retargets every
    /// raptor.
    /// </summary>
    private void EvEnemyDestroyed(Enemy enemy)
    {
        _Enemies.Remove(enemy);
        if (enabled)
        {
            if (_Enemies.Count == 0 && m_eCurrentPhase == ERaptorPhase.FIGHTING)
            {
                RaptorsGoAway();
            }
            else if (_Enemies.Count > 0)
            {
                SelectTargets();
            }
        }
    }

	void OnDestroy()
	{
        // Only enemies still listed are unsubscribed, since destroyed ones were already removed.
        foreach (Enemy e in _Enemies)
        {
            e.EventEnemyDestroyed -= EvEnemyDestroyed;
        }
	}
}
