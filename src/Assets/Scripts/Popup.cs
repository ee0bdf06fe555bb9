/*
 * Shows a floating "+N" score that drifts sideways, slows down each frame, and returns itself to
 * the pool when its lifetime ends. Awake picks a mode from the quality settings: 3D CubeText, or
 * the plain TextMesh copies. Start turns on only that mode's objects. In TextMesh mode, Start also
 * records the original colours so Update can fade their alpha. setValue writes the text to
 * whichever mode is active, and ResetTtl keeps the popup alive while a caller keeps updating it.
 */
using UnityEngine;

public class Popup : MonoBehaviour
{
	public float LifeTime = 1.5f;
	private Vector3 velocity;
	public CubeText Text;
	public TextMesh[] SimpleText;
	private float ttl;
	private Color[] org_color;
	private Transform m_COTransform;

	private bool m_bUse3D = true;

	void Awake()
	{
		if (TSingleton<QualityManager>.IsSingletonCreated && QualityManager._Selected != null)
		{
			m_bUse3D = QualityManager._Selected.ParticlePixelScore;
		}
	}

	void OnEnable()
	{
		// The direction is random but y is zeroed, so the drift stays horizontal and its speed is
		// at most 1.6 units per second.
		velocity = Random.onUnitSphere * 1.6f;
		velocity.y= 0;
		ttl = LifeTime;
	}

    private void Start()
    {
        m_COTransform = transform;

		if(m_bUse3D)
		{
			Text.gameObject.SetActive(true);
			for(int i=0; i!=SimpleText.Length; ++i)
			{
				if(SimpleText[i] != null)
					SimpleText[i].gameObject.SetActive(false);
			}
		}
		else
		{
			Text.gameObject.SetActive(false);
			org_color = new Color[SimpleText.Length];
			for(int i=0; i!=SimpleText.Length; ++i)
			{
				if(SimpleText[i] != null)
				{
					SimpleText[i].gameObject.SetActive(true);
					org_color[i] = SimpleText[i].color;
				}
			}
		}
    }

    void Update()
    {
        m_COTransform.position += velocity * Time.deltaTime;
        ttl -= Time.deltaTime;
		if(!m_bUse3D)
		{
	        if (ttl < 1.0f)
	        {
				for(int i=0; i!=SimpleText.Length; ++i)
				{
					// Alpha equals the remaining seconds, so the text fades over the last second;
					// for example, ttl 0.25 gives alpha 0.25.
					org_color[i].a = ttl;
					if(SimpleText[i] != null)
						SimpleText[i].color = org_color[i];
				}
	        }
		}
        if (ttl <= 0)
            PoolManager.Remove(gameObject, 0);
        // Damping by 0.96 per frame slows the drift smoothly.
        velocity *= 0.96f;
        if ((Stage.singleton != null) && (Stage.singleton._BonusStage))
            m_COTransform.rotation = TSingleton<GameCamera>.singleton.Rotation;
    }

    public void setValue(int points, bool resetAnimation = true)
    {
		if(m_bUse3D)
		{
			Text.Generate("+" + points.ToString());
		}
		else
		{
			for(int i=0; i!=SimpleText.Length; ++i)
			{
				if(SimpleText[i] != null)
					SimpleText[i].text = "+" + points.ToString();
			}
		}
        if (resetAnimation && (Text.GetComponent<Animation>() != null))
            Text.GetComponent<Animation>()["StarBonus"].normalizedTime = Random.value;
    }

    public void ResetTtl()
    {
        ttl = LifeTime;
    }
}
