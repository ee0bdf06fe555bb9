/*
 * Provides a pooled version of the enemy health panel. It is bound to an enemy at runtime by
 * AttachEnemy, with settings copied from an SOEnemyPanelParam, and is drawn through a GUI camera.
 * Each frame the enemy's health-bar pivot is eased in world space, projected to screen space by
 * the game camera, and mapped back into the GUI camera's world at the panel's starting depth.
 * Instead of destroying itself, the panel raises EventPanelReleased and then detaches. DetachEnemy
 * removes the enemy subscriptions and the fade end callback, so a later AttachEnemy starts from a
 * clean binding.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyPanelGUI : MonoBehaviour 
{
	public DialogFadeInOut _FadeInOut;
	public TextMesh _TextHealthPercent;
	public GUILineRenderer _LineToShip;
	public Renderer _RendererHealthBar;

	private Material m_COMaterialEnergyLeft;

	private Enemy m_coEnemy;
	private Transform m_coEnemyPanelTransform;
	private Vector3 m_vEnemyPanelPosition;
	private Color m_vColorInitHealthText;
	private Color m_colorHealthWarning;

	private Transform m_COTransform;
	private Transform m_COTransformLineToShip;

	/// <summary>
	/// The depth is captured in Awake and forced onto every projected position, so the panel stays
	/// on one plane in front of the GUI camera.
	/// </summary>
	private float m_fPosZ;
	private float m_fHealthPercent = 100f;
	private Vector3 m_vLocalOffset = Vector3.zero;
	private float m_fPositionLerp = 0.9f;
	private float m_fMinHealthPercentToAlwaysShow = 50;
	private float m_fMinHealthPercentToBlink = 25;
	private float m_fActiveTime = 2f;
	private bool m_bDestroyAfterEnemyDestroyed = true;
	
	private List<GUILineRenderer.GUILinePoint> m_LinePoints = new List<GUILineRenderer.GUILinePoint>();

	/// <summary>
	/// On a hidden-to-shown change, the eased anchor is reset to the pivot's current position
	/// before projecting, so the panel appears on the enemy rather than easing in from its last
	/// position.
	/// </summary>
	public bool Visible
	{
		set
		{
			// Si la voy a mostrar ahora --> actualizo la posición
			if (value && !_FadeInOut.Visible)
			{
				m_vEnemyPanelPosition = m_coEnemyPanelTransform.position;
				m_COTransform.position = UpdatePosition(m_vEnemyPanelPosition + m_vLocalOffset);
			}
			_FadeInOut.Visible = value;	
		}
		
		get
		{
			return _FadeInOut.Visible;
		}
	}
	
	public event System.Action<Enemy, EnemyPanelGUI> EventPanelReleased; // Se dispara cuando el panel se destruye o se libera por la pool

	private void Awake()
	{
		m_COTransform = transform;
		// Read before anything moves the transform, so the stored depth is the prefab's placement.
		m_fPosZ = m_COTransform.position.z;
		m_COTransformLineToShip =_LineToShip.transform;
		m_COTransform.parent = null;

		m_vColorInitHealthText = _TextHealthPercent.color;
		m_LinePoints.Add(new GUILineRenderer.GUILinePoint(Vector3.zero, 1));
		m_LinePoints.Add(new GUILineRenderer.GUILinePoint(Vector3.zero, 1));
		
		m_COMaterialEnergyLeft = _RendererHealthBar.material;
		
		// Game over is the only subscription held for the panel's whole life; enemy events are
		// subscribed only while an enemy is attached.
		Stage.EventGameOver += EvGameOver;
	}

	private void OnDestroy()
	{
		UnregisterEvents();
		m_coEnemy = null;
		m_coEnemyPanelTransform = null;
		Stage.EventGameOver -= EvGameOver;
	}

	private void LateUpdate()
	{
		if(m_coEnemy && m_coEnemyPanelTransform) //a veces la linea muestra un warning y el punto de anclado se mueve por perspectiva
		{
			// The offset is read again every frame, so changes to the enemy's _HealthBarOffset
			// take effect while the panel is attached.
			m_vLocalOffset = m_coEnemy._HealthBarOffset;
			// Easing happens in world space before projection, with the per-frame factor
			// m_fPositionLerp times deltaTime.
			m_vEnemyPanelPosition = Vector3.Lerp(m_vEnemyPanelPosition, m_coEnemyPanelTransform.position, m_fPositionLerp * Time.deltaTime);
			
			m_COTransform.position = UpdatePosition(m_vEnemyPanelPosition + m_vLocalOffset);

			if (m_LinePoints.Count > 1)
			{
				// The world-space difference between the anchor and the line's origin goes through
				// the same camera mapping as a point, and the result becomes the line's end.
				Vector3 vDir = UpdatePosition(m_vEnemyPanelPosition - m_COTransformLineToShip.position);
				m_LinePoints[1].pos = vDir;
				_LineToShip.SetPoints(m_LinePoints);
			}
		}
		else
		{
			// With no enemy attached, or once the enemy is destroyed, a hidden panel releases
			// itself and disables itself here. A visible panel fades out first.
			EvEnemyDestroyed(m_coEnemy);
		}
	}
	
	/// <summary>
	/// Maps a point from the game camera to the GUI camera: world to screen pixels with
	/// GameCamera.CoRaycastCamera, then screen to world with the GUI camera. The z is replaced
	/// because ScreenToWorldPoint takes depth from the screen z.
	/// </summary>
	private Vector3 UpdatePosition(Vector3 vPosition)
	{
		Vector3 vScreenPos = GameCamera.CoRaycastCamera.WorldToScreenPoint(vPosition);
		vScreenPos = TSingleton<GUICamera>.singleton._GUICamera.ScreenToWorldPoint(vScreenPos);
		vScreenPos.z = m_fPosZ;
		return vScreenPos;
	}

	private void RegisterEvents()
	{
		if(m_coEnemy != null)
		{
			m_coEnemy.EventEnemyHealthChanged += EvHealthChanged;
			m_coEnemy.EventEnemyDestroyed += EvEnemyDestroyed;
		}
	}

	private void UnregisterEvents()
	{
		if(m_coEnemy != null)
		{
			m_coEnemy.EventEnemyHealthChanged -= EvHealthChanged;
			m_coEnemy.EventEnemyDestroyed -= EvEnemyDestroyed;
		}
	}
	
	/// <summary>
	/// Does nothing if the enemy is null, has _ShowHealthBar off, or has no HealthBarPivot; the
	/// panel then keeps its previous state. Otherwise it hides the panel, binds the pivot, places
	/// the panel, copies the thresholds, timing, warning colour and destroy flag, and subscribes.
	/// </summary>
	public void AttachEnemy(Enemy coEnemy, SOEnemyPanelParam soParams)
	{
		if(coEnemy != null && coEnemy._ShowHealthBar && coEnemy.HealthBarPivot)
		{
			_FadeInOut.SetVisible(false);
	
			m_coEnemy = coEnemy;
			m_coEnemyPanelTransform = coEnemy.HealthBarPivot.transform;
			m_vEnemyPanelPosition = m_coEnemyPanelTransform.position;
			m_vLocalOffset = coEnemy._HealthBarOffset;
			m_COTransform.position = UpdatePosition(m_vEnemyPanelPosition + m_vLocalOffset);

			m_fPositionLerp = soParams._PositionLerp;
			m_fMinHealthPercentToAlwaysShow = soParams._MinHealthPercentToAlwaysShow;
			m_fMinHealthPercentToBlink = soParams._MinHealthPercentToBlink;
			m_fActiveTime = soParams._ActiveTime;
			m_colorHealthWarning = soParams._ColorHealthWarning;
			m_bDestroyAfterEnemyDestroyed = soParams._DestroyAfterEnemyDestroyed;

			RegisterEvents();

			// Paired with the removal in DetachEnemy, one subscription per attach/detach.
			_FadeInOut._EvEndHiding += EvEndHiding;

			// Re-enables the panel because EvEnemyDestroyed or EvEnemyDisabled may have disabled
			// it during an earlier use.
			enabled = true;
		}
	}
	
	public void DetachEnemy()
	{
		UnregisterEvents();
		m_coEnemy = null;
		m_coEnemyPanelTransform = null;
		_FadeInOut._EvEndHiding -= EvEndHiding;
	}
	
	private void EvHealthChanged(float fCurrentHealth, float fMaxHealth)
	{
		if(fCurrentHealth > 0 & fMaxHealth > 0)
		{
			float fPercent = fCurrentHealth/fMaxHealth;
			SetHealthBar(fPercent);
			Visible = true;
			m_fHealthPercent = fPercent * 100;
			_TextHealthPercent.text = Mathf.CeilToInt(m_fHealthPercent) + "%";
			if(m_fHealthPercent <= m_fMinHealthPercentToBlink)
			{
				_TextHealthPercent.color = m_colorHealthWarning;
			}
			else
			{
				_TextHealthPercent.color = m_vColorInitHealthText;
			}
			StopAllCoroutines();
			if(CanHide()) StartCoroutine(DelayHide(m_fActiveTime));
		}
	}
	
	private void EvGameOver()
	{
		Visible = false;
		m_fHealthPercent = 0;
	}
	
	/// <summary>
	/// Visible: fades out with health zeroed, and EvEndHiding releases the panel when the fade ends
	/// if m_bDestroyAfterEnemyDestroyed is set. Hidden: releases and disables immediately.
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
			ReleasePanel();
			enabled = false;
		}
	}
	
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
			enabled = false;
		}
	}
	
	private IEnumerator DelayHide(float fTime)
	{
		if(fTime > 0)
		{
			yield return new WaitForSeconds(fTime); 
		}
		if(m_fHealthPercent > m_fMinHealthPercentToAlwaysShow)
		{
			Visible = false;
		}
	}
	
	private bool CanHide()
	{
		return m_fHealthPercent > m_fMinHealthPercentToAlwaysShow;
	}
	
	private void EvEndHiding()
	{
		if(m_fHealthPercent <= 0 && m_bDestroyAfterEnemyDestroyed)
		{
			ReleasePanel();
		}
	}
	
	private void SetHealthBar(float fPercent)
	{
		m_COMaterialEnergyLeft.mainTextureOffset = new Vector2((-0.5f)+fPercent, 0);		
	}
	
	/// <summary>
	/// The event is raised before DetachEnemy so listeners still receive the attached enemy, which
	/// is how the manager finds its dictionary entry. The manager's path also calls DetachEnemy;
	/// the second call finds a null enemy and unsubscribes nothing.
	/// </summary>
	private void ReleasePanel()
	{
		if(EventPanelReleased != null)
		{
			EventPanelReleased(m_coEnemy, this);
		}
		
		DetachEnemy();
	}
	
	private void OnDrawGizmos()
	{
		if(m_coEnemyPanelTransform)
		{
			Gizmos.DrawSphere(m_coEnemyPanelTransform.position, 0.2f);
		}
	}
}
