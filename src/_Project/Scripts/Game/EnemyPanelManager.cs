/*
 * Keeps a pool of EnemyPanelGUI instances. Start creates 20 inactive children, and each enemy that
 * raises the static enabled event with _ShowHealthBar set receives one, recorded in an
 * enemy-to-panel dictionary. A panel returns to the free list when its enemy raises its disabled
 * event or when the panel raises EventPanelReleased; both routes end in DeactivatePanel. GetPanel
 * grows the pool when the free list is empty, and the manager never destroys panels.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyPanelManager : MonoBehaviour
{
	public EnemyPanelGUI _EnemyPanelPrefab;
	public SOEnemyPanelParam _DefaultPanelParams;

	private const int POOL_SIZE = 20;
	
	private Dictionary<Enemy, EnemyPanelGUI> m_vEnemiesDict = new Dictionary<Enemy, EnemyPanelGUI>();
	private List<EnemyPanelGUI> m_vFreePanels = new List<EnemyPanelGUI>();
	
	private void Start()
	{
		Enemy.EventEnemyEnabled += EvEnemyEnabled;
		
		// Creo los paneles iniciales
		for(int i = 0; i < POOL_SIZE; i++)
		{
			m_vFreePanels.Add(CreatePanel());
		}
	}
	
	void OnDestroy()
	{
		Enemy.EventEnemyEnabled -= EvEnemyEnabled;
	}
	
	private void Update()
	{
		// Actualizo los paneles
		Dictionary<Enemy, EnemyPanelGUI>.Enumerator iter = m_vEnemiesDict.GetEnumerator();
		while(iter.MoveNext())
		{
			UpdatePanel(iter.Current.Key, iter.Current.Value);
		}
	}
	
	private void UpdatePanel(Enemy coEnemy, EnemyPanelGUI coPanel)
	{
	}
	
	private void DeactivatePanel(EnemyPanelGUI coPanel)
	{
		// The Contains check keeps one panel from being queued twice: a release with an enemy goes
		// through EvEnemyDisabled and then DeactivatePanel, and a later event could return the
		// same panel again.
		if(coPanel != null && coPanel.gameObject != null && !m_vFreePanels.Contains(coPanel))
		{
			coPanel.DetachEnemy();
			coPanel.gameObject.SetActive(false);
			m_vFreePanels.Add(coPanel);
		}
	}
	
	private EnemyPanelGUI CreatePanel()
	{
		// Every panel, including ones made when the pool grows, is subscribed to
		// EventPanelReleased here, so all routes back to the free list reach this manager.
		EnemyPanelGUI coPanel = (EnemyPanelGUI)Instantiate(_EnemyPanelPrefab, transform.position, Quaternion.identity);
		coPanel.gameObject.SetActive(false);
		coPanel.transform.parent = transform;
		coPanel.name = "Enemy Panel";
		coPanel.EventPanelReleased += EvPanelReleased;
		return coPanel;
	}
	
	private EnemyPanelGUI GetPanel()
	{
		EnemyPanelGUI coReturnPanel = null;
		if(m_vFreePanels.Count > 0)
		{
			coReturnPanel = m_vFreePanels[0];
			m_vFreePanels.RemoveAt(0);
		}
		else //Aumentar pool
		{
			coReturnPanel = CreatePanel();
		}
		return coReturnPanel;
	}
	
	private void EvEnemyEnabled(Enemy coEnemy)
	{
		// Repeated enabled events for an enemy that already has a panel are ignored.
		if(coEnemy != null && coEnemy._ShowHealthBar && !m_vEnemiesDict.ContainsKey(coEnemy))
		{
			EnemyPanelGUI coPanel = GetPanel();
			m_vEnemiesDict.Add(coEnemy, coPanel);
				
			// Per-enemy custom parameters win over _DefaultPanelParams.
			SOEnemyPanelParam soParams = coEnemy._HealthBarCustomParams != null ? coEnemy._HealthBarCustomParams : _DefaultPanelParams;
			coPanel.AttachEnemy(coEnemy, soParams);
		
			coEnemy.EventEnemyDisabled += EvEnemyDisabled;
			coPanel.gameObject.SetActive(true);
		}
	}

	private void EvEnemyDisabled(Enemy coEnemy)
	{
		if(coEnemy != null && m_vEnemiesDict.ContainsKey(coEnemy))
		{
			coEnemy.EventEnemyDisabled -= EvEnemyDisabled;
			
			EnemyPanelGUI coPanel = m_vEnemiesDict[coEnemy];
			DeactivatePanel(coPanel);
			// The entry is removed only after the panel is detached and pooled.
			m_vEnemiesDict.Remove(coEnemy);
		}
	}
	
	private void EvPanelReleased(Enemy coEnemy, EnemyPanelGUI coEnemyPanel)//Un panel se libera cuando se destruye o se queda libre en la pool
	{
		// A release that still carries an enemy takes the same path as that enemy's disable, which
		// also clears the dictionary entry.
		if(coEnemy != null)
		{
			EvEnemyDisabled(coEnemy);
		}
		else //Si es destruido no ha sido desactivado y hay que añadirlo al array
		{
			DeactivatePanel(coEnemyPanel);
		}
	}
}
