/*
 * Loads avatar frame textures from Resources by building numbered paths under the Avatars folder.
 */
using UnityEngine;

public class Avatars : MonoBehaviour 
{
    public static Texture2D GetGrilAvatar(int frame)
    {
        return Resources.Load<Texture2D>("Avatars/Girl/Girl_" + frame);
    }

    public static Texture2D GetEvilAvatar(int stage, int frame)
    {
        return Resources.Load<Texture2D>("Avatars/Evil/Bad_" + stage + "_" + frame);
    }
}
