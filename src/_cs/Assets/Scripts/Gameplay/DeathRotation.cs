using UnityEngine;

public class DeathRotation : MonoBehaviour
{
	//czas hamowania
    float hamowanie_timer = 0.0f;
    //obrot docelowy
    Quaternion target;
    //jak szybko dojedzie (moze byc 2)
    public float MinStopni = 5.0f;
    public float MaxStopni = 15.0f;
    public float Predkosc = 2.0f;
    
    //czas hamowania w sekundach (im mniejsze liczby tym kruchkie spadanie)
    //ustawic 0 zeby nie wyhamowywało tylko szło ciagle
    public float CzasHamowania = 1.0f;
    
    [HideInInspector]
	public Vector3 real_velocity;
    
	// Use this for initialization
	void Start () 
	{
		//ustawiam wielokrotność docelowego obrotu
		float stopni = Random.Range(MinStopni, MaxStopni);	
        if (Random.value > 0.5f) stopni *= -1;
		// Random yaw offset between MinStopni and MaxStopni, in either direction with equal
		// chance.
		target = transform.localRotation * Quaternion.AngleAxis(stopni, Vector3.up);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Drift slows linearly to zero over CzasHamowania seconds and stays there, since Lerp
		// clamps. With 1 s, velocity is halved at 0.5 s. A value of 0 keeps full velocity, and the
		// rotation eases toward target by a fixed fraction per frame.
		float hamowanie = CzasHamowania > 0.0f ? Mathf.Lerp(1.0f, 0.0f, hamowanie_timer / CzasHamowania) : 1.0f;
		transform.position += real_velocity * hamowanie * Time.deltaTime;

		//hamowanie z tempem Predkosc
		transform.localRotation = Quaternion.Slerp(transform.localRotation, target, Predkosc * Time.deltaTime);
		
		//stoper
		hamowanie_timer += Time.deltaTime;
	}
}
