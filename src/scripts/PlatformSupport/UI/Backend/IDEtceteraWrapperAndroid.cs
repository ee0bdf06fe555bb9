/*
 * Declares an empty class; it has no members or behaviour.
 */
using System.Diagnostics;

using UnityEngine;

using Debug = UnityEngine.Debug;

public class IDEtceteraWrapperAndroid
{
}
