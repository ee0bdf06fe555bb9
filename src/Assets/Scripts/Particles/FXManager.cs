/*
 * Plays particle effects and their sounds by reusing instances built up front. Awake builds one
 * inactive instance per prefab in _FxPrefabs, keyed by prefab in a dictionary for EmitFX. It also
 * builds a ring of maxEffectsPerType copies for each bullet hit effect, which HitFX cycles
 * through, while FireFX reuses the single system given for each index. ExplosionFx defers
 * dictionary prefabs to a queue that LateUpdate drains one per frame and sends any other prefab to
 * PoolManager. One flag, set from the quality settings and cleared when the stage summary
 * animation starts, gates every hit, fire and emit call.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class FXManager : TSingleton<FXManager>
{
    /// <summary>
    /// One reusable instance of a prefab, with the first particle system found under it and the
    /// sound prefabs taken from its SfxStage components.
    /// </summary>
    [Serializable]
    public class FxNode
    {
        public ParticleSystem _ParticleSystem;
        public GameObject _Fx;
        public GameObject[] _SfxList;
    }

    /// <summary>
    /// A deferred ExplosionFx request waiting in m_vFxQueue.
    /// </summary>
    [Serializable]
    public class ExplosionFxNode
    {
        public GameObject _Prefab;
        public Quaternion _Rotation;
        public Vector3 _Position;
    }

    /// <summary>
    /// Fixed-size pool of clones of one prefab, each switched off again after _LifeTime seconds;
    /// Init must run before Update or Launch.
    /// </summary>
    [Serializable]
    public class PoolNode
    {
        [Serializable]
        public class PoolObject
        {
            public GameObject _Fx;
            public float _Timer;
            public ParticleSystem[] _ParticleSystems;
        }

        public GameObject _FxPrefab;
        public int _PoolSize = 20;
        public float _LifeTime;

        PoolObject[] m_tObjects = null;

        public void Init(Transform coTransform)
        {
            m_tObjects = new PoolObject[_PoolSize];

            // A throwaway template is built inactive and stripped, so every clone starts inactive
            // and without MrSelfdestruct components.
            GameObject tempGameObject = Instantiate(_FxPrefab, coTransform);
            tempGameObject.SetActive(false);

            MrSelfdestruct[] tempSelfDestruct = tempGameObject.GetComponentsInChildren<MrSelfdestruct>(true);
            float particleTime = 0.0f;
            for (int i = 0; i < tempSelfDestruct.Length; ++i)
            {
                // The lifetime is taken from the longest KillDelay only when none is configured,
                // e.g. delays of 1.5 and 2 give 2, while a set _LifeTime of 3 is kept as is.
                if (_LifeTime <= 0.01f)
                {
                    particleTime = Mathf.Max(particleTime, tempSelfDestruct[i].KillDelay);
                }
                // DestroyImmediate removes the component before the cloning below, whereas the
                // deferred Destroy would leave it on every copy.
                DestroyImmediate(tempSelfDestruct[i]);
            }

            _LifeTime = Mathf.Max(particleTime, _LifeTime);

            for (int i = 0; i < _PoolSize; ++i)
            {
                m_tObjects[i] = new PoolObject();
                m_tObjects[i]._Fx = Instantiate(tempGameObject, coTransform);
                m_tObjects[i]._ParticleSystems = m_tObjects[i]._Fx.GetComponentsInChildren<ParticleSystem>(true);
                m_tObjects[i]._Fx.name = "po_" + _FxPrefab.name;
                m_tObjects[i]._Timer = 0;
            }

            Destroy(tempGameObject);
        }

        public void Update(float fDeltaTime)
        {
            for (int i = 0; i < _PoolSize; ++i)
            {
                // Only running clones count down, and each is deactivated on the frame its timer
                // reaches zero.
                if (m_tObjects[i]._Timer > 0.0f)
                {
                    m_tObjects[i]._Timer -= fDeltaTime;
                    if (m_tObjects[i]._Timer <= 0)
                    {
                        m_tObjects[i]._Fx.SetActive(false);
                    }
                }
            }
        }

        public void Launch(Vector3 vPosition, Quaternion qRotation)
        {
            // Slot 0 always holds the least recently launched clone, which is reused even if it is
            // still playing.
            PoolObject tempObject = m_tObjects[0];
            tempObject._Timer = _LifeTime;
            tempObject._Fx.transform.position = vPosition;
            tempObject._Fx.transform.rotation = qRotation;
            tempObject._Fx.SetActive(true);

            if (tempObject._ParticleSystems != null)
            {
                for (int i = 0, len = tempObject._ParticleSystems.Length; i < len; ++i)
                {
                    tempObject._ParticleSystems[i].Play();
                }
            }

            // Rotates that clone to the back, e.g. [A,B,C] becomes [B,C,A], keeping the oldest at
            // the front.
            for (int i = 0; i < _PoolSize - 1; ++i)
            {
                m_tObjects[i] = m_tObjects[i + 1];
            }
            m_tObjects[_PoolSize - 1] = tempObject;
        }
    }

    // Indices in _BulletHitEffects of the effects called by name
    public enum EHitImpactFX
    {
        PlayerShieldExplode = 17
    }

    /// <summary>
    /// Hit effect definitions; each index is also the row of the hit pool and the index that HitFX
    /// takes.
    /// </summary>
    public FxNode[] _BulletHitEffects;

    /// <summary>
    /// Hit pool with one row per effect type and one column per slot, while bulletHitFxIdx holds
    /// each row's next slot.
    /// </summary>
    GameObject[,] bulletHitLists;
    int[] bulletHitFxIdx;

    /// <summary>
    /// Must keep its Awake value, since GetFromPool wraps slots by the current value while the pool
    /// was sized with the old one.
    /// </summary>
    public int maxEffectsPerType = 5;

    GameObject poolParent;

    public ParticleSystem[] _BulletFireEffects;

    public GameObject[] _FxPrefabs;
    Transform m_COTransform;

    bool m_bEnableHitFx = true;

    /// <summary>
    /// Keys are the prefabs from _FxPrefabs, and only these are accepted by EmitFX and queued by
    /// ExplosionFx.
    /// </summary>
    Dictionary<GameObject, FxNode> m_vDictionaryFx = new Dictionary<GameObject, FxNode>();
    List<ExplosionFxNode> m_vFxQueue = new List<ExplosionFxNode>();

    protected override void Awake()
    {
        base.Awake();

        // Only the instance that singleton refers to builds the pools and subscribes to events,
        // and OnDestroy unsubscribes under the same test.
        if (this == singleton)
        {
            m_COTransform = transform;
            for (int i = 0; i < _FxPrefabs.Length; ++i)
            {
                m_vDictionaryFx.Add(_FxPrefabs[i], CreateFxNode(_FxPrefabs[i]));
            }

            poolParent = new GameObject();
            poolParent.transform.parent = transform;
            poolParent.name = "FXPool";

            bulletHitLists = new GameObject[_BulletHitEffects.Length, maxEffectsPerType];
            bulletHitFxIdx = new int[_BulletHitEffects.Length];

            for (int j = 0; j < _BulletHitEffects.Length; ++j)
            {
                for (int i = 0; i < maxEffectsPerType; ++i)
                {
                    // Copies are parked inactive under the FXPool object until HitFX takes them.
                    GameObject tempGameObject = Instantiate(_BulletHitEffects[j]._ParticleSystem.gameObject);
                    bulletHitLists[j, i] = tempGameObject;
                    tempGameObject.transform.parent = poolParent.transform;
                    tempGameObject.SetActive(false);
                }
            }

            Bonus.EventCollected += EvCollectedBonus;
            DialogConsoleStageSummary.EventStartAnimation += EvSummaryStartAnimation;

            // With no selected quality the flag keeps its default of true.
            if (QualityManager._Selected != null)
            {
                m_bEnableHitFx = QualityManager._Selected.EnableHitFx;
            }
        }
    }

    protected override void OnDestroy()
    {
        if (this == singleton)
        {
            Bonus.EventCollected -= EvCollectedBonus;
            DialogConsoleStageSummary.EventStartAnimation -= EvSummaryStartAnimation;
        }

        base.OnDestroy();
    }

    public void PlaySfx(GameObject[] sfxList, Vector3 position)
    {
        if (sfxList != null && sfxList.Length > 0)
        {
            // A single entry skips the random pick; otherwise Random.Range with an int maximum
            // excludes that maximum, so any index from 0 to Length-1 can play.
            if (sfxList.Length == 1)
            {
                SfxManager.singleton.Play(sfxList[0], position);
            }
            else
            {
                int randomIndex = UnityEngine.Random.Range(0, sfxList.Length);
                SfxManager.singleton.Play(sfxList[randomIndex], position);
            }
        }
    }

    public void HitFxAtPlayerPosition(int fxIndex)
    {
        HitFX(fxIndex, Player.singleton.Position);
    }

    public void HitFX(int fxIndex, Vector3 position)
    {
        if (m_bEnableHitFx && fxIndex < _BulletHitEffects.Length)
        {
            // Up to maxEffectsPerType hits of one type can show at once, and the next hit restarts
            // the oldest.
            GameObject tempGameObject = GetFromPool(fxIndex);
            ParticleSystem tempSystem = tempGameObject.GetComponent<ParticleSystem>();
            // The off and on toggle around the move lets a reused copy restart at the new position
            // before Play.
            tempGameObject.SetActive(false);
            tempGameObject.transform.position = position;
            tempGameObject.SetActive(true);
            tempSystem.Play();
            PlaySfx(_BulletHitEffects[fxIndex]._SfxList, position);
        }
    }

    public void HitFX(int fxIndex, Bullet bullet, bool bPlaySfx = true)
    {
        if (m_bEnableHitFx && fxIndex < _BulletHitEffects.Length)
        {
            GameObject tempGameObject = GetFromPool(fxIndex);
            ParticleSystem tempSystem = tempGameObject.GetComponent<ParticleSystem>();
            tempGameObject.SetActive(false);
            tempGameObject.transform.position = bullet.transform.position;
            tempGameObject.transform.rotation = bullet.transform.rotation;
            tempGameObject.SetActive(true);
            tempSystem.Play();

            if (bPlaySfx)
            {
                PlaySfx(_BulletHitEffects[fxIndex]._SfxList, bullet.Position);
            }
        }
    }

    GameObject GetFromPool(int poolIndex)
    {
        // Round robin per type, e.g. with 5 slots a cursor at 4 returns slot 4 and wraps to 0.
        int freeIndex = bulletHitFxIdx[poolIndex];
        GameObject tempGameObject = bulletHitLists[poolIndex, freeIndex];
        bulletHitFxIdx[poolIndex] = (bulletHitFxIdx[poolIndex] + 1) % maxEffectsPerType;
        return tempGameObject;
    }

    public void FireFX(int fxIndex, Vector3 position, Quaternion rotation)
    {
        if (m_bEnableHitFx && fxIndex < _BulletFireEffects.Length)
        {
            // The effect has one instance, so a new call cuts off the previous flash and moves it
            // here.
            _BulletFireEffects[fxIndex].gameObject.SetActive(false);
            _BulletFireEffects[fxIndex].transform.position = position;
            _BulletFireEffects[fxIndex].transform.rotation = rotation;
            _BulletFireEffects[fxIndex].gameObject.SetActive(true);
            _BulletFireEffects[fxIndex].Play();
        }
    }

    public void EmitFX(GameObject goPrefab, Vector3 vPosition)
    {
        // Prefabs not registered in Awake are ignored, as are all calls once the flag is cleared.
        if (m_bEnableHitFx && goPrefab != null && m_vDictionaryFx.ContainsKey(goPrefab))
        {
            if (m_vDictionaryFx[goPrefab] == null)
            {
                m_vDictionaryFx[goPrefab] = CreateFxNode(goPrefab);
            }

            GameObject fx = m_vDictionaryFx[goPrefab]._Fx;
            // Each prefab has one instance, so repeated calls move the same effect and replay it;
            // this overload keeps its current rotation.
            if (!fx.activeSelf)
            {
                fx.SetActive(true);
            }

            m_vDictionaryFx[goPrefab]._Fx.transform.position = vPosition;
            m_vDictionaryFx[goPrefab]._ParticleSystem.Play();
            PlaySfx(m_vDictionaryFx[goPrefab]._SfxList, vPosition);
        }
    }

    public void EmitFX(GameObject goPrefab, Vector3 vPosition, Quaternion qRotation)
    {
        if (m_bEnableHitFx && goPrefab != null && m_vDictionaryFx.ContainsKey(goPrefab))
        {
            if (m_vDictionaryFx[goPrefab] == null)
            {
                m_vDictionaryFx[goPrefab] = CreateFxNode(goPrefab);
            }

            GameObject fx = m_vDictionaryFx[goPrefab]._Fx;
            if (!fx.activeSelf)
            {
                fx.SetActive(true);
            }

            fx.transform.position = vPosition;
            fx.transform.rotation = qRotation;
            m_vDictionaryFx[goPrefab]._ParticleSystem.Play();
            PlaySfx(m_vDictionaryFx[goPrefab]._SfxList, vPosition);
        }
    }

    private void EvCollectedBonus(Bonus coBonus)
    {
        if (coBonus._PrefabFxOnCollected != null)
        {
            EmitFX(coBonus._PrefabFxOnCollected, coBonus.Position);
        }
    }

    private void EvSummaryStartAnimation()
    {
        // Nothing in this class sets the flag back, so hit, fire and emit effects stay off for the
        // rest of this manager's life.
        m_bEnableHitFx = false;
    }

    /// <summary>
    /// Enabling starts each child system that is not already playing and then activates the object,
    /// while disabling only deactivates it; a null object does nothing.
    /// </summary>
    public static void SetFxEnabled(bool bEnabled, GameObject goFX)
    {
        if (goFX != null)
        {
            if (bEnabled)
            {
                ParticleSystem[] tSystems = goFX.GetComponentsInChildren<ParticleSystem>();
                for (int i = 0; i < tSystems.Length; ++i)
                {
                    if (!tSystems[i].isPlaying)
                    {
                        tSystems[i].Play();
                    }
                }
            }

            goFX.SetActive(bEnabled);
        }
    }

    public void ExplosionFx(GameObject goPrefab, Vector3 vPosition, Quaternion qRotation)
    {
        // Registered prefabs are queued and played by LateUpdate, still subject to the enable flag
        // at that time, while others are created through PoolManager immediately.
        if (m_vDictionaryFx.ContainsKey(goPrefab))
        {
            FXManager.ExplosionFxNode tempNode = new FXManager.ExplosionFxNode();
            tempNode._Position = vPosition;
            tempNode._Rotation = qRotation;
            tempNode._Prefab = goPrefab;
            m_vFxQueue.Add(tempNode);
        }
        else
        {
            PoolManager.Create(goPrefab, vPosition, qRotation,
                               PoolManager.ePoolObjectType.Default);
        }
    }

    /// <summary>
    /// Builds the instance under this manager's transform and leaves it inactive until EmitFX
    /// activates it. Sounds come only from SfxStage components on the root, and _SfxList stays null
    /// when there are none, which PlaySfx skips.
    /// </summary>
    FxNode CreateFxNode(GameObject coPrefab)
    {
        FxNode tempNode = new FxNode();
        GameObject fx = Instantiate<GameObject>(coPrefab, m_COTransform);
        fx.name = "po_" + coPrefab.name;
        tempNode._Fx = fx;
        tempNode._ParticleSystem = fx.GetComponentInChildren<ParticleSystem>();
        SfxStage[] tempSfx = fx.GetComponents<SfxStage>();
        if (tempSfx != null && tempSfx.Length > 0)
        {
            tempNode._SfxList = new GameObject[tempSfx.Length];
            for (int i = 0; i < tempSfx.Length; ++i)
            {
                tempNode._SfxList[i] = tempSfx[i]._SfxPrefab;
            }
        }

        fx.SetActive(false);
        return tempNode;
    }

    private void LateUpdate()
    {
        // One request per frame, so five explosions queued together play over five frames, each
        // moving the same instance if they share a prefab.
        if (m_vFxQueue.Count > 0)
        {
            EmitFX(m_vFxQueue[0]._Prefab, m_vFxQueue[0]._Position,
                   m_vFxQueue[0]._Rotation);
            m_vFxQueue.RemoveAt(0);
        }
    }
}
