using UnityEngine;
using System;

// Ship skin of the equip-ship dialog: each press puts the next collected skin on the ship of the player who pressed
// (the co-op player's own one when he has joined). Shown with the other buttons once the dialog is ready.
public class ButtonConsoleEquipShipSkins : ButtonConsoleSelectOption
{
	public static event Action EventNextSkinSelected;

	public static event Action<ButtonConsoleEquipShipSkins> EventButtonSelected;

	private bool HasCollectedAnySkin
	{
		get { return SkinsManager.singleton.HasCollectedAnySkin && !((GameSettings.SelectedStageType == GameSettings.EStageType.TOURNAMENT) && (GameSettings.SelectedTournamentType == Tournament.ETourtnamentType.CHRISTMAS)); }
	}

	protected override void Awake()
	{
		base.Awake();

		DialogConsoleEquipShip.EventShowButtons += EvShowButtons;
		DialogConsoleEquipShip.EventExtraLaserFromCard += EvShowButtons;
		DialogConsoleEquipShip.EventExtraEnergyShieldFromCard += EvShowButtons;
		DialogConsoleEquipShip.EventExtraMegabombFromCard += EvShowButtons;
		ButtonConsoleEquipShipStartGame.EventButtonPressed += EvBtnStartPressed;
	}

	void OnDestroy()
	{
		DialogConsoleEquipShip.EventShowButtons -= EvShowButtons;
		DialogConsoleEquipShip.EventExtraLaserFromCard -= EvShowButtons;
		DialogConsoleEquipShip.EventExtraEnergyShieldFromCard -= EvShowButtons;
		DialogConsoleEquipShip.EventExtraMegabombFromCard -= EvShowButtons;
		ButtonConsoleEquipShipStartGame.EventButtonPressed -= EvBtnStartPressed;
	}

	public override void Init()
	{
		base.Init();
		SetVisible(false);
	}

	private void EvShowButtons()
	{
		if (HasCollectedAnySkin)
		{
			Visible = true;
		}
	}

	private void EvBtnStartPressed(ButtonConsoleEquipShipStartGame pButton)
	{
		if (HasCollectedAnySkin)
		{
			Visible = false;
		}
	}

	protected override void SetSelected(bool bSelected)
	{
		base.SetSelected(bSelected);

		if (bSelected)
		{
			if (EventButtonSelected != null)
			{
				EventButtonSelected(this);
			}
		}
	}

	public override void EvGamePadBtnDown(Action<TDialogComponent, int, Camera> performAction, int playerId = -1)
	{
		base.EvGamePadBtnDown(performAction, playerId);

		if (!HasCollectedAnySkin)
		{
			return;
		}

		if (EventNextSkinSelected != null)
		{
			EventNextSkinSelected();
		}

		// the ship takes the skin when SkinsManager tells it (Player.EventSkinChangeComplete)
		bool bMainPlayer = Player.secondPlayer == null || SkinsManager.singleton.SelectedSkinCoop == null || playerId != Player.secondPlayer.RewiredPlayerID;
		SkinsManager.singleton.selectNextUnlockedSkin(bMainPlayer);
	}
}
