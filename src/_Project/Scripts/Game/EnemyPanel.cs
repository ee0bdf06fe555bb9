/*
 * Draws a world-space health panel for one enemy: a textured bar, a rounded-up percentage and a
 * line from the panel toward the enemy. Awake detaches the panel from its parent, caches the text
 * colour and bar material, and subscribes to the enemy's health, destroyed, disabled and escaped
 * events and to the stage's game-over event. A health change shows the panel; above the
 * always-show threshold it also schedules a hide after _ActiveTime. When a fade-out ends with
 * health recorded as zero and _DestroyAfterEnemyDestroyed set, the panel destroys itself.
 * LateUpdate eases the panel toward the enemy and treats a missing enemy as destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic; 

public class EnemyPanel : MonoBehaviour 
{
	public Enemy _Enemy;
	public DialogFadeInOut _FadeInOut;
	public TextMesh _TextHealthPercent;
	public GUILineRenderer _LineToShip;
	public Color _ColorHealthWarning;
	public Renderer _RendererHealthBar;
	public Transform _EnemyTransform;

	private Material m_COMaterialEnergyLeft;

	private Color m_vColorInitHealthText;
	private Transform m_COTransform;
	private Transform m_COTransformLineToShip;

	private float m_fHealthPercent = 100f;
	private List<GUILineRenderer.GUILinePoint> m_LinePoints = new List<GUILineRenderer.GUILinePoint>();

	/// <summary>
	/// The panel snaps onto the enemy plus _LocalOffset only on a hidden-to-shown change, so it
	/// fades in at the right spot instead of easing over from where it was left; the value itself
	/// lives in the fade component.
	/// </summary>
	public bool Visible
	{
		set
		{
			// Si la voy a mostrar ahora --> actualizo la posición
			if (value && !_FadeInOut.Visible)
			{
				m_COTransform.position = _EnemyTransform.position + _LocalOffset;
					
			}
			_FadeInOut.Visible = value;	
		}
		
		get
		{
			return _FadeInOut.Visible;
		}
	}
	
	public float _PositionLerp = 0.9f;
	public float _MinHealthPercentToAlwaysShow = 50;
	public float _MinHealthPercentToBlink = 25;
	public float _ActiveTime = 2f;
	public bool _DestroyAfterEnemyDestroyed = true;
	public Vector3 _LocalOffset = Vector3.zero;
	
	void Awake()
	{
		m_COTransform = transform;
		m_COTransformLineToShip =_LineToShip.transform;
		// Unparenting leaves the panel's world position driven only by LateUpdate, not by any
		// parent's movement.
		m_COTransform.parent = null;
	
		m_vColorInitHealthText = _TextHealthPercent.color;
		// Two points make the line: index 0 stays at zero and index 1 is rewritten every
		// LateUpdate with the enemy's offset from the line's own transform.
		m_LinePoints.Add(new GUILineRenderer.GUILinePoint(Vector3.zero, 1));
		m_LinePoints.Add(new GUILineRenderer.GUILinePoint(Vector3.zero, 1));
		
		m_COMaterialEnergyLeft = _RendererHealthBar.material;
		
		_Enemy.EventEnemyHealthChanged += EvHealthChanged;
		_Enemy.EventEnemyDestroyed += EvEnemyDestroyed;
		_Enemy.EventEnemyDisabled += EvEnemyDisabled;
		_Enemy.EventEnemyEscaped += EvEnemyEscaped;
		Stage.EventGameOver += EvGameOver;
		
		_FadeInOut._EvEndHiding += EvEndHiding;
	}
	
	void OnDestroy()
	{
		_Enemy.EventEnemyHealthChanged -= EvHealthChanged;
		_Enemy.EventEnemyDestroyed -= EvEnemyDestroyed;
		_Enemy.EventEnemyDisabled -= EvEnemyDisabled;
		_Enemy.EventEnemyEscaped -= EvEnemyEscaped;
		Stage.EventGameOver -= EvGameOver;
	}
	
	void LateUpdate()
	{
		if(_Enemy && _EnemyTransform) //a veces la linea muestra un warning y el punto de anclado se mueve por perspectiva
		{
			//Solo actualizo la posición, rotación no
			m_COTransform.position = Vector3.Lerp(m_COTransform.position, _EnemyTransform.position + _LocalOffset, _PositionLerp * Time.deltaTime);

			if (m_LinePoints.Count > 1)
			{
				Vector3 vDir = _EnemyTransform.position - m_COTransformLineToShip.position;
				m_LinePoints[1].pos = vDir;
				_LineToShip.SetPoints(m_LinePoints);
			}
		}
		else
		{
			// A destroyed enemy or transform compares as null in Unity. EvEnemyDestroyed always
			// sets enabled to false, so this branch runs at most once.
			EvEnemyDestroyed(_Enemy);
		}
	}

	private void EvHealthChanged(float fCurrentHealth, float fMaxHealth)
	{
		// Zero or negative health and a zero maximum are ignored, so the division never sees a
		// zero divisor. Example: 30 of 120 gives 0.25, which shows "25%", hits the blink threshold
		// of 25 and takes the warning colour. CanHide is then false because 25 is not above 50, so
		// the panel stays up.
		if(fCurrentHealth > 0 & fMaxHealth > 0)
		{
			float fPercent = fCurrentHealth/fMaxHealth;
			SetHealthBar(fPercent);
			Visible = true;
			m_fHealthPercent = fPercent * 100;
			_TextHealthPercent.text = Mathf.CeilToInt(m_fHealthPercent) + "%";
			if(m_fHealthPercent <= _MinHealthPercentToBlink)
			{
				_TextHealthPercent.color = _ColorHealthWarning;
			}
			else
			{
				_TextHealthPercent.color = m_vColorInitHealthText;
			}
			// Cancelling a pending hide makes every hit restart the _ActiveTime countdown.
			StopAllCoroutines();
			if(CanHide()) StartCoroutine(DelayHide(_ActiveTime));
		}
	}
	
	void OnEnable()
	{

	}
	
	private void EvGameOver()
	{
		Visible = false;
		m_fHealthPercent = 0;
	}
	
	/// <summary>
	/// If visible, the panel fades out with health zeroed, and EvEndHiding destroys it when the
	/// fade ends (if the flag allows). If already hidden, no fade will call back, so it runs
	/// EvEndHiding itself and then destroys the object whatever the flag says.
	/// </summary>
	private void EvEnemyDestroyed(Enemy coEnemy)
	{
		StopAllCoroutines();
		if(Visible)
		{
			Visible = false;
			m_fHealthPercent = 0;
			SetHealthBar(0);
			_TextHealthPercent.text = "0%";
		}
		else
		{
			EvEndHiding();
			Destroy(gameObject);
		}
		enabled = false;
	}
	
	/// <summary>
	/// Health is left untouched here, so the end of the hide destroys the panel only if health was
	/// already zero.
	/// </summary>
	private void EvEnemyDisabled(Enemy coEnemy)
	{
		StopAllCoroutines();
		if(Visible)
		{
			Visible = false;
		}
		else
		{
			EvEndHiding();
		}
	}
	
	private void EvEnemyEscaped(Enemy coEnemy)
	{
		Destroy(gameObject);
	}
	
	private IEnumerator DelayHide(float fTime)
	{
		if(fTime > 0)
		{
			yield return new WaitForSeconds(fTime); 
		}
		// The threshold is checked again after the wait because game over can set health to zero
		// without stopping this coroutine.
		if(m_fHealthPercent > _MinHealthPercentToAlwaysShow)
		{
			Visible = false;
		}
	}
	
	private bool CanHide()
	{
		return m_fHealthPercent > _MinHealthPercentToAlwaysShow;
	}
	
	private void EvEndHiding()
	{
		// Called by the fade component when a hide finishes, and directly when the panel is
		// already hidden.
		if(m_fHealthPercent <= 0 && _DestroyAfterEnemyDestroyed)
		{
			Destroy(gameObject);
		}
	}
	
	private void SetHealthBar(float fPercent)
	{
		// The horizontal texture offset runs from -0.5 at empty to 0.5 at full; 0.25 gives -0.25.
		m_COMaterialEnergyLeft.mainTextureOffset = new Vector2(-0.5f+fPercent, 0);		
	}
	
	private void OnDrawGizmos()
	{
		if(_EnemyTransform)
		{
			Gizmos.DrawSphere(_EnemyTransform.position, 0.2f);
		}
	}
}
