/*
 * Shows the frame rate on a TextMesh. Update counts frames and, after each 0.1 s of real time,
 * computes fps and widens the min and max. UpdateText writes all three every 0.5 s after a 5 s
 * delay, and its first call resets min and max to drop startup readings; the right mouse button
 * resets them too.
 */
using UnityEngine;

public class benchmark : MonoBehaviour {


	private double updateInterval = 0.1;
	public float max_fps;
	public float min_fps = 1000;
	
	private TextMesh t;
	private float lastInterval;
	private float frames;
	private float fps;
	
	bool dupa;
	
	// Use this for initialization
	void Start () 
	{
		Destroy(gameObject);
		
		t = gameObject.GetComponent<TextMesh>();
		InvokeRepeating("UpdateText", 5.0f, 0.5f);
	}
	
	void  UpdateText ()
	{
		if(!dupa)
		{
			dupa = true;
			min_fps = 1000;
			max_fps = 0;
		}
		t.text = "min: " + min_fps.ToString("00.0") + " fps: " + fps.ToString("00.0" ) + " max: " + max_fps.ToString("00.0" );
	}
	
	// Update is called once per frame
	void Update () 
	{
		frames++;
        float now = Time.realtimeSinceStartup;
        if (now > lastInterval + updateInterval)
        {
			fps = frames/(now-lastInterval);
			frames = 0;
			lastInterval = now;
			
			max_fps = Mathf.Max(max_fps,fps);
			min_fps = Mathf.Min(min_fps,fps);
		}
		
		if(Input.GetMouseButtonDown(1))
		{
			min_fps = 1000;
			max_fps = 0;
		}
			
	}
}
