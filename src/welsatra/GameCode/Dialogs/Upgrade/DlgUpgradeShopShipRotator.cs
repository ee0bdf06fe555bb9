/*
 * Turns the ship model toward the angle stored on the selected upgrade button. Update runs only
 * while it is turning, because the component is enabled on selection and disables itself once it
 * is within 0.1 degrees. Showing the shop snaps the model to identity.
 */
using UnityEngine;

public class DlgUpgradeShopShipRotator : MonoBehaviour
{
#region VARIABLES

	// Settings
	public float _Speed = 10.0f;

	// COMPONENTS
	private Transform m_COTransform = null;

	// Rotations
	private Quaternion m_vDestRotation;


#endregion // VARIABLES

#region BASE_FUNCTIONS

	void Awake()
	{
		m_COTransform = transform;
		m_vDestRotation = m_COTransform.localRotation;

		// Starts disabled so Update costs nothing until a button is selected.
		enabled = false;

		BtnBuyUpgrade.EventButtonSelected += BtnBuyUpgrade_EventButtonSelected;
		DialogConsoleUpgradeShop.EventShowDialog += DialogConsoleUpgradeShop_EventShowDialog;
	}

	void OnDestroy()
	{
		BtnBuyUpgrade.EventButtonSelected -= BtnBuyUpgrade_EventButtonSelected;
		DialogConsoleUpgradeShop.EventShowDialog -= DialogConsoleUpgradeShop_EventShowDialog;

	}

	// Update is called once per frame
	void Update()
	{
		// Turns at most _Speed degrees per second on unscaled time, so it still moves when
		// timeScale is 0; at _Speed 10 a 0.02 s frame turns 0.2 degrees.
		m_COTransform.localRotation = Quaternion.RotateTowards(m_COTransform.localRotation, m_vDestRotation, _Speed * Time.unscaledDeltaTime);

		if(Quaternion.Angle(m_COTransform.localRotation, m_vDestRotation) < 0.1f)
		{
			enabled = false;
		}
	}

	private void BtnBuyUpgrade_EventButtonSelected(BtnBuyUpgrade pButton)
	{
		m_vDestRotation = Quaternion.Euler(pButton._ShipAngle);
		enabled = true;
	}

	private void DialogConsoleUpgradeShop_EventShowDialog()
	{
		// Only the current rotation is reset; the target and the enabled flag are left as they
		// were.
		m_COTransform.localRotation = Quaternion.identity;
	}

#endregion // BASE_FUNCTIONS
}
