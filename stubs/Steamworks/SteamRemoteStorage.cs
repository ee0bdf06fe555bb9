// Stand-in for Steamworks.NET's SteamRemoteStorage (Steam can't be had here): the cloud is a folder on disk,
// <persistentDataPath>/SteamCloud, so that a cloud file written can be read back.
using System;
using System.IO;

namespace Steamworks
{
	public static class SteamRemoteStorage
	{
		static string CloudPath(string pchFile)
		{
			return Path.Combine(UnityEngine.Application.persistentDataPath, "SteamCloud", pchFile);
		}

		public static bool IsCloudEnabledForApp()
		{
			return true;
		}

		public static bool IsCloudEnabledForAccount()
		{
			return true;
		}

		public static bool FileExists(string pchFile)
		{
			return File.Exists(CloudPath(pchFile));
		}

		// The file's size in bytes, 0 when there is none.
		public static int GetFileSize(string pchFile)
		{
			FileInfo info = new FileInfo(CloudPath(pchFile));
			return info.Exists ? (int)info.Length : 0;
		}

		// Reads up to cubDataToRead bytes into pvData; returns the bytes read.
		public static int FileRead(string pchFile, byte[] pvData, int cubDataToRead)
		{
			string strPath = CloudPath(pchFile);
			if (pvData == null || cubDataToRead <= 0 || !File.Exists(strPath))
			{
				return 0;
			}
			byte[] abData = File.ReadAllBytes(strPath);
			int nCount = Math.Min(Math.Min(cubDataToRead, pvData.Length), abData.Length);
			Array.Copy(abData, pvData, nCount);
			return nCount;
		}

		// Writes the first cubData bytes of pvData as the whole file; fails, writing nothing, while no Steam client runs.
		public static bool FileWrite(string pchFile, byte[] pvData, int cubData)
		{
			if (!SteamManager.Initialized || pvData == null || cubData < 0 || cubData > pvData.Length)
			{
				return false;
			}
			try
			{
				string strPath = CloudPath(pchFile);
				Directory.CreateDirectory(Path.GetDirectoryName(strPath));
				using (FileStream fs = new FileStream(strPath, FileMode.Create, FileAccess.Write))
				{
					fs.Write(pvData, 0, cubData);
				}
				return true;
			}
			catch (IOException)
			{
				return false;
			}
			catch (UnauthorizedAccessException)
			{
				return false;
			}
		}
	}
}
