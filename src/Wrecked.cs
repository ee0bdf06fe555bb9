/*
 * Animates a wreck as it tumbles and falls, then ends it in one of three ways. Awake picks a
 * random spin limit, and Update integrates forward speed, growing angular velocity and a
 * gravity-driven dive. Touching the water layer with a splash effect set starts a five-second
 * sinking phase, after which motion stops and the object is destroyed once its renderer is no
 * longer visible. Any other trigger contact detonates it, and falling below destroyPosition also
 * destroys it.
 */
using UnityEngine;

public class Wrecked : MonoBehaviour
{
  public bool animate = true;
  public GameObject waterSplashFx;

  public GameObject explosionFx;
  public Transform[] smokes;
  public float destroyPosition = -15;

  public bool changeScale = false;
  public Renderer wreckRenderer;

  [HideInInspector]
  public float speed = 0.0f;

  [HideInInspector]
  public float scaleAltitudeModifier = 1.0f;

  public float gravity = 3;
  public Vector3 randomRotation = new Vector3(0, 4, 720);
  public Vector3 angularAcceleration = new Vector3(720, 720, 720);
  
  private Transform m_Transform;

  private float divingVelocity;

  private Vector3 angles;
  private Vector3 targetAngularVelocity;
  private Vector3 angularVelocity;

  private Quaternion m_qRotation;
  private Vector3 startScale;
  [HideInInspector]
  public Quaternion startRotation;

  private float timer;
  private float targetSpeed;
  private float underwaterTimer = -1.0f;
  private float accel;

  void Awake()
  {
    if (!wreckRenderer)
    {
      wreckRenderer = GetComponent<Renderer>();
    }

    speed = 0.0f;
    scaleAltitudeModifier = 1.0f;
    m_Transform = transform;
    m_qRotation = startRotation = m_Transform.rotation;
    startScale = m_Transform.localScale;

    if (animate)
    {
      // Scaling a random unit vector by randomRotation gives a spin limit for each axis. The
      // default (0, 4, 720) makes spin about z dominate. On a coin flip, both the limit and the
      // acceleration change sign.
      targetAngularVelocity = Vector3.Scale(Random.onUnitSphere, randomRotation);

      if (Random.value <= 0.5f)
      {
        targetAngularVelocity *= -1;
        angularAcceleration *= -1;
      }      
    }
  }

  void Start()
  {
    FlashHit cFlashHit = gameObject.GetComponent<FlashHit>();
    if (cFlashHit)
    {
      cFlashHit.FlashOnce(0.1f);
    }
  }

  void Update()
  {
    float deltatime = Time.deltaTime;
    timer += deltatime;

    Vector3 position = m_Transform.position;

    if (animate)
    {
      if (underwaterTimer < 0.0f)
      {
        Vector3 forward = m_Transform.forward;
        Vector3 velocity = (forward) * speed;
        // Speed eases toward 0.5 over about two seconds. This frame's velocity was computed before
        // the update.
        speed = Mathf.SmoothDamp(speed, 0.5f, ref accel, 2.0f);

        angles += angularVelocity * deltatime;
        // Angular velocity keeps accelerating but is clamped per axis against the target
        // components, so the spin ramps up and then holds.
        angularVelocity += angularAcceleration * deltatime;

        angularVelocity.x = Mathf.Clamp(angularVelocity.x, -targetAngularVelocity.x, targetAngularVelocity.x);
        angularVelocity.y = Mathf.Clamp(angularVelocity.y, -targetAngularVelocity.y, targetAngularVelocity.y);
        angularVelocity.z = Mathf.Clamp(angularVelocity.z, -targetAngularVelocity.z, targetAngularVelocity.z);

        // Rotation is rebuilt from the starting orientation plus the accumulated angles, not
        // applied step by step.
        m_Transform.rotation = m_qRotation * Quaternion.Euler(angles);

        velocity += Vector3.up * -divingVelocity;
        // Dive speed grows by gravity each second, so the fall speeds up. With gravity 3, after
        // two seconds the wreck sinks at 6 units per second on top of its forward motion.
        divingVelocity += gravity * deltatime;

        position += velocity * deltatime;
      }
      else
      {
        Vector3 velocity = (m_Transform.forward) * (speed * deltatime);
        speed = Mathf.SmoothDamp(speed, 0.0f, ref accel, 0.5f);
        // Under water the wreck coasts to a stop and sinks at a tenth of its dive speed until
        // underwaterTimer runs out.
        velocity += Vector3.up * (-deltatime * divingVelocity * 0.1f);
        position += velocity;

        underwaterTimer -= deltatime;

        if (underwaterTimer <= 0.0f)
        {
          animate = false;
        }
      }

      m_Transform.position = position;
    }
    else if(wreckRenderer)
    {
      if (!wreckRenderer.isVisible)
      {
        Destroy(gameObject);
      }
    }

    // Scale follows altitude as 1 plus y times the modifier, floored at zero. With y = 2 and a
    // modifier of 0.1, the wreck is drawn at 1.2 times its start scale. A modifier of exactly 1
    // skips this step.
    if (changeScale && Mathf.Abs(scaleAltitudeModifier - 1.0f) > Mathf.Epsilon)
    {
      float altitude = position.y;
      float scale = 1.0f;
      scale += altitude * scaleAltitudeModifier;
      scale = Mathf.Max(scale, 0.0f);
      m_Transform.localScale = startScale * scale;
    }

    if (position.y <= destroyPosition)
    {
      Destroy(gameObject);
    }
  }

  void OnTriggerEnter(Collider other)
  {
    if (other.gameObject.layer == GameSettings.WaterLayer)
    {
      if (waterSplashFx)
      {
        Instantiate(waterSplashFx, m_Transform.position, Quaternion.identity);
        // Turning off collisions stops further trigger contacts during the sinking phase.
        GetComponent<Collider>().enabled = false;
        GetComponent<Rigidbody>().detectCollisions = false;
        underwaterTimer = 5.0f;
      }
      else
      {
        Detonate();
      }
    }
    else
    {
      Detonate();
    }
  }

  public void Detonate()
  {
    if (explosionFx)
    {
      Instantiate(explosionFx, m_Transform.position, Quaternion.identity);
    }

    foreach (Transform smoke in smokes)
    {
      if (smoke)
      {
        // Reparenting the smoke to the root keeps it alive after the wreck is destroyed.
        // MrSelfdestruct is enabled, or added if missing, so the smoke can remove itself.
        smoke.parent = transform.root;
        MrSelfdestruct cMrSelfDestruct = smoke.gameObject.GetComponent<MrSelfdestruct>();
        if (cMrSelfDestruct != null)
        {
          cMrSelfDestruct.enabled = true;
        }
        else
        {
          cMrSelfDestruct = smoke.gameObject.AddComponent<MrSelfdestruct>();
        }
      }
    }

    Destroy(gameObject);
  }
}
