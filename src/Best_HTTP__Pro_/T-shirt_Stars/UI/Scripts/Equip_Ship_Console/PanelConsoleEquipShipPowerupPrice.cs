/*
 * Shows the price of the powerup button currently selected on the equip-ship console. Selecting a
 * laser, energy shield or mega bomb button fades the panel in and runs InitState, which shows
 * either the can-buy or the can't-buy price. A purchase reruns InitState, and a failed buy attempt
 * plays the can't-buy animation. Opening the dialog or selecting start game hides the panel.
 */
using UnityEngine;

public class PanelConsoleEquipShipPowerupPrice : MonoBehaviour
{
	[Header("Fader")]
	public DialogFadeInOut	_Fader;

	[Header("State Can Buy")]
	public GameObject		_StateCanBuyRoot;
	public TextMesh			_StateCanBuyPrice;
	public AlignTextWithIcon	_AlignStateCanBuyPrice;

	[Header("State Can Not Buy")]
	public GameObject		_StateCanNotBuyRoot;
	public TextMesh			_StateCanNotBuyPrice;
	public Animation		_AnimStateCanNotBuyPrice;
	public AlignTextWithIcon	_AlignStateCanNotBuyPrice;



	/// <summary>
	/// The handlers sit on static events, so OnDestroy removes each one added here.
	/// </summary>
	void Awake()
	{
		ButtonConsoleBuyPowerupLaser.EventButtonLaserSelected				+= EvBtnBuyPowerupLaserSelected;
		ButtonConsoleBuyPowerupEnergyShield.EventButtonEnergyShieldSelected	+= EvBtnBuyPowerupEnergyShieldSelected;
		ButtonConsoleBuyPowerupMegabomb.EventButtonMegabombSelected			+= EvBtnBuyPowerupMegabombSelected;
		DialogConsoleEquipShip.EventDialogShowed							+= EvDialogEquipShipShowed;
		ButtonConsoleBuyPowerup.EventBoughtPowerup							+= EvPowerupBought;
		ButtonConsoleEquipShipStartGame.EventButtonSelected					+= EvButtonStartGameSelected;
		ButtonConsoleBuyPowerup.EventTriedToBuyButCant						+= EvTriedToBuyPowerupButCant;
	}

	void OnDestroy()
	{
		ButtonConsoleBuyPowerupLaser.EventButtonLaserSelected				-= EvBtnBuyPowerupLaserSelected;
		ButtonConsoleBuyPowerupEnergyShield.EventButtonEnergyShieldSelected	-= EvBtnBuyPowerupEnergyShieldSelected;
		ButtonConsoleBuyPowerupMegabomb.EventButtonMegabombSelected			-= EvBtnBuyPowerupMegabombSelected;
		DialogConsoleEquipShip.EventDialogShowed							-= EvDialogEquipShipShowed;
		ButtonConsoleBuyPowerup.EventBoughtPowerup							-= EvPowerupBought;
		ButtonConsoleEquipShipStartGame.EventButtonSelected					-= EvButtonStartGameSelected;
		ButtonConsoleBuyPowerup.EventTriedToBuyButCant						-= EvTriedToBuyPowerupButCant;
	}



	void EvDialogEquipShipShowed(DialogConsoleEquipShip pDialog)
	{
		_Fader.SetVisible(false);
	}

	void EvBtnBuyPowerupLaserSelected(ButtonConsoleBuyPowerupLaser pButton)
	{
		_Fader.Visible	= true;
		InitState(pButton);
	}

	void EvBtnBuyPowerupEnergyShieldSelected(ButtonConsoleBuyPowerupEnergyShield pButton)
	{
		_Fader.Visible	= true;
		InitState(pButton);
	}

	void EvBtnBuyPowerupMegabombSelected(ButtonConsoleBuyPowerupMegabomb pButton)
	{
		_Fader.Visible	= true;
		InitState(pButton);
	}

	void EvButtonStartGameSelected(ButtonConsoleEquipShipStartGame pButton)
	{
		_Fader.Visible	= false;
	}

	/// <summary>
	/// Rechecking after a purchase picks up the lower star total, so the panel may switch from
	/// can-buy to can't-buy or show neither state.
	/// </summary>
	void EvPowerupBought(int nPrice, ButtonConsoleBuyPowerup pButton)
	{
		InitState(pButton);
	}

	void EvTriedToBuyPowerupButCant(ButtonConsoleBuyPowerup pButton)
	{
		// The animation plays only in the ACTIVE_CANT state; other states that reject a purchase
		// leave the panel still.
		if (pButton.State == ButtonConsoleBuyPowerup.EState.ACTIVE_CANT)
		{
			_AnimStateCanNotBuyPrice.Play();
		}
	}



	void HideAllStates()
	{
		_StateCanBuyRoot.SetActive(false);
		_StateCanNotBuyRoot.SetActive(false);
	}

	void InitState(ButtonConsoleBuyPowerup pButton)
	{
		// Both roots are hidden first, so at most one state shows. If the button is not equipped
		// or is at its max count, neither state shows and the fader stays as it was.
		HideAllStates();

		if (pButton.IsEquiped && !pButton.IsMaxNumPowerups)
		{
			// A price equal to the star total counts as affordable: a price of 50 with 50 stars
			// shows can-buy, and with 49 stars shows can't-buy.
			if (pButton.PowerupBuyPrice <= SaveGame.CurrentNumCollectedStars)
			{
				_StateCanBuyRoot.SetActive(true);
				_StateCanBuyPrice.text		= pButton.PowerupBuyPrice.ToString();
				_AlignStateCanBuyPrice.Align();
			}
			else
			{
				_StateCanNotBuyRoot.SetActive(true);
				_StateCanNotBuyPrice.text	= pButton.PowerupBuyPrice.ToString();
				_AlignStateCanNotBuyPrice.Align();
			}
		}
	}
}
