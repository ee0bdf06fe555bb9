/*
 * Exposes a serialized GUISkin field on a MonoBehaviour that has no methods.
 */
using UnityEngine;

public class DownloadObb : MonoBehaviour {
	public GUISkin mySkin;
}
