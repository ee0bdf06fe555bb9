/*
 * Shows the combined health of several enemies as one bar, parented to the GUI camera at the top
 * centre of the screen. Start sums the listed enemies' health as the maximum and subscribes to
 * their events. Each health change re-sums the total. Each destruction unsubscribes and removes
 * that enemy; once none remain, the bar empties, plays Hide and is destroyed two seconds later.
 */
using UnityEngine;
using System.Collections.Generic;

public class TotalBossHealthBar : MonoBehaviour 
{
    public Transform _HealthBarVariable;
    public List<Enemy> _Enemies = new List<Enemy>();
    public Animator _Anim;

    private float m_fCurrentTotalHealth = 0.0f;
    private float m_fMaxTotalHealth = 0.0f;

    void Start()
    {
        transform.parent = TSingleton<GUICamera>.singleton._GUICamera.transform;
        // Places the bar at the top centre of the screen, on the GUI camera's near clip plane.
        transform.position = TSingleton<GUICamera>.singleton._GUICamera.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, Screen.height, TSingleton<GUICamera>.singleton._GUICamera.nearClipPlane));

        RegisterEvents();

        foreach(Enemy elem in _Enemies)
        {
            m_fCurrentTotalHealth += elem.health;
        }

        m_fMaxTotalHealth = m_fCurrentTotalHealth;
    }

    void OnDestroy()
    {
        UnregisterEvents();
    }

    private void UpdateHealth()
    {
        m_fCurrentTotalHealth = 0.0f;

        foreach(Enemy elem in _Enemies)
        {
            m_fCurrentTotalHealth += elem.health;
        }

        // The bar's x scale is the current total over the starting total, e.g. 150 of 400 gives
        // 0.375.
        _HealthBarVariable.localScale = new Vector3(m_fCurrentTotalHealth / m_fMaxTotalHealth , 1.0f, 1.0f);
    }

    private void EvEnemyHealthChanged(float health, float maxHealth)
    {
        UpdateHealth();
    }

    private void EvEnemyDestroyed(Enemy coEnemy)
    {
        foreach(Enemy enemy in _Enemies) 
        {
            if(enemy != null && enemy == coEnemy)
            {
                enemy.EventEnemyHealthChanged -= EvEnemyHealthChanged;
                enemy.EventEnemyDestroyed -= EvEnemyDestroyed;

                // Removing during the foreach is only allowed because the loop breaks immediately
                // afterwards.
                _Enemies.Remove(enemy);
                break;
            }
        }

        if(_Enemies.Count == 0)
        {
            _HealthBarVariable.localScale = new Vector3(0.0f ,1.0f, 1.0f);
            _Anim.SetTrigger("Hide");
            Destroy(gameObject, 2.0f);
        }
        else
        {
            UpdateHealth();
        }
    }

    private void RegisterEvents()
    {
        foreach(Enemy enemy in _Enemies) 
        {
            if(enemy != null)
            {
                enemy.EventEnemyHealthChanged += EvEnemyHealthChanged;
                enemy.EventEnemyDestroyed += EvEnemyDestroyed;
            }
        }
    }

    private void UnregisterEvents()
    {
        foreach(Enemy enemy in _Enemies) 
        {
            if(enemy != null)
            {
                enemy.EventEnemyHealthChanged -= EvEnemyHealthChanged;
                enemy.EventEnemyDestroyed -= EvEnemyDestroyed;
            }
        }
    }

}
