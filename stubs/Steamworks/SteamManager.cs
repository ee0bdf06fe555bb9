// Stand-in for Steamworks.NET's SteamManager sample script (Steam can't be had here): the Steam client runs, and
// its API is initialized, exactly while the Steam stand-in has a signed-in user (by default no one is).
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	public static bool Initialized
	{
		get { return SteamSocial.IsSignedIn; }
	}
}
