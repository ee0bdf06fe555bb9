/*
 * GetMasterPath drops the last five characters of Application.dataPath, cuts at the last '/', and
 * appends '/'; for example, /p/Game/Assets gives /p/Game/.
 */
using UnityEngine;

public class FPS : MonoBehaviour {
	
	public static string GetMasterPath()
	{
        string masterpath = Application.dataPath.Substring( 0, Application.dataPath.Length - 5 );
        masterpath = masterpath.Substring( 0, masterpath.LastIndexOf( '/' ) );
        masterpath += "/";
		return masterpath;
	}
}
