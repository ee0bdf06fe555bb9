/*
 * Spawns one wave of enemies along a shared trajectory as the camera approaches, and scores the
 * wave when all its enemies are destroyed. Start adjusts the wave's position, builds the
 * Trajektoria from the Trajectory text asset and may pre-create inactive enemies. Update starts
 * spawning when the camera comes within range and releases one enemy per interval, configuring
 * each one and registering it with this wave. onUnitDestroyedByPlayer and onUnitEscaped take kill
 * and escape reports, getTrajectoryDelta gives how far the camera has moved since the glue
 * baseline, and Reset restores spawn state so the wave can run again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class Wave : MonoBehaviour
{
  public GameObject EnemyPrefab;
  public TextAsset Trajectory = null;
  public int EnemiesNo = 1;

  public bool _IgnoreNightmareNumberIncrease = false;

  public int EnemiesNumber
  {
    get
    {
      // Nightmare adds a rounded-up fraction to waves with more than one enemy. With EnemiesNo 4
      // and _NightmareExtraEnemiesPerWave 0.3, ceil(1.2) gives 2 extra, so the wave has 6.
      // Single-enemy waves and waves with _IgnoreNightmareNumberIncrease keep EnemiesNo.
      if (GameSettings.SelectedDifficulty == EGameDifficulty.Nightmare && EnemiesNo > 1 && !_IgnoreNightmareNumberIncrease)
      {
        return EnemiesNo + Mathf.CeilToInt(TSingleton<GlobalGameData>.singleton._NightmareExtraEnemiesPerWave * EnemiesNo);
      }
      return EnemiesNo;
    }
  }

  /// <summary>
  /// Applies the same Nightmare rule as EnemiesNumber, but for a given difficulty instead of the
  /// selected one.
  /// </summary>
  public int EnemiesNumberForDifficulty(EGameDifficulty diff)
  {
    if (diff == EGameDifficulty.Nightmare && EnemiesNo > 1 && !_IgnoreNightmareNumberIncrease)
    {
      return EnemiesNo + Mathf.CeilToInt(TSingleton<GlobalGameData>.singleton._NightmareExtraEnemiesPerWave * EnemiesNo);
    }
    return EnemiesNo;
  }

  public float SpawnTime = 1.5f;
  public float SpawnDistance = 5f;
  public bool PrzyklejonaDoEkranu = true;
  public bool PrzyklejonaDoEkranuPoSmierci = false;
  public bool UseGlobalPlaneSpeedMultipier;
  public float DelayPrzeklejenia = 2f;
  public float DelayPrzeklejeniaAspect = 0f;
  public bool ZostawiaBonus = false;
  public eBonusType BonusType = eBonusType.WeaponDoubleShoot;
  public int points = 100;
  public float BlokadaRuchPoSciezce = 0.0f;
  public bool BlokujRotacje = false;
  public bool _Beczka = false;
  public GameObject ActivateOnFirstSpawn;
  public AnimationCurve Przechyl;
  [Range(-2f, 2f)]
  public float _SilaPrzechylu = 1f;
  public bool _BlockWrecks = false;
  public AnimationCurve Wysokosc;

  /// <summary>
  /// Pre-creating enemies is tied to UseGlobalPlaneSpeedMultipier. InstantiateEnemies and the spawn
  /// step in Update both branch on this value, so the pre-made list and its use stay in step.
  /// </summary>
  private bool InstantiateEnemiesOnStart
  {
    get
    {
      return UseGlobalPlaneSpeedMultipier;
    }
  }

  public bool KorektaDelayPrzyklejania = false;
  public bool KorektaPredkosciTrajektori = false;
  private float m_fSpeedMultiplier = 1.0f;
  public Action<GameObject> onSpawn;

  [Tooltip("Przesuniecie Wava gdy level juz byl skonczony.\nWprowadzone zeby bossy wylatywaly wczesniej gdy nie ma dialogu")]
  public float _CompletedLevelOffset = 0.0f;

  public int _AvatarID = 0;

  public int _ViewDistance = 32;
  private int m_nViewDistance = 32;

  [Range(0.0f, 1.0f)]
  public float _Podglad = 0.0f;
  public bool _ShowGhostPreview = false;

  private bool spawn_active = false;
  private int enemies_to_spawn;
  private int enemies_destroyed = 0;
  private int m_nNumEnemiesDestroyedByEnergyShield = 0;
  private float spawn_timer = 0.0f;
  private Vector3 spawn_begin_position;
  private bool wave_no_perfect = false;
  private bool m_bGlued;
  private int m_nBonusIdx;
  private float m_fSpawnOffset;
  private List<GameObject> m_Enemies = new List<GameObject>();
  private bool wave_spawned = false;
  private float delay_przyklejenia_timer = 0.0f;
  private Trajektoria trajektoria = null;
  public Trajektoria.eTrajectoryWrapMode trajectoryWrapMode;
  private Transform m_COTransform;
  private Vector3 m_vTrajectoryScale = Vector3.one;
  private int fast_pos;
  private GameObject m_Ghost;
  private Transform m_GhostModel;

  void Start()
  {
    m_COTransform = transform;
    // The offset applies only when the avatar for _AvatarID cannot be shown. It moves the wave
    // along z before anything reads its position.
    if (_CompletedLevelOffset != 0.0f && !RadioAvatarManager.singleton._Avatars[_AvatarID].CanBeShown())
    {
      Vector3 position = m_COTransform.position;
      position.z += _CompletedLevelOffset;
      m_COTransform.position = position;
    }

    spawn_active = false;
    enemies_to_spawn = EnemiesNumber;
    spawn_timer = 0.5f;
    m_fSpawnOffset = GameCamera.GetFastPosOffset(m_COTransform.position);

    // In landscape mode a screen-glued wave gets a scaled trajectory, a scaled start x and a start
    // pulled back along z. This must happen before the trajectory is built, because the trajectory
    // takes the current position as its root.
    if (GameSettings.LandscapeMode && PrzyklejonaDoEkranu)
    {
      m_vTrajectoryScale = TSingleton<GlobalGameData>.singleton._LandscapeModeTrajectoryScale;

      Vector3 spawn = m_COTransform.position;
      spawn.x *= TSingleton<GlobalGameData>.singleton._LandscapeModeTrajectoryStartPositionScale;
      spawn.z -= TSingleton<GlobalGameData>.singleton._LandscapeModeTrajectoryStartOffset;
      m_COTransform.position = spawn;
    }

    if (Trajectory != null)
    {
      trajektoria = new Trajektoria(Trajectory.text, m_COTransform.position, m_COTransform, m_vTrajectoryScale);
    }
    else
    {
      trajektoria = null;
    }
    
    SetupDelayPrzyklejania();
    fast_pos = TSingleton<GameCamera>.singleton.DistanceToFastPos(m_COTransform.position.z);
    m_bGlued = PrzyklejonaDoEkranu;

    Stage.EventStartGame += EvStartGame;
    Stage.EventGameOver += EvGameOver;
    Stage.EventStageCompleted += EvGameCompleted;

    InstantiateEnemies();

    if (ZostawiaBonus)
    {
      // A double-shot bonus is swapped for single shot. The bonus goes to the enemy whose
      // remaining count after its own spawn equals m_nBonusIdx, which is picked from 0 up to
      // EnemiesNumber minus one.
      if (BonusType == eBonusType.WeaponDoubleShoot)
      {
        BonusType = eBonusType.WeaponSingleShoot;
      }

      m_nBonusIdx = UnityEngine.Random.Range(0, EnemiesNumber);
    }

    if (GameSettings.SelectedStage == 0)
    {
      m_nViewDistance = 50;
    }

    // The view distance is at least 32, or at least 50 on stage 0.
    m_nViewDistance = Mathf.Max(_ViewDistance, m_nViewDistance);
  }

  public void Reset()
  {
    // Relies on m_COTransform having been set by Start. It clears every spawn and kill counter and
    // rebuilds the trajectory so the wave can play again.
    fast_pos = TSingleton<GameCamera>.singleton.DistanceToFastPos(m_COTransform.position.z);
    SetupDelayPrzyklejania();
    enemies_to_spawn = EnemiesNumber;
    spawn_active = false;
    wave_spawned = false;
    enemies_destroyed = 0;
    m_nNumEnemiesDestroyedByEnergyShield = 0;
    if (Trajectory != null)
    {
      trajektoria = new Trajektoria(Trajectory.text, transform.position, transform, m_vTrajectoryScale);
    }
    else
    {
      trajektoria = null;
    }
    // Destroy is deferred to the end of the frame, so the child count stays fixed while this loop
    // runs. The loop removes both pre-made and spawned enemies parented to the wave.
    for (int n = 0; n != m_COTransform.childCount; n++)
    {
      Transform cr = m_COTransform.GetChild(n);
      GameObject.Destroy(cr.gameObject);
    }
    m_Enemies.Clear();
    InstantiateEnemies();
  }

  // The wave's enemies made ahead, inactive, when it does not make them as it spawns
  private void InstantiateEnemies()
  {
    if (!GameSettings.IsSelectedTournamentStage && InstantiateEnemiesOnStart)
    {
      for (int i = 0; i < enemies_to_spawn; ++i)
      {
        GameObject cObj = UnityEngine.Object.Instantiate(EnemyPrefab) as GameObject;
        cObj.SetActive(false);
        cObj.transform.parent = m_COTransform;
        m_Enemies.Add(cObj);
      }
    }
  }

  private void SetupDelayPrzyklejania()
  {
    // When the aspect delay is larger, the delay is blended by height over width. A ratio of 1.33
    // or less gives DelayPrzeklejeniaAspect, and 1.77 or more gives DelayPrzeklejenia. For
    // example, delays of 2 and 4 at a ratio of 1.55 give a blend factor of 0.5 and a delay of 3.
    if (DelayPrzeklejeniaAspect > DelayPrzeklejenia)
    {
      float fAspectLerp = 1.0f - Mathf.InverseLerp(1.33f, 1.77f, (float)Screen.height / (float)Screen.width);

      delay_przyklejenia_timer = Mathf.Lerp(DelayPrzeklejenia, DelayPrzeklejeniaAspect, fAspectLerp);
    }
    else
    {
      delay_przyklejenia_timer = DelayPrzeklejenia;
    }
  }

  void OnEnable()
  {
    if (Application.isPlaying)
    {
      // m_COTransform is null until Start runs, so the first enable skips this. Later enables
      // re-sync the fast position and the trajectory root with the current position.
      if (m_COTransform)
      {
        fast_pos = TSingleton<GameCamera>.singleton.DistanceToFastPos(m_COTransform.position.z);
      }

      if (trajektoria != null)
      {
        Vector3 spawn = transform.position;
        trajektoria.setRootPosition(spawn);
      }
    }
  }

  void OnDestroy()
  {
    Stage.EventStartGame -= EvStartGame;
    Stage.EventGameOver -= EvGameOver;
    Stage.EventStageCompleted -= EvGameCompleted;
  }

  void Update()
  {
    // In the editor outside play mode, Update only rebuilds the trajectory after the transform
    // moves, so the gizmos follow it.
    if (Application.isEditor && !Application.isPlaying)
    {
      if (transform.hasChanged && Trajectory != null)
      {
        trajektoria = new Trajektoria(Trajectory.text, transform.position, transform, m_vTrajectoryScale);
      }
      return;
    }

    // Waves farther ahead than the view distance, measured in fast-position units, skip all
    // spawning work.
    int distance = fast_pos - TSingleton<GameCamera>.singleton.FastPos;
    if (distance > m_nViewDistance)
      return;

    if (!spawn_active && enemies_to_spawn > 0)
    {
      // Spawning begins once the camera is closer than SpawnDistance, minus the landscape start
      // offset and this wave's fast-position offset. Setting the timer to -1 makes the first enemy
      // appear in this same frame.
      if (m_COTransform.position.z - TSingleton<GameCamera>.singleton.Position.z
        < (SpawnDistance - TSingleton<GlobalGameData>.singleton._LandscapeModeTrajectoryStartOffset - m_fSpawnOffset))
      {
        spawn_begin_position = TSingleton<GameCamera>.singleton.Position;
        spawn_active = true;
        spawn_timer = -1.0f;
      }
    }

    // The glue delay only counts down after the first spawn. It is scaled by the difficulty speed
    // multiplier when KorektaDelayPrzyklejania is set.
    if (wave_spawned && delay_przyklejenia_timer >= 0.0f)
      delay_przyklejenia_timer -= Time.deltaTime * m_fSpeedMultiplier;

    if (spawn_active && enemies_to_spawn > 0)
    {
      spawn_timer -= Time.deltaTime;
      if (spawn_timer <= 0.0f)
      {
        // The next enemy comes after SpawnTime, or SpawnTime times the global distance multiplier.
        spawn_timer = UseGlobalPlaneSpeedMultipier ?
          TSingleton<GlobalGameData>.singleton._PlanesDistanceMultiplier * SpawnTime : SpawnTime;

        --enemies_to_spawn;
        
        if (enemies_to_spawn <= 0)
          spawn_active = false;

        if (ActivateOnFirstSpawn)
        {
          ActivateOnFirstSpawn.SetActive(true);
          ActivateOnFirstSpawn = null;
        }

        GameObject cObj = null;
        // Tournament stages always create enemies here, because InstantiateEnemies skips them.
        // Otherwise the pre-made list is consumed from the front.
        if (!GameSettings.IsSelectedTournamentStage)
        {
          if (InstantiateEnemiesOnStart)
          {
            cObj = m_Enemies[0];
            m_Enemies.RemoveAt(0);
            cObj.SetActive(true);
          }
          else
          {
            cObj = UnityEngine.Object.Instantiate(EnemyPrefab) as GameObject;
          }
        }
        else
        {
          cObj = UnityEngine.Object.Instantiate(EnemyPrefab) as GameObject;
        }

        Enemy cEnemy = cObj.GetComponent<Enemy>();

        if (UseGlobalPlaneSpeedMultipier)
        {
          cEnemy.Speed *= TSingleton<GlobalGameData>.singleton._PlanesSpeedMultiplier;
        }

        if (_BlockWrecks)
        {
          cEnemy.RemoveWreck();
        }

        if (onSpawn != null)
        {
          onSpawn(cObj);
        }

        cEnemy.RegisterParentWave(this);

        cEnemy.BlokadaRuchPoSciezce = BlokadaRuchPoSciezce;
        cEnemy.BlokujRotacje = BlokujRotacje;
        cEnemy._Beczka = _Beczka;
        cEnemy.SetPrzechyl(Przechyl, _SilaPrzechylu);
        cEnemy.SetWysokosc(Wysokosc);
        cEnemy.trajectoryWrapMode = trajectoryWrapMode;

        if (trajektoria != null)
        {
          cEnemy.RegisterTrajectory(trajektoria);
        }

        cEnemy.transform.parent = m_COTransform;
        if (!BlokujRotacje && trajektoria != null)
        {
          cEnemy.transform.rotation = Quaternion.AngleAxis(trajektoria.GetStartAngle(), Vector3.up);
        }

        // enemies_to_spawn has already been decremented, so the count runs down. With 5 enemies,
        // m_nBonusIdx 4 marks the first enemy spawned and 0 marks the last.
        if (ZostawiaBonus && m_nBonusIdx == enemies_to_spawn && BonusManager.singleton.canPutBonus(BonusType))
        {
          cEnemy.SetBonus(BonusType);
          GameObject cBonusMarker = UnityEngine.Object.Instantiate(BonusManager.singleton._BonusMarkerPrefab) as GameObject;
          // The marker is parented to the enemy's model when it has one, otherwise to the enemy,
          // and placed at the local origin.
          cBonusMarker.transform.parent = cEnemy.Model ? cEnemy.Model : cEnemy.transform;
          cBonusMarker.transform.localPosition = Vector3.zero;
        }

        wave_spawned = true;
      }
    }
  }

  public void UpdateSpawnPosition()
  {
    spawn_begin_position = TSingleton<GameCamera>.singleton.Position;
  }

  public event System.Action EventWaveAllUnitsDestroyed;
  public static event System.Action EventWaveDestroyedByEnergyShield;

  public float getTrajectoryDelta()
  {
    // While the wave is not glued, or its delay is still running, the baseline follows the camera
    // and the delta is 0. Glued motion therefore starts from zero when the delay ends.
    if (!PrzyklejonaDoEkranu || delay_przyklejenia_timer > 0.0f)
    {
      spawn_begin_position = TSingleton<GameCamera>.singleton.Position;
      return 0.0f;
    }
    else if (m_bGlued)
    {
      // Glued waves measure from PositionPrzyklejona. After game over or stage completion,
      // m_bGlued takes the value of PrzyklejonaDoEkranuPoSmierci.
      return (TSingleton<GameCamera>.singleton.PositionPrzyklejona.z - spawn_begin_position.z);
    }
    else
    {
      return (TSingleton<GameCamera>.singleton.Position.z - spawn_begin_position.z);
    }
  }

  void OnDrawGizmosSelected()
  {
    if (trajektoria != null)
    {
      // Turning off _ShowGhostPreview destroys any existing ghost before drawing.
      if (!_ShowGhostPreview && m_Ghost)
      {
        DestroyImmediate(m_Ghost);
        m_Ghost = null;
        m_GhostModel = null;
      }
      trajektoria.DrawGizmosSelected(transform.position, Przechyl, Wysokosc, _Podglad, m_Ghost, m_GhostModel, BlokujRotacje);
    }
  }

  void OnDrawGizmos()
  {
    // Builds the trajectory on demand for editor drawing. The gray line marks the spawn distance
    // behind the wave.
    if (trajektoria == null)
    {
      if (Trajectory != null)
      {
        trajektoria = new Trajektoria(Trajectory.text, transform.position, transform, m_vTrajectoryScale);
      }
    }
    else
    {
      trajektoria.DrawGizmos(transform.position);
    }

    Gizmos.color = Color.gray;
    Gizmos.DrawSphere(transform.position, 0.1f);
    Gizmos.DrawLine(transform.position, transform.position - Vector3.forward * SpawnDistance);
    Gizmos.DrawSphere((transform.position - Vector3.forward * SpawnDistance), 0.1f);
  }

  public void onUnitDestroyedByPlayer(Enemy coEnemy, Vector3 position)
  {
    enemies_destroyed++;

    if (coEnemy.IsDestroyedByEnergyShield)
    {
      m_nNumEnemiesDestroyedByEnergyShield++;
    }

    Stage.singleton.AddPornoPoints(1);

    // Because this checks for equality, the rewards fire once, on the kill that completes the
    // wave. That kill grants the points, uses the porno points and counts the wave as destroyed.
    if (EnemiesNumber == enemies_destroyed)
    {
      Stage.singleton.AddPoints(points);
      Stage.singleton.UsePornoPoints();
      // The drop at the last kill's position is skipped for WeaponSingleShoot.
      if (ZostawiaBonus && BonusType != eBonusType.WeaponSingleShoot)
      {
        BonusManager.singleton.putBonus(BonusType, position, false, 1.0f, false, false);
      }
      Stage.singleton._Stats_WavesDestroyed++;

      // The shield event fires only when every enemy of the wave fell to the energy shield.
      if (m_nNumEnemiesDestroyedByEnergyShield == EnemiesNumber
        && EventWaveDestroyedByEnergyShield != null)
      {
        EventWaveDestroyedByEnergyShield();
      }

      if (EventWaveAllUnitsDestroyed != null)
      {
        EventWaveAllUnitsDestroyed();
      }
    }
  }

  public void onUnitEscaped()
  {
    // Only the first escape in a wave resets the porno points.
    if (!wave_no_perfect)
    {
      Stage.singleton.ResetPornoPoints(true);
      wave_no_perfect = true;
    }
  }

  public bool isWaveDestroyed()
  {
    if (EnemiesNumber == enemies_destroyed)
      return true;

    return false;
  }


  void EvStartGame()
  {
    DifficultyLevel cDifficulty = TSingleton<GlobalGameData>.singleton.GetDifficultyLevel(GameSettings.SelectedDifficulty);
    if (KorektaDelayPrzyklejania)
    {
      // scrollMultiplier scales the glue-delay countdown in Update.
      m_fSpeedMultiplier = cDifficulty.scrollMultiplier;
    }
  }

  void EvGameOver()
  {
    m_bGlued = PrzyklejonaDoEkranuPoSmierci;
  }
  void EvGameCompleted()
  {
    m_bGlued = PrzyklejonaDoEkranuPoSmierci;
  }


  [ContextMenu("Policz Przechyly")]
  void PrecalcPrzechyl()
  {
    Trajektoria trajektoria = new Trajektoria(Trajectory.text, transform.position, transform, m_vTrajectoryScale);
    Przechyl = new AnimationCurve();
    // Samples the path about every 2 distance units, so a max distance of 100 gives precision 0.02
    // and about 50 keys. Each key is 0.7 times the turn angle between successive sample
    // directions.
    float precision = 2.0f / trajektoria.GetMaxDistance();
    float start = 0.0f;

    Vector3 pos = trajektoria.GetPosition(0.0f);
    Vector3 poln = trajektoria.GetPosition(precision);
    Vector3 dir = (poln - pos).normalized;
    for (float t = 0.0f; t < 1.0f; t += precision)
    {
      float tpos = Mathf.Clamp01(start + t);
      float tpoln = Mathf.Clamp01(start + t + precision);
      pos = trajektoria.GetPosition(tpos);
      poln = trajektoria.GetPosition(tpoln);

      Vector3 dirp = (poln - pos).normalized;

      float val = Vector3.Angle(dir, dirp) * 0.7f;

      // The sign of the cross product's y component sets the turn direction, so turns one way and
      // the other get opposite signs.
      if (Vector3.Cross(dir, dirp).y < 0.0f)
      {
        val = -val;
      }

      Przechyl.AddKey(new Keyframe(t, val));

      dir = dirp;
    }

    for (int i = 0; i != Przechyl.keys.Length; ++i)
    {
      Przechyl.SmoothTangents(i, 0.1f);
    }
  }
}
