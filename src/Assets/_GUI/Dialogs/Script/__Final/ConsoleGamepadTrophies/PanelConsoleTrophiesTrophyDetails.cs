/*
 * Fills the trophy details panel for the selected trophy button, based on stage completion and
 * per-difficulty records read through PlayerPrefsWrapper. When a new trophy is selected while the
 * panel is visible, the panel first fades out, and EvPanelEndHiding refills it with the new trophy
 * and shows it. For each difficulty the boss was killed on, from Nightmare down to Hard, a row
 * with the first-kill date and the attempt count is shown. The Normal row is always placed last,
 * below the rows already stacked. Selecting the overview clears the selection, so the next refill
 * shows nothing.
 */
using UnityEngine;
using System;

public class PanelConsoleTrophiesTrophyDetails : MonoBehaviour 
{
	[Header("Settings")]
	public DialogFadeInOut		_Fader;
	public TextMesh				_BossName;
	public TextMesh				_UnlockStage;
	/// <summary>
	/// Vertical gap added to the boss name's height when the unlock stage line is placed.
	/// </summary>
	public float				_UnlockStageOffset;

	[Header("States")]
	public GameObject			_Unlocked;
	public GameObject			_Locked;
	public BossBeatedData 		_BeatedDataNormal;
	public BossBeatedData 		_BeatedDataHard;
	public BossBeatedData 		_BeatedDataInsane;
	public BossBeatedData 		_BeatedDataNightmare;

	public string 				_LIDStage;
	public string 				_LIDAttempts;
	public string				_LIDBeatDate;

	[Header("BossBeatedData")]
	public float _BeatedDataOffset = 40;
	
	private string 		m_strDateBeatedNormal = string.Empty;
	private string		m_strDateBeatedHard = string.Empty;
	private string		m_strDateBeatedInsane = string.Empty;
	private string 		m_strDateBeatedNightmare = string.Empty;
	private int 		m_nNumAttemptsNormal;
	private int 		m_nNumAttemptsHard;
	private int 		m_nNumAttemptsInsane;
	private int 		m_nNumAttemptsNigtmare;
	/// <summary>
	/// The trophy whose details are shown; null after the overview is selected, which makes
	/// ShowPanel do nothing.
	/// </summary>
	private ButtonConsoleSelectTrophy m_pSelectedTrophy;
		
	void Awake()
	{
		DialogConsoleTrophies.EventShowed 						+= EvDialogTrophiesShowed;
		ButtonConsoleSelectTrophy.EventButtonSelected 			+= EvButtonSelectTrophySelected;
		ButtonConsoleSelectTrophyOverview.EventButtonSelected 	+= EvButtonSelectTrophyOverviewSelected;
		// This handler turns the fade-out into a refill: after hiding, ShowPanel runs again with
		// whatever m_pSelectedTrophy now holds.
		_Fader._EvEndHiding += EvPanelEndHiding;
	}

	void OnDestroy()
	{
		DialogConsoleTrophies.EventShowed 						-= EvDialogTrophiesShowed;
		ButtonConsoleSelectTrophy.EventButtonSelected 			-= EvButtonSelectTrophySelected;
		ButtonConsoleSelectTrophyOverview.EventButtonSelected 	-= EvButtonSelectTrophyOverviewSelected;
	}

	private void EvPanelEndHiding()
	{
		ShowPanel();
	}

	private void EvDialogTrophiesShowed(DialogConsoleTrophies pDialog)
	{
		_Fader.SetVisible(false);
	}

	private void EvButtonSelectTrophySelected(ButtonConsoleSelectTrophy pButton)
	{
		m_pSelectedTrophy = pButton;
		
		// A hidden panel is filled right away; a visible one only starts fading here and is
		// refilled in EvPanelEndHiding.
		if(!_Fader.Visible)
		{
			ShowPanel();
		}
		else
		{
			_Fader.Visible = false;
		}
	}

	private void EvButtonSelectTrophyOverviewSelected(ButtonConsoleSelectTrophyOverview pButton)
	{
		m_pSelectedTrophy = null;
		_Fader.Visible = false;
	}

	private void ShowPanel()
	{
		if(m_pSelectedTrophy != null)
		{
			string stageName = string.Empty;

			//Comprobamos si el jefe está matado por lo menos en dificultad normal
			if(IsBossKilled(EGameDifficulty.Normal, m_pSelectedTrophy._BossID))
			{
				_BossName.text = TSingleton<LocalizationManager>.singleton.GetText(m_pSelectedTrophy._LIDBossName);

				// One-character IDs get a leading zero, so ID "3" gives "<stage text> 03", and
				// "12" stays "<stage text> 12".
				if(m_pSelectedTrophy._BossID.Length <= 1)
				{
					_UnlockStage.text = TSingleton<LocalizationManager>.singleton.GetText(_LIDStage) + " " + 0 + m_pSelectedTrophy._BossID;
				}
				else
				{
					_UnlockStage.text = TSingleton<LocalizationManager>.singleton.GetText(_LIDStage) + " " + m_pSelectedTrophy._BossID;
				}
				// The stage line takes the name's x and z and sits at name y plus the name's
				// height plus _UnlockStageOffset.
				float fHeight = _BossName.GetHeight() + _UnlockStageOffset;
				Vector3 temp = _BossName.transform.localPosition;
				_UnlockStage.transform.localPosition = new Vector3(temp.x,_BossName.transform.localPosition.y + fHeight,temp.z);

				// Counts the rows placed so far; each shown row goes to y = -count *
				// _BeatedDataOffset. For example, with Nightmare and Hard killed but not Insane
				// and an offset of 40, the rows land at 0, -40, and Normal at -80.
				int nDifficultyCounter = 0;
				Vector3 tmpV3;
				

				//NIGHTMARE
				if(IsBossKilled(EGameDifficulty.Nightmare, m_pSelectedTrophy._BossID))
				{
					// Record keys have the form "<BossID>_<difficulty as int>" and are shared by
					// the kill check, the first-kill date and the "BossSpawn_" attempt counter.
					stageName = string.Empty + m_pSelectedTrophy._BossID + "_" + (int)EGameDifficulty.Nightmare;

					m_strDateBeatedNightmare = getBeatenDate(stageName);
					m_nNumAttemptsNigtmare = PlayerPrefsWrapper.GetIntSecure("BossSpawn_" + stageName);

					_BeatedDataNightmare._BeatedDate.text = string.Format(TSingleton<LocalizationManager>.singleton.GetText(_LIDBeatDate),m_strDateBeatedNightmare);
					_BeatedDataNightmare._NumAttempts.text = string.Format(TSingleton<LocalizationManager>.singleton.GetText(_LIDAttempts),m_nNumAttemptsNigtmare);
					
					_BeatedDataNightmare._Root.SetActive(true);

					tmpV3 = _BeatedDataNightmare._Root.transform.localPosition;
					tmpV3.y = -nDifficultyCounter * _BeatedDataOffset;
					_BeatedDataNightmare._Root.transform.localPosition = tmpV3;
					
					nDifficultyCounter++;
				}
				else
				{
					_BeatedDataNightmare._Root.SetActive(false);
				}
				
				
				//INSANE
				if(IsBossKilled(EGameDifficulty.Insane, m_pSelectedTrophy._BossID))
				{
					stageName = string.Empty + m_pSelectedTrophy._BossID + "_" + (int)EGameDifficulty.Insane;
					
					m_strDateBeatedInsane = getBeatenDate(stageName);
					m_nNumAttemptsInsane = PlayerPrefsWrapper.GetIntSecure("BossSpawn_" + stageName);
					
					_BeatedDataInsane._BeatedDate.text = string.Format(TSingleton<LocalizationManager>.singleton.GetText(_LIDBeatDate),m_strDateBeatedInsane);
					_BeatedDataInsane._NumAttempts.text = string.Format(TSingleton<LocalizationManager>.singleton.GetText(_LIDAttempts),m_nNumAttemptsInsane);
					
					_BeatedDataInsane._Root.SetActive(true);

					tmpV3 = _BeatedDataInsane._Root.transform.localPosition;
					tmpV3.y = -nDifficultyCounter * _BeatedDataOffset;
					_BeatedDataInsane._Root.transform.localPosition = tmpV3;
					
					nDifficultyCounter++;
				}
				else
				{
					_BeatedDataInsane._Root.SetActive(false);
				}
				
				
				//HARD
				if(IsBossKilled(EGameDifficulty.Hard, m_pSelectedTrophy._BossID))
				{
					stageName = string.Empty + m_pSelectedTrophy._BossID + "_" + (int)EGameDifficulty.Hard;
					
					m_strDateBeatedHard = getBeatenDate(stageName);
					m_nNumAttemptsHard = PlayerPrefsWrapper.GetIntSecure("BossSpawn_" + stageName);
					
					_BeatedDataHard._BeatedDate.text = string.Format(TSingleton<LocalizationManager>.singleton.GetText(_LIDBeatDate),m_strDateBeatedHard);
					_BeatedDataHard._NumAttempts.text = string.Format(TSingleton<LocalizationManager>.singleton.GetText(_LIDAttempts),m_nNumAttemptsHard);
					
					_BeatedDataHard._Root.SetActive(true);

					tmpV3 = _BeatedDataHard._Root.transform.localPosition;
					tmpV3.y = -nDifficultyCounter * _BeatedDataOffset;
					_BeatedDataHard._Root.transform.localPosition = tmpV3;
					
					nDifficultyCounter++;
				}
				else
				{
					//No mostramos la fecha en la que fue capturado el jefe en normal porque no sería cierta
					//debido a que dificultades posteriores al normal resetean los datos del jefe
					_BeatedDataHard._Root.SetActive(false);
				}
				
				
				//Mostramos la fecha en la que fue capturado el jefe en normal ya que fue la primera vez que se captura
				stageName = string.Empty + m_pSelectedTrophy._BossID + "_" + (int)EGameDifficulty.Normal;
				
				m_strDateBeatedNormal = getBeatenDate(stageName);
				m_nNumAttemptsNormal = PlayerPrefsWrapper.GetIntSecure("BossSpawn_" + stageName);
				
				_BeatedDataNormal._BeatedDate.text = string.Format(TSingleton<LocalizationManager>.singleton.GetText(_LIDBeatDate),m_strDateBeatedNormal);
				_BeatedDataNormal._NumAttempts.text = string.Format(TSingleton<LocalizationManager>.singleton.GetText(_LIDAttempts),m_nNumAttemptsNormal);

				tmpV3 = _BeatedDataNormal._Root.transform.localPosition;
				tmpV3.y = -nDifficultyCounter * _BeatedDataOffset;
				_BeatedDataNormal._Root.transform.localPosition = tmpV3;
				
				_Unlocked.SetActive(true);
				_Locked.SetActive(false);
			}
			else
			{
				_Unlocked.SetActive(false);
				_Locked.SetActive(true);
			}
			
			_Fader.Visible = true;
		}
	}

	/// <summary>
	/// Returns true only when the boss's stage status equals Completed and the secure "BossKills_"
	/// counter for that difficulty is above zero. The stage check does not depend on difficulty.
	/// </summary>
	private bool IsBossKilled(EGameDifficulty difficulty, string strBossID)
	{
		string strBossType = string.Empty + strBossID + "_" + (int)difficulty;

		bool bIsBossKilled = false;

		if(PlayerPrefsWrapper.GetInt("Stage" + strBossID + "Status") == (int)EStageStatus.Completed)
		{
			bIsBossKilled = true;
		}

		if(bIsBossKilled &&
		   PlayerPrefsWrapper.GetIntSecure("BossKills_" + strBossType) > 0)
		{
			return true;
		}
		else
		{
			return false;
		}

	}

	/// <summary>
	/// Parses the stored first-kill date with the fixed "d-M-yyyy" pattern and falls back to a
	/// built-in default string when none is stored. It then formats the date with the device
	/// locale's short date pattern.
	/// </summary>
	private string getBeatenDate(string bossID)
	{
		//Obtenemos el formato del complejo guardado en Awake de EnemyController
		string strDateStringFormat = "d-M-yyyy";
		string strDate = PlayerPrefsWrapper.GetStringSecure("FirstKillDate_" + bossID, "1-1-1111");
		DateTime datetime = DateTime.ParseExact(strDate, strDateStringFormat, null);
		
		try{
			//Obtenemos el formato de fecha del locale del IOS y lo pasamos a pattern de la Unity
			string locale = IDEtceteraWrapper.GetLocale();
			// Converts locale names such as "en_GB" to the "en-GB" form that
			// CultureInfo.GetCultureInfo expects.
			locale = locale.Replace('_','-');
			System.Globalization.CultureInfo info = System.Globalization.CultureInfo.GetCultureInfo(locale);
			
			// A neutral culture, such as "en" alone, is not used for the pattern, and the date
			// gets ToShortDateString instead.
			if(info.IsNeutralCulture)
			{
				strDate = datetime.ToShortDateString();
			}
			else
			{
				strDate = datetime.ToString(info.DateTimeFormat.ShortDatePattern);
			}
			
		}catch(Exception)
		{
			strDate = datetime.ToShortDateString();
		}

		return strDate;
	}

	/// <summary>
	/// Serializable so each difficulty row can be assigned in the inspector as a root object plus
	/// its two text meshes.
	/// </summary>
	[Serializable]
	public class BossBeatedData
	{
		public GameObject	_Root;
		public TextMesh		_NumAttempts;
		public TextMesh		_BeatedDate;
	}
}
