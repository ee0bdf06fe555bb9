// Stand-in for Steamworks.NET's SteamManager sample script (Steam can't be had here): no Steam client runs, so
// the Steam API is never initialized and the game takes its non-Steam paths.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	public static bool Initialized
	{
		get { return false; }
	}
}
