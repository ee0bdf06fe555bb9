/*
 * Spawns an explosion burst. A random number of ExplodeTrail copies fan out at random headings,
 * and each gets its own speed and turn rate plus the shared deceleration. An optional explosion
 * effect is also spawned, and the object removes itself after _SelfDestructTime seconds.
 */
using UnityEngine;

public class ExplodeFX : MonoBehaviour
{
  public ExplodeTrail _TrailFX;
  public GameObject _ExplosionFX;
  public float _MinTurnAngle;
  public float _MaxTurnAngle;
  public int _MinTrails = 2;
  public int _MaxTrails = 5;
  public float _MinSpeed = 0.1f;
  public float _MaxSpeed = 1.0f;
  public float _TrailDeceleration = 0.1f;
  public float _SelfDestructTime = 1.0f;
    
  void Start()
  {
    // The integer overload of Random.Range excludes the upper bound, so the defaults 2 and 5 give
    // 2 to 4 trails.
    int cTrails = Random.Range(_MinTrails, _MaxTrails);
    for (int i = 0; i < cTrails; ++i)
    {
      ExplodeTrail cTrail = Instantiate(_TrailFX, transform.position + Vector3.up * 0.1f, Quaternion.Euler(0.0f, Random.Range(0, 360), 0.0f)) as ExplodeTrail;
      cTrail._Speed = Random.Range(_MinSpeed, _MaxSpeed);
      cTrail._Deceleration = _TrailDeceleration;
      cTrail._TurnAngle = Random.Range(_MinTurnAngle, _MaxTurnAngle);
    }

    if (_ExplosionFX)
    {
      Instantiate(_ExplosionFX, transform.position, transform.rotation);
    }

    Invoke("DestroyExplodeFX", _SelfDestructTime);
  }

  void DestroyExplodeFX()
  {
    Destroy(gameObject);
  }

}
