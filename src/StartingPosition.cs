/*
 * Places the object at _Position in Awake. In Start it broadcasts that position through a static
 * event, after all Awake calls in the scene have run.
 */
using System;
using UnityEngine;

public class StartingPosition : MonoBehaviour
{
    public Vector3 _Position;
    public static event Action<Vector3> EventStartPositionChanged;
		
	private void Awake()
	{
		transform.position = _Position;
	}
	
	private void Start()
	{
        if (EventStartPositionChanged != null)
        {
            EventStartPositionChanged(_Position);
        }
	}
}
