/*
 * Holds a note type and a text string as inspector data on a GameObject.
 */
using UnityEngine;

public class ZALNORIA_Note : MonoBehaviour 
{
    public ZALNORIA_Enums.ENoteType _Type;
    public string _Text;
}
