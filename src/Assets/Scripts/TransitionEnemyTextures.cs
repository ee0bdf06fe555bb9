/*
 * Blends an enemy's renderer from its normal textures to its destroyed ones as the parent Enemy
 * loses health. Health events set m_fTransitionTime to the fraction of health lost, and Update
 * feeds that to the material's _Transition value. Once the value reaches 0.99, or the enemy is
 * destroyed, FinishTransition swaps in the destroyed textures and disables this component.
 */
using UnityEngine;

public class TransitionEnemyTextures : MonoBehaviour
{
    public Enemy _ParentEnemy;

    private Renderer m_coRenderer;
    
    private Material m_TransitionMaterial;
    private Texture m_texDestroyedDiffuse;
    private Texture m_texDestroyedGloss;
    private bool m_bTransition;
    
    private float m_fTransitionTime;

    private Renderer CoRenderer 
    { 
        get 
        {
            if (!m_coRenderer)
            {
                m_coRenderer = GetComponent<Renderer>();
            }

            return m_coRenderer; 
        }
    }

    void Start()
    {
        RegisterEvents();

        // The destroyed textures are read from the shared material before any per-renderer copy
        // exists.
        m_texDestroyedDiffuse = CoRenderer.sharedMaterial.GetTexture("_MainTexDest");
        m_texDestroyedGloss = CoRenderer.sharedMaterial.GetTexture("_SpecMaskTexDest");
    }

    void OnDestroy()
    {
        UnregisterEvents();
    }

    void Update()
    {
        if (m_fTransitionTime < 0.99f)
        {
            if (m_fTransitionTime > 0.01f)
            {
                if (!m_bTransition)
                {
                    m_bTransition = true;
                    // Renderer.material makes a per-renderer copy, so only this enemy's look
                    // changes; this happens once, on the first value above 0.01.
                    m_TransitionMaterial = CoRenderer.material;
                    m_TransitionMaterial.EnableKeyword("TEXTURE_TRANSITION_ON");
                }

                m_TransitionMaterial.SetFloat("_Transition", m_fTransitionTime);
            }
        }
        else 
        {
            FinishTransition();
        }
    }

    void FinishTransition()
    {
        // This also runs when no copy was made yet, as when the enemy dies at full health. After
        // one pass the flag is false and the copy exists, so later calls do nothing.
        if (m_bTransition || m_TransitionMaterial == null)
        {
            m_bTransition = false;
            m_TransitionMaterial = CoRenderer.material;
            m_TransitionMaterial.DisableKeyword("TEXTURE_TRANSITION_ON");
            m_TransitionMaterial.SetTexture("_MainTex", m_texDestroyedDiffuse);
            m_TransitionMaterial.SetTexture("_SpecMaskTex", m_texDestroyedGloss);
            enabled = false;
        }
    }

    #region EventHandlers
    void EvEnemyHealthChanged(float fHealth, float fMaxHealth)
    {
        // This is the fraction of health lost: 25 of 100 health gives 0.75. Clamp01 keeps negative
        // or overfull health within 0 to 1.
        m_fTransitionTime = 1f - Mathf.Clamp01(fHealth / fMaxHealth);
    }
    
    void EvEnemyDestroyed(Enemy coEnemy)
    {
        FinishTransition();
        UnregisterEvents();
    }
    
    void EvEnemyEscaped(Enemy coEnemy)
    {
        UnregisterEvents();
    }
    #endregion

    #region Events
    void RegisterEvents()
    {
        _ParentEnemy.EventEnemyHealthChanged += EvEnemyHealthChanged;
        _ParentEnemy.EventEnemyDestroyed += EvEnemyDestroyed;
        _ParentEnemy.EventEnemyEscaped += EvEnemyEscaped;
    }

    void UnregisterEvents()
    {
        _ParentEnemy.EventEnemyHealthChanged -= EvEnemyHealthChanged;
        _ParentEnemy.EventEnemyDestroyed -= EvEnemyDestroyed;
        _ParentEnemy.EventEnemyEscaped -= EvEnemyEscaped;
    }
    
    #endregion
}
