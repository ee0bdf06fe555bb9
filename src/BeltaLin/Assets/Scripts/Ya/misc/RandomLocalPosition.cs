/*
 * At Start, places the object at a local position drawn separately per axis between the matching
 * components of _MinPosition and _MaxPosition.
 */
using UnityEngine;

public class RandomLocalPosition : MonoBehaviour
{
    public Vector3 _MinPosition;
    public Vector3 _MaxPosition;

	void Start ()
    {
        transform.localPosition = new Vector3(Random.Range(_MinPosition.x, _MaxPosition.x), Random.Range(_MinPosition.y, _MaxPosition.y), Random.Range(_MinPosition.z, _MaxPosition.z));
	}
}
