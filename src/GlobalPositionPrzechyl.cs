/*
 * Tilts the object about z according to smoothed horizontal velocity: Przechyl degrees per unit of
 * speed, limited to ±MaxPrzechyl.
 */
using UnityEngine;

public class GlobalPositionPrzechyl : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Very short frames are skipped so dividing by deltaTime cannot blow up.
        if (Time.deltaTime > 0.001f)
        {
            // Velocity is previous minus current position, so the sign is opposite to the
            // movement.
            Vector3 new_delta = (prev_pos - transform.position) * (1f/Time.deltaTime);
            // Lerping by deltaTime each frame eases delta toward the new velocity instead of
            // jumping.
            delta = Vector3.Lerp(delta, new_delta, 1.0f * Time.deltaTime);

            transform.localRotation = Quaternion.AngleAxis(Mathf.Clamp(delta.x * Przechyl, -MaxPrzechyl, MaxPrzechyl), Vector3.forward);
            prev_pos = transform.position;
        }
        
	}

    private Vector3 delta;
    private Vector3 prev_pos;

    public float Przechyl = 50;
    public float MaxPrzechyl = 15f;
}
