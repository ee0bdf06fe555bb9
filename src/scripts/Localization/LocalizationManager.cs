/*
 * Serves localized strings and per-language textures from tables edited in the inspector. Each Row
 * in _Text holds an ID in column 0, followed by one column per ELanguageID shifted by one. Awake,
 * on the singleton instance only, picks the saved or system language, indexes languages and rows
 * into dictionaries, then raises EventInitCompleted. GetText and GetTextureText read those
 * dictionaries. The FromTable, SetTextToTable and editor methods scan or replace the serialized
 * arrays directly.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LocalizationManager : TSingleton<LocalizationManager>
{
	/// <summary>
	/// NOTES is value 0, which Awake also treats as no language chosen; with the +1 shift NOTES
	/// reads column 1 and ENGLISH column 2.
	/// </summary>
	public enum ELanguageID
	{
		NOTES = 0,
		ENGLISH,
		FRENCH,
		ITALIAN,
		GERMAN,
		SPANISH,
		PORTUGUESE,
		POLISH,
		RUSSIAN,
		JAPANESE,
		CHINESE_SIMPLIFIED,
		KOREAN,
		VIETNAMESE,
		INDONESIAN,
		TURKISH
	}

	public Font _DefaultMediumFont;
	public Font _DefaultBoldFont;


	public LanguageData[] _LanguagesData;

	public Row[] _Text;
	public TextureRow[] _TextureText;

	/// <summary>
	/// Static, so handlers can attach before an instance exists; EventInitCompleted fires at the
	/// end of the singleton's Awake, EventNewLanguageLoaded only when LoadLanguage actually changes
	/// the language.
	/// </summary>
	public static event Action<ELanguageID> EventNewLanguageLoaded;
	public static event Action EventInitCompleted;

    [Serializable]
	public  class LanguageData
	{
		public ELanguageID _LanguageID;

		public Font _FontMedium;
		public Material _MaterialFontMediumLightOn;

		public Font _FontBold;
		public Material _MaterialFontBoldLightOn;
		
		public int _FontSize;
		public float _CharacterSizeScale = 1.0f;
        public float _MaxCharacterSizeScale = 1.0f;
        public float _LineSpacing = 1.0f;


		public void Init()
		{
		}
	}

	[Serializable]
	public class Row
	{
		public string[] _Columns;
	}

	[Serializable]
	public class TextureRow
	{
        public LocalizedTexture[] _LocalizedTextures;
        public string _TextID = string.Empty;

        /// <summary>
        /// Only vRow.Count is used: each slot starts with an empty path and no texture.
        /// </summary>
        public TextureRow(List<Texture> vRow)
		{
            _LocalizedTextures = new LocalizedTexture[vRow.Count];

            for(int i = 0; i < _LocalizedTextures.Length; i++)
            {
                _LocalizedTextures[i] = new LocalizedTexture();
            }
		}

		public TextureRow()
		{
            _LocalizedTextures = null;
		}

        /// <summary>
        /// Returns null for an index past the end; a negative index still throws.
        /// </summary>
        public LocalizedTexture this[int nIndex]
        {
            get 
            {
                if (nIndex < _LocalizedTextures.Length)
                    return _LocalizedTextures[nIndex];

                return null;
            }
        }

        public void SetTexture(int nIndex, Texture coTexture, string strTexturePath)
        {
            if (nIndex < _LocalizedTextures.Length)
            {
                _LocalizedTextures[nIndex].Texture = coTexture;
                _LocalizedTextures[nIndex]._TextureResourcePath = strTexturePath;
            }
        }

        public void LoadTextures()
        {
            if(_LocalizedTextures.Length > 0)
            {
                for (int i = 0; i < _LocalizedTextures.Length; i++)
                {
                    _LocalizedTextures[i].LoadTexture();
                }
            }
            
        }

        public void UnloadTextures()
        {
            for (int i = 0; i < _LocalizedTextures.Length; i++)
            {
                _LocalizedTextures[i].UnloadTexture();
            }
        }

        public Texture LoadTexture(int nIndex)
        {
            if (nIndex < _LocalizedTextures.Length)
            {
                _LocalizedTextures[nIndex].LoadTexture();

                return _LocalizedTextures[nIndex].Texture;
            }

            return null;
        }

        public void UnloadTexture(int nIndex)
        {
            if (nIndex < _LocalizedTextures.Length)
            {
                _LocalizedTextures[nIndex].UnloadTexture();
            }
        }

        public int NumTextures
        {
            get { return _LocalizedTextures.Length; }
        }

        public void AddColumn()
        {
            List<LocalizedTexture> vExistingTextures = new List<LocalizedTexture>(_LocalizedTextures);
            vExistingTextures.Add(new LocalizedTexture()); 

            _LocalizedTextures = vExistingTextures.ToArray();
        }

        /// <summary>
        /// Later columns shift down one index, so any index a caller holds for them changes.
        /// </summary>
        public void RemoveColumn(int nIndex)
        {
            if (nIndex < _LocalizedTextures.Length)
            {
                List<LocalizedTexture> vExistingTextures = new List<LocalizedTexture>(_LocalizedTextures);
                vExistingTextures.RemoveAt(nIndex); 

                _LocalizedTextures = vExistingTextures.ToArray();
            }
        }
    }

    [Serializable]
    public class LocalizedTexture
    {
        /// <summary>
        /// Private and unmarked, so Unity does not serialize it; only _TextureResourcePath survives
        /// saving, and the reference is null after load until Texture is set.
        /// </summary>
        private Texture m_COTexture;

        public string _TextureResourcePath = string.Empty;

        public LocalizedTexture()
        {
            _TextureResourcePath = string.Empty;
            m_COTexture = null;
        }

        public LocalizedTexture(string strPath)
        {
            _TextureResourcePath = strPath;
        }

        public Texture Texture
        {
            get { return m_COTexture; }
            set { m_COTexture = value; }
        }

        public void LoadTexture()
        {
            if (m_COTexture == null && _TextureResourcePath.Length > 0)
            {

            }
        }

        /// <summary>
        /// Releases the asset through Resources and clears the reference, so LoadTexture's null
        /// check passes again afterwards.
        /// </summary>
        public void UnloadTexture()
        {
            if (m_COTexture != null)
            {
                Resources.UnloadAsset(m_COTexture);
                m_COTexture = null;
            }
        }
    }

    [Serializable]
    public class StageNameData
    {
        public int _StageNumber;
        public string _NameAdditionalString;
    }

    [Header("Stages Names")]
    public string _StageLocalizationID;
    public string _BonusStageLocalizationID;
    public string _TournamentLocalizationID;
    public StageNameData[] _StagesExtraName;

	/// <summary>
	/// Filled once in Awake from the serialized arrays; replacing _Text or _TextureText later does
	/// not rebuild them, though edits inside existing Row objects show through because the same
	/// objects are stored.
	/// </summary>
	private Dictionary<ELanguageID, LanguageData> m_vData = new Dictionary<ELanguageID, LanguageData>();
	private Dictionary<string, Row> m_vText = new Dictionary<string, Row>();
    private Dictionary<string, TextureRow> m_vTextureText = new Dictionary<string, TextureRow>();

	private ELanguageID m_eSelectedLanguage;

	public ELanguageID SelectedLanguage
	{
		get { return m_eSelectedLanguage; }
	}

	public string this[string id]
	{
		get { return GetText(id); }
	}

	protected override void Awake()
	{
		base.Awake();

		if(singleton == this)
		{
			m_eSelectedLanguage = (ELanguageID)PlayerPrefsWrapper.GetInt("SelectedLanguage", 0);

			// A stored or default value of 0 (NOTES) counts as no choice: the system language is
			// mapped instead and written back, with unmatched languages and traditional Chinese
			// falling back to English.
			if (m_eSelectedLanguage == ELanguageID.NOTES)
			{
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.English: m_eSelectedLanguage = ELanguageID.ENGLISH; break;
                    case SystemLanguage.Portuguese: m_eSelectedLanguage = ELanguageID.PORTUGUESE; break;
                    case SystemLanguage.French: m_eSelectedLanguage = ELanguageID.FRENCH; break;
                    case SystemLanguage.Polish: m_eSelectedLanguage = ELanguageID.POLISH; break;
                    case SystemLanguage.Italian: m_eSelectedLanguage = ELanguageID.ITALIAN; break;
                    case SystemLanguage.Chinese: m_eSelectedLanguage = ELanguageID.CHINESE_SIMPLIFIED; break;
                    case SystemLanguage.ChineseTraditional: m_eSelectedLanguage = ELanguageID.ENGLISH; break;
                    case SystemLanguage.Spanish: m_eSelectedLanguage = ELanguageID.SPANISH; break;
                    case SystemLanguage.Russian: m_eSelectedLanguage = ELanguageID.RUSSIAN; break;
                    case SystemLanguage.German: m_eSelectedLanguage = ELanguageID.GERMAN; break;
                    case SystemLanguage.Japanese: m_eSelectedLanguage = ELanguageID.JAPANESE; break;
                    case SystemLanguage.Korean: m_eSelectedLanguage = ELanguageID.KOREAN; break;
                    case SystemLanguage.Vietnamese: m_eSelectedLanguage = ELanguageID.VIETNAMESE; break;
                    case SystemLanguage.Indonesian: m_eSelectedLanguage = ELanguageID.INDONESIAN; break;
                    case SystemLanguage.Turkish: m_eSelectedLanguage = ELanguageID.TURKISH; break;
                    default: m_eSelectedLanguage = ELanguageID.ENGLISH; break;
                }

				
				PlayerPrefsWrapper.SetInt("SelectedLanguage", (int)m_eSelectedLanguage);
			}
			

            // Dictionary.Add throws on a duplicate key, so two entries with the same language ID,
            // row ID or texture ID abort Awake before LoadLanguage and EventInitCompleted.
            for(int i = 0; i < _LanguagesData.Length; i++)
            {
                _LanguagesData[i].Init();

                m_vData.Add(_LanguagesData[i]._LanguageID, _LanguagesData[i]);
            }

            // Column 0 is the key, and the first row is indexed too, unlike in GetUsedCharacters
            // and GetWholeText, which skip it.
            for (int i = 0; i < _Text.Length; i++)
            {
                    m_vText.Add(_Text[i]._Columns[0], _Text[i]);
            }


            for (int i = 0; i < _TextureText.Length; i++)
            {
                    m_vTextureText.Add(_TextureText[i]._TextID, _TextureText[i]);
            }

            LoadLanguage();
            

            if (EventInitCompleted != null)
                EventInitCompleted();
		}
	}


    /// <summary>
    /// Throws KeyNotFoundException for a language missing from _LanguagesData, and finds nothing
    /// before Awake has run.
    /// </summary>
    public LanguageData GetFontData(ELanguageID eLanguageID)
    {
        return m_vData[eLanguageID];
    }


    /// <summary>
    /// Gets the font data from table.
    /// </summary>
    /// <returns>The font data from table.</returns>
    /// <param name="eLanguageID">E language ID.</param>
    public LanguageData GetFontDataFromTable(ELanguageID eLanguageID)
    {
        // Scans the serialized array instead of the dictionary, so it works before Awake and
        // returns the first match or null.
        for (int i = 0; i < _LanguagesData.Length; i++)
        {
            if(_LanguagesData[i]._LanguageID == eLanguageID)
                return _LanguagesData[i];
        }

        return null;
    }


    public void SetLocalizationFromEditor(List<List<string>> vText)
    {
        // An empty list leaves _Text unchanged; otherwise every row is rebuilt from copies of the
        // inner lists.
        if(vText.Count > 0)
        {
            _Text = new Row[vText.Count];

            for(int i = 0; i < vText.Count; i++)
            {
                _Text[i] = new Row();
                _Text[i]._Columns = vText[i].ToArray();
            }
        }
    }


    public List<List<string>> GetLocalizationForEditor()
    {
        List<List<string>> vText = new List<List<string>>();

        for(int i = 0; i < _Text.Length; i++)
        {
            vText.Add(new List<string>(_Text[i]._Columns));
        }

        return vText;
    }


    public List<TextureRow> GetLocalizationTextureForEditor()
    {
        List<TextureRow> vTextureText = new List<TextureRow>();

        for(int i = 0; i < _TextureText.Length; i++)
        {
            // The list holds the same TextureRow objects as _TextureText, so changes made through
            // it edit this component's data.
            vTextureText.Add(_TextureText[i]);
        }

        return vTextureText;
    }


    public void SetLocalizationFromEditor(List<TextureRow> vText)
    {
        if(vText.Count > 0)
        {
            _TextureText = new TextureRow[vText.Count];

            for(int i = 0; i < vText.Count; i++)
            {
                // Builds fresh rows that copy only IDs and resource paths; Texture references are
                // not carried over, and an empty list leaves _TextureText unchanged.
                _TextureText[i] = new TextureRow();
                _TextureText[i]._LocalizedTextures = new LocalizedTexture[vText[i].NumTextures];

                for(int j = 0; j < _TextureText[i]._LocalizedTextures.Length; j++)
                {
                    _TextureText[i]._LocalizedTextures[j] = new LocalizedTexture(vText[i]._LocalizedTextures[j]._TextureResourcePath);
                }

                _TextureText[i]._TextID = vText[i]._TextID;
            }
        }
    }


    public string GetText(string strID)
    {
		try
		{
			// A missing ID logs and returns "<NULL>". A row too short for the language column, or
			// a null ID, throws inside the try and returns an empty string: ENGLISH reads column
			// 2, so a row holding only an ID and notes gives "".
			if(m_vText.ContainsKey(strID))
			{
					return m_vText[strID]._Columns[(int)m_eSelectedLanguage + 1];
			}
            else
            {
                Debug.LogError(" -> No Localized String ID -> " + strID + " -> Name -> " + name);
                return "<NULL>";                
            }
		}
		catch(System.Exception e)
		{
            Debug.LogError(e.Message + " -> No Localized String ID -> " + strID + " -> Name -> " + name);
			return string.Empty;
		}
    }


    /// <summary>
    /// Gets the text identifier.
    /// </summary>
    /// <returns>The text identifier.</returns>
    /// <param name="strText">String text.</param>
    /// <param name="nIDColum">ID column.</param>
    /// <param name="nLanguageCoumn">Language coumn.</param>
    public string GetTextID(string strText, int nIDColum, int nLanguageCoumn)
    {
        // Reverse lookup: the first row whose nLanguageCoumn cell equals strText gives its
        // nIDColum cell; both are raw column indices without the +1 shift, and no match returns an
        // empty string.
        for (int i = 0; i < _Text.Length; i++)
        {
            if (_Text[i]._Columns[nLanguageCoumn] == strText)
            {
                return _Text[i]._Columns[nIDColum];
            }
        }

        return string.Empty;
    }

    public Texture GetTextureText(string strID)
    {
        // Texture slots use the enum value directly, without the +1 used for text, so ENGLISH
        // reads slot 1; an unknown ID throws KeyNotFoundException.
        return m_vTextureText[strID][(int)m_eSelectedLanguage].Texture;
    }

   public string GetText(ELanguageID elanguageID, string strID)
    {
		try
		{
			// Any failure, from a missing ID to a short row, is logged and yields an empty string.
			return m_vText[strID]._Columns[(int)elanguageID + 1];
		}
		catch
		{
            Debug.LogError(string.Format("Nie znaleziono tekstu [{0}]->{1}", elanguageID, strID));
			return string.Empty;
		}
    }

    /// <summary>
    /// Gets the text from table.
    /// </summary>
    /// <returns>The text from table.</returns>
    /// <param name="elanguageID">Elanguage I.</param>
    /// <param name="strID">String I.</param>
    public string GetTextFromTable(ELanguageID elanguageID, string strID)
    {
        // Linear scan of _Text rather than the dictionary, so it sees the current array even
        // before Awake or after the editor replaces it.
        for (int i = 0; i < _Text.Length; i++) 
        {
            if (_Text[i]._Columns[0] == strID)
            {
                return _Text[i]._Columns[(int)elanguageID + 1];
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Sets the text to table.
    /// </summary>
    /// <param name="elanguageID">Elanguage I.</param>
    /// <param name="strID">String I.</param>
    /// <param name="strValue">String value.</param>
    public void SetTextToTable(ELanguageID elanguageID, string strID, string strValue)
    {
        for (int i = 0; i < _Text.Length; i++)
        {
            // Only the first row with that ID is written; an unknown ID changes nothing.
            if (_Text[i]._Columns[0] == strID)
            {
                _Text[i]._Columns[(int)elanguageID + 1] = strValue;
                break;
            }
        }
    }

    /// <summary>
    /// Gets the used characters.
    /// </summary>
    /// <returns>The used characters.</returns>
    /// <param name="eLanguageID">E language ID.</param>
	public List<char> GetUsedCharacters(ELanguageID eLanguageID)
	{
		// Used as a set of distinct characters compared exactly, so 'a' and 'A' both count; rows
		// "ab" and "ba" give two characters.
		Dictionary<char, char> vCharacters = new Dictionary<char, char>();

		int nLanguageColumnID = (int) eLanguageID + 1;

        // Starts at 1, so the first row of _Text is left out.
        for(int i = 1; i < _Text.Length; i++)
		{
            for(int j = 0; j < _Text[i]._Columns[nLanguageColumnID].Length; j++)
			{
                if(!vCharacters.ContainsKey(_Text[i]._Columns[nLanguageColumnID][j]))
                {
                    vCharacters.Add(_Text[i]._Columns[nLanguageColumnID][j], _Text[i]._Columns[nLanguageColumnID][j]);
                }
			}
		}

		return new List<char> (vCharacters.Values);
	}

	/// <summary>
	/// Gets the whole text for a language
	/// </summary>
	/// <returns>The whole text.</returns>
	/// <param name="eLanguageID">E language ID.</param>
	public string GetWholeText(ELanguageID eLanguageID)
	{
		string strWhole = string.Empty;

		int nLanguageColumnID = (int)eLanguageID + 1;

		// Like GetUsedCharacters, this leaves out the first row, and it joins cells with no
		// separator.
		for (int i = 1; i < _Text.Length; i++)
		{
			strWhole += _Text[i]._Columns[nLanguageColumnID];
		}

		return strWhole;
	}

	public void LoadLanguage(ELanguageID eLanguageID)
	{		
		// Choosing the current language again does nothing: no save and no event.
		if(m_eSelectedLanguage != eLanguageID)
		{
			m_eSelectedLanguage = eLanguageID;


			PlayerPrefsWrapper.SetInt("SelectedLanguage", (int)m_eSelectedLanguage);

			if (EventNewLanguageLoaded != null)
				EventNewLanguageLoaded(eLanguageID);
		}
	}


    public string GetStageName(GameSettings.EStageType eType, int nStageNumber)
    {
        if(eType == GameSettings.EStageType.NORMAL)
        {
            // The first entry matching the stage number supplies a custom suffix in place of the
            // number.
            for(int i = 0; i < _StagesExtraName.Length; i++)
            {
                if(_StagesExtraName[i]._StageNumber == nStageNumber)
                    return GetText(_StageLocalizationID) + " " + _StagesExtraName[i]._NameAdditionalString;
            }

            // D2 pads to at least two digits: stage 7 gives "07", while stage 123 stays "123".
            return GetText(_StageLocalizationID) + " " + nStageNumber.ToString("D2");
        }
        else if(eType == GameSettings.EStageType.BONUS)
        {
            return GetText(_BonusStageLocalizationID) + " " + nStageNumber.ToString("D2");
        }
        else
        {
            // Any type other than NORMAL and BONUS gets the tournament label alone, with no
            // number.
            return GetText(_TournamentLocalizationID);
        }
    }


	public void LoadLanguage()
	{	
	}
}
