/*
 * A coroutine started in Start raises the static EventDetonateMegabomb once, _Delay seconds later;
 * nothing happens if there are no listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MegaBombDetonator : MonoBehaviour
{
    public static event Action EventDetonateMegabomb;

    public float _Delay = 4f;

	// Use this for initialization
	void Start () 
    {

        StartCoroutine(DetonateMegabomb());
        
	}
	
    private IEnumerator DetonateMegabomb()
    {
        // WaitForSeconds counts scaled time, so a lower Time.timeScale stretches the delay.
        yield return new WaitForSeconds(_Delay);
        if (EventDetonateMegabomb != null)
        {
            EventDetonateMegabomb();
        }
    }
}
