using System;
using UnityEngine;

/// <summary>
/// The class which contains all possible bosses on the stage with their prefab names
/// </summary>
[Serializable]
public class BossPrefabs
{
    /// <summary>
    /// Holds one boss prefab name per difficulty, from Normal up to Nightmare.
    /// </summary>
    [Header("Normal")]
    public string BossNormal;
    [Header("Hard")]
    public string BossHard;
    [Header("Insane")]
    public string BossInsane;
    [Header("Nightmare")]
    public string BossNightmare;
}
