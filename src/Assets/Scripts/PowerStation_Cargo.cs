/*
 * Toggles a station model depending on whether cargo is available for the selected stage. When it
 * is available, the station calls Cargo.Collect once, as soon as the cargo object is within
 * PickupRange of the station's main-plane position; Disable then turns the component off so
 * Collect is not repeated.
 */
using UnityEngine;

public class PowerStation_Cargo : MonoBehaviour
{
	[Range(0.0f, 2.0f)]
	public float PickupRange;

	public GameObject EnabledModel;
	public GameObject DisabledModel;

	public Cargo _Cargo;
	private Transform m_COTransformCargo;
    private Transform m_COTransform;    

    public Vector3 Position
    {
        get { return m_COTransform.position; }
    }

    private bool m_bIsInitialized;
    /// <summary>
    /// Stored squared, so Update can compare squared distances without a square root; for example,
    /// range 1.5 gives 2.25.
    /// </summary>
    private float m_fSqrPickupRange;

	// Use this for initialization
    void Awake()
    {
        if (!m_bIsInitialized)
            Init();
    }

    public void Init()
    {
        if (_Cargo == null)
            _Cargo = FindObjectOfType<Cargo>();
        m_fSqrPickupRange = PickupRange * PickupRange;
        m_COTransformCargo = _Cargo.transform;
        m_COTransform = transform;

        if (TSingleton<Promocje>.singleton.IsCargoAvailable(GameSettings.SelectedStage))
        {
            EnabledModel.SetActive(true);
            DisabledModel.SetActive(false);
        }
        else
        {
            EnabledModel.SetActive(false);
            DisabledModel.SetActive(true);
            // Disabling the component stops Update, so an unavailable station never collects.
            enabled = false;
            return;
        }
    }

	// Update is called once per frame
	void Update()
	{
        var pos = TSingleton<GameCamera>.singleton.GetMainPlanePosition(m_COTransform.position);
		if ((pos - m_COTransformCargo.position).sqrMagnitude < m_fSqrPickupRange)
		{
			Collect();
		}
	}

	private void Disable()
	{
		EnabledModel.SetActive(false);
		DisabledModel.SetActive(true);
        // Turning the component off ends the per-frame check, so Collect runs only once.
        enabled = false;
    }

    private void Collect()
	{
		_Cargo.Collect(this);
		Disable();
    }
}
