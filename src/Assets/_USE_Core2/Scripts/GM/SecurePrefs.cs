using System;
using System.Text;
using System.Globalization;
using System.Security.Cryptography;

// Encrypted player prefs: keys and values are AES-encrypted with a fixed in-game key and Base64-encoded,
// then kept in the same repository as PlayerPrefsWrapper's own keys (saved with "SaveGame").
// The encryption is deterministic, so an encrypted key name is the same every time (cloud and refund code rely on it).
public static class SecurePrefs
{
	private const string PASSPHRASE = "SFR_SecurePrefs_2014";

	private static readonly byte[] m_tKey;
	private static readonly byte[] m_tIV;

	static SecurePrefs()
	{
		using (SHA256 sha = SHA256.Create())
		{
			m_tKey = sha.ComputeHash(Encoding.UTF8.GetBytes(PASSPHRASE));
			byte[] tIV = sha.ComputeHash(Encoding.UTF8.GetBytes(PASSPHRASE + "_IV"));
			m_tIV = new byte[16];
			Array.Copy(tIV, m_tIV, m_tIV.Length);
		}
	}

	#region ENCRYPTION

	public static string Encrypt(string strValue)
	{
		byte[] tData = Encoding.UTF8.GetBytes(strValue ?? string.Empty);

		using (Aes aes = CreateAes())
		using (ICryptoTransform encryptor = aes.CreateEncryptor())
		{
			return Convert.ToBase64String(encryptor.TransformFinalBlock(tData, 0, tData.Length));
		}
	}

	// Returns string.Empty when the text is not something Encrypt made
	public static string Decrypt(string strValue)
	{
		string strOut;
		return TryDecrypt(strValue, out strOut) ? strOut : string.Empty;
	}

	private static bool TryDecrypt(string strValue, out string strOut)
	{
		strOut = string.Empty;

		if (string.IsNullOrEmpty(strValue))
			return false;

		try
		{
			byte[] tData = Convert.FromBase64String(strValue);

			using (Aes aes = CreateAes())
			using (ICryptoTransform decryptor = aes.CreateDecryptor())
			{
				strOut = Encoding.UTF8.GetString(decryptor.TransformFinalBlock(tData, 0, tData.Length));
			}
			return true;
		}
		catch (FormatException)
		{
		}
		catch (CryptographicException)
		{
		}
		catch (ArgumentException)
		{
		}

		return false;
	}

	private static Aes CreateAes()
	{
		Aes aes = Aes.Create();
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		aes.Key = m_tKey;
		aes.IV = m_tIV;
		return aes;
	}

	#endregion

	#region PREFS

	public static bool HasKey(string strKey)
	{
		return PlayerPrefsWrapper.HasKey(Encrypt(strKey));
	}

	public static void DeleteKey(string strKey)
	{
		PlayerPrefsWrapper.DeleteKey(Encrypt(strKey));
	}

	public static void SetString(string strKey, string strValue)
	{
		PlayerPrefsWrapper.SetString(Encrypt(strKey), Encrypt(strValue));
	}

	public static string GetString(string strKey, string strDefaultValue)
	{
		string strValue;
		return TryGetValue(strKey, out strValue) ? strValue : strDefaultValue;
	}

	public static void SetInt(string strKey, int nValue)
	{
		SetString(strKey, nValue.ToString(CultureInfo.InvariantCulture));
	}

	public static int GetInt(string strKey, int nDefaultValue)
	{
		string strValue;
		int nValue;

		if (TryGetValue(strKey, out strValue) && int.TryParse(strValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out nValue))
			return nValue;

		return nDefaultValue;
	}

	public static void SetFloat(string strKey, float fValue)
	{
		SetString(strKey, fValue.ToString("R", CultureInfo.InvariantCulture));
	}

	public static float GetFloat(string strKey, float fDefaultValue)
	{
		string strValue;
		float fValue;

		if (TryGetValue(strKey, out strValue) && float.TryParse(strValue, NumberStyles.Float, CultureInfo.InvariantCulture, out fValue))
			return fValue;

		return fDefaultValue;
	}

	// Reads and decrypts the value kept under the encrypted key; false if it is missing or damaged
	private static bool TryGetValue(string strKey, out string strValue)
	{
		strValue = string.Empty;
		string strKeyEncrypted = Encrypt(strKey);

		if (!PlayerPrefsWrapper.HasKey(strKeyEncrypted))
			return false;

		return TryDecrypt(PlayerPrefsWrapper.GetString(strKeyEncrypted, string.Empty), out strValue);
	}

	#endregion
}
