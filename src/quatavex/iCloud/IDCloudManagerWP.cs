/*
 * Platform manager subclass that adds nothing to the IDCloudManager base.
 */
using UnityEngine;
using ICSharpCode.SharpZipLib.Tar;
using Prime31;

public class IDCloudManagerWP : IDCloudManager
{
	#region CUSTOM
	#endregion
}
