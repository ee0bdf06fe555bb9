using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;

#if UNITY_EDITOR
using UnityEditor;
#endif

////////////////////////////////////////////////////////////////////////////////////////////////////////////////

public class StageParams : TSingleton<StageParams>
{

#region Subclasses
	
	[System.Serializable]
	public class StageInfo
	{
		public int _StageNo = 1;
		public string _Name;
        public int _MedalsToUnlock = 0;
        public int _DistanceBonusScore = 0;
		public string _ShaderWarmerName;
		public float _DurabilityMultiplierNormal = 1f;
		public float _DurabilityMultiplierHard = 1f;
		public float _DurabilityMultiplierInsane = 1f;
		public float _DurabilityMultiplierNightmare = 1f;
        public float _BulletsSpeedMultipier = 1f;
	}

#endregion Subclasses

#region Inspector

	public float _GlobalBulletSpeedMultiplier = 1f;

	public StageInfo[] _Stages;

#endregion Inspector

#region Members

	private string m_strLoadedStageName;
	private string m_strShaderWarmerName;
	private EGameDifficulty m_eLoadedStageDifficulty = EGameDifficulty.Normal;
	private float m_fDurabilityMultiplier = 1f;
    private float m_fBulletsSpeedMultipier = 1f;
    private int m_nMedalsToUnlock = 0;
    private int m_nDistanceBonusScore = 0;

    private Dictionary<string, StageInfo> m_vStagesDictionary = new Dictionary<string, StageInfo>();

#endregion


#region Properties

	public float DurabilityMultiplier
	{
		get
		{
			return m_fDurabilityMultiplier;
		}
        set
        {
            m_fDurabilityMultiplier = value;
        }
	}

	public float BulletsSpeedMultipierBase
	{
		get
		{
			return m_fBulletsSpeedMultipier;
		}
	}

	public float BulletsSpeedMultipier
	{
		get
		{
            return (m_fBulletsSpeedMultipier * Mathf.Min(TechniciansManager.singleton.SelectedTechnician.BulletSpeedMultiplier, _GlobalBulletSpeedMultiplier));
		}

        set
        {
            m_fBulletsSpeedMultipier = value;
        }
	}

	public string StageShaderWarmerName
	{
		get
		{
			return m_strShaderWarmerName;
		}
	}

    public int DistanceBonusScore
    {
        get
        {
            return m_nDistanceBonusScore;
        }
    }

    public int MedalsToUnlock
    {
        get
        {
            return m_nMedalsToUnlock;
        }
    }

#endregion Properties

	public int StageMedalsToUnlock(int nStageNum, GameSettings.EStageType eStageType)
	{
		int result = 0;

		string stageName = GameSettings.GetStageNamePrefix(eStageType) + nStageNum.ToString();

		if (m_vStagesDictionary.ContainsKey(stageName) == true)
		{
			StageInfo info = m_vStagesDictionary[stageName];

			result = info._MedalsToUnlock;
		}

		return result;
	}

#region EventHandlers
	
	protected override void Awake()
	{
		base.Awake();

		if (this == TSingleton<StageParams>.singleton)
		{
			DontDestroyOnLoad(gameObject);

			for (int i = 0; i < _Stages.Length; ++i)
			{
				string stageName = _Stages[i]._Name;
				if (m_vStagesDictionary.ContainsKey(stageName) == false)
				{
					m_vStagesDictionary.Add(stageName, _Stages[i]);
				}
                else
                {
                    Debug.LogError("StageParams - duplicated entry: " + stageName);
                }
			}

			Stage.EventStageLoaded += EvStageLoaded;

			string SceneName = string.Empty;

			SceneName = SceneManager.GetActiveScene().name;
			
			if (SceneName != "TitleScreen")
			{
				EvStageLoaded(SceneName, GameSettings.SelectedDifficulty);
			}
		}
	}

	protected override void OnDestroy()
	{
		Stage.EventStageLoaded -= EvStageLoaded;

		base.OnDestroy();
	}

	private void EvStageLoaded(string strStageName, EGameDifficulty eDifficulty)
	{
		if (m_strLoadedStageName != strStageName || m_eLoadedStageDifficulty != eDifficulty || GameSettings.IsSelectedTournamentStage)
		{
			if (m_vStagesDictionary.ContainsKey(strStageName))
			{
				m_strLoadedStageName = strStageName;
				m_eLoadedStageDifficulty = eDifficulty;

				StageInfo info = m_vStagesDictionary[strStageName];
				
				m_strShaderWarmerName = info._ShaderWarmerName;

                m_fBulletsSpeedMultipier = info._BulletsSpeedMultipier;

                m_nMedalsToUnlock = info._MedalsToUnlock;

                m_nDistanceBonusScore = info._DistanceBonusScore;

				switch (eDifficulty)
				{
					case EGameDifficulty.Normal:
						m_fDurabilityMultiplier = info._DurabilityMultiplierNormal;
						break;

					case EGameDifficulty.Hard:
						m_fDurabilityMultiplier = info._DurabilityMultiplierHard;
						break;

					case EGameDifficulty.Insane:
						m_fDurabilityMultiplier = info._DurabilityMultiplierInsane;
						break;

					case EGameDifficulty.Nightmare:
						m_fDurabilityMultiplier = info._DurabilityMultiplierNightmare;
						break;

					default:
						m_fDurabilityMultiplier = info._DurabilityMultiplierNormal;
						break;
				}
			}
			else
			{
				Debug.LogError(string.Format("StageParams - Stage \"{0}\" key not exists!", strStageName));
			}
		}
	}

#endregion Event handlers
}
