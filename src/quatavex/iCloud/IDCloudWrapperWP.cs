/*
 * Empty class with no members and nothing callable.
 */
using UnityEngine;
using Prime31;

public class IDCloudWrapperWP
{
	#region CUSTOM
	#endregion
}
