using UnityEngine;

public class AtomicVaultIsComingAtYou : MonoBehaviour {

	public Transform _VaultPivot; //Vault gameobject
	public Transform _Target; //Vault target
	public AnimationCurve _PositionCurve; //Between 2 transitions	
	public float _LinearSpeed; //Animation time * Position if = 1, one second
	public float _MinScreenY; //Screen position in relation to Vault position, of the last check before deactivation
	public float _SoundDelay; //Sound delay after camera shake call
	public float _ShakeDelay; //Delay before the camera shake starts
	public Vector3 _TargetOffset; //Offset from the camera -> target
	public Vector3 _AngularSpeed; //If vault rotation speed is needed

	private Vector3 m_vOriginPosition; //Vault origin position
	private Vector3 m_vTargetPosition; //Vault target position
	private float m_fTimer = 0.0f; 
	
	void Start () 
	{
		// Stays disabled until DetachVault turns it on, so Update runs only while the vault is
		// flying.
		enabled = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		m_fTimer+= Time.deltaTime*_LinearSpeed;
		// The timer covers 0..1 in 1/_LinearSpeed seconds, so a speed of 2 finishes in half a
		// second. The curve maps that time onto the slerp from the start point to the target.
		_VaultPivot.localPosition = Vector3.Slerp(m_vOriginPosition, _Target.localPosition, _PositionCurve.Evaluate(m_fTimer));
        _VaultPivot.Rotate(_AngularSpeed * Time.deltaTime);

        // Once past 1, the vault is hidden and this script stops until the next detach.
        if (m_fTimer > 1.0f)
        {
            _VaultPivot.gameObject.SetActive(false);
            enabled = false;
        }
	}

    void DetachVault()
    {
        float position = GameCamera.CoRaycastCamera.WorldToScreenPoint(_VaultPivot.position).y / Screen.height;
        Debug.Log("Vault normalized screen position y = " + position);

        // The launch happens only when the vault sits above _MinScreenY in normalized screen
        // height. Otherwise the call does nothing.
        if (position > _MinScreenY)
        {
            m_fTimer = 0.0f;
            m_vOriginPosition = _VaultPivot.localPosition;
            // The target is fixed relative to the main camera at detach time. Update then reads
            // its local position every frame.
            _Target.position = GameObject.FindWithTag("MainCamera").transform.position + _TargetOffset;
            
            enabled = true;
            Invoke("CameraShakeCall", _ShakeDelay);
			Invoke("SoundPlay", _SoundDelay);
        }
    }

    void CameraShakeCall()
    {
        GameObject.FindWithTag("MainCamera").SendMessage("CallBigShake", SendMessageOptions.DontRequireReceiver);
    }

	void SoundPlay()
	{
		if (GetComponent<AudioSource>()) 		
			GetComponent<AudioSource>().Play();		
	}
}
