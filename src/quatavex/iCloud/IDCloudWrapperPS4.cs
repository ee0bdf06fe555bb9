/*
 * Empty class with no members and nothing callable.
 */
using UnityEngine;
using Prime31;

public class IDCloudWrapperPS4
{
	#region CUSTOM
	#endregion
}
