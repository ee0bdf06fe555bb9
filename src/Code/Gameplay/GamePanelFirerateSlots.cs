/*
 * Shows the firerate bar as a row of slot renderers. The first N slots are drawn in their active
 * color and the rest in their inactive color. When the selected skin halves the maximum firerate,
 * the trailing slots are hidden. The highest active slot is set blinking. Awake subscribes to
 * static game events and OnDestroy removes them. Stage start sets the first count from cards and
 * the players' skins, each later single-shot change recomputes it from the slowest player, and
 * game over resets it to zero. A main boss entry or a boss fade signal hides the bar and drops
 * most subscriptions.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class GamePanelFirerateSlots : MonoBehaviour
{
	/// <summary>
	/// Fader for the whole bar. Its current Alpha scales every slot color, and InitFireRateSlots
	/// sets a per-slot maximum alpha on it.
	/// </summary>
	public DialogFadeInOut _FadeFirerate;

	#region MEMBER VARIABLES

	[Header("Firerate Settings")]
	[ArrayPrettyIndexer(firstPrefix="Slot")]
	public FirerateData[] _FireRateSlots;

	/// <summary>
	/// Per-slot data. The alpha of each color is also passed to the fader as that slot's maximum
	/// alpha.
	/// </summary>
	[Serializable]
	public class FirerateData
	{
		public Renderer _Renderer;
		public Color _ColorActive;
		public Color _ColorNotActive;

		public BlinkRenderer _BlinkRenderer;
	}
	#endregion



	#region MONOBEHAVIOUR
	private void Awake()
	{
		Player.EventFireRateChanged += EvFireRateChanged;
		Player.EventEndAnimFlyIntoStage += EvEndAnimFlyIntoStage;
		Stage.EventGameOver += EvGameOver;
		DialogConsoleEquipShip.EventStartStagePressed += EvBtnStartStagePressed;
		OutroSequence.EventOutroStarted += EvOutroStarted;
		Boss.EventBossEnteredStage += Boss_EventBossEnteredStage;
		Boss.EventStartFadeFirerate += Boss_EventStartFadeFirerate;
	}

	private void OnDestroy()
	{
		Player.EventFireRateChanged -= EvFireRateChanged;
		Player.EventEndAnimFlyIntoStage -= EvEndAnimFlyIntoStage;
		Stage.EventGameOver -= EvGameOver;
		DialogConsoleEquipShip.EventStartStagePressed -= EvBtnStartStagePressed;
		OutroSequence.EventOutroStarted -= EvOutroStarted;
		Boss.EventBossEnteredStage -= Boss_EventBossEnteredStage;
		Boss.EventStartFadeFirerate -= Boss_EventStartFadeFirerate;
	}

	/// <summary>
	/// Only the main boss hides the bar; other bosses leave it as it is.
	/// </summary>
	void Boss_EventBossEnteredStage (Boss pBoss)
	{
		if (pBoss.IsMainBoss)
		{
			HideFirerate();
		}
	}
	
	void Boss_EventStartFadeFirerate (Boss pBoss)
	{
		HideFirerate();
	}

	/// <summary>
	/// Fades the bar out and unsubscribes from the firerate, fly-in, game over, start, outro and
	/// boss-entry events, so nothing shown later in this class shows or recolors the bar again.
	/// </summary>
	void HideFirerate()
	{
		_FadeFirerate.Visible = false;

		Player.EventFireRateChanged -= EvFireRateChanged;
		Player.EventEndAnimFlyIntoStage -= EvEndAnimFlyIntoStage;
		Stage.EventGameOver -= EvGameOver;
		DialogConsoleEquipShip.EventStartStagePressed -= EvBtnStartStagePressed;
		OutroSequence.EventOutroStarted -= EvOutroStarted;
		Boss.EventBossEnteredStage -= Boss_EventBossEnteredStage;
	}


	private void Start()
	{
		// Hide fire rate at the beginning
		_FadeFirerate.SetVisible(false);
	}


	#endregion

	/// <summary>
	/// Recolors and blinks the slots for a firerate count. For example, with ten slots and
	/// nActiveSlots = 3, slots 0 to 2 get the active color, slots 3 to 9 get the inactive color,
	/// and slot 2 blinks.
	/// </summary>
	void InitFireRateSlots(int nActiveSlots)
	{
		// Half of the global max upgrade value, using integer division, is cut from the end of the
		// bar when the skin halves the max firerate; otherwise nothing is cut.
		int nNumExtraFireratesRemoved = SkinsManager.singleton.MaxFirerateHalved ? (TSingleton<GlobalGameData>.singleton._MaxUpgradeVal / 2) : 0;

		// Keeps indexing in range: with ten slots, a count of 12 becomes 10 and a negative count
		// becomes 0.
		nActiveSlots = Mathf.Clamp(nActiveSlots, 0, _FireRateSlots.Length);
		for (int i = 0; i < nActiveSlots; i++)
		{
			_FadeFirerate.SetMaxAlpha(i, _FireRateSlots[i]._ColorActive.a);
			// The color alpha is multiplied by the fader's current Alpha so the slot matches any
			// fade already in progress.
			_FireRateSlots[i]._Renderer.material.color = new Color(_FireRateSlots[i]._ColorActive.r, _FireRateSlots[i]._ColorActive.g, _FireRateSlots[i]._ColorActive.b, _FadeFirerate.Alpha * _FireRateSlots[i]._ColorActive.a);
		}
		
		for (int i = 0; i < _FireRateSlots.Length; i++)
		{
			// With ten slots and 5 removed, indices 5 to 9 are deactivated. They are still colored
			// by the loops around this one.
			if (i >= _FireRateSlots.Length - nNumExtraFireratesRemoved)
			{
				_FireRateSlots[i]._Renderer.gameObject.SetActive(false);
			} else
			{
				_FireRateSlots[i]._Renderer.gameObject.SetActive(true);
			}
		}
		
		for (int i = nActiveSlots; i < _FireRateSlots.Length; i++)
		{
			_FadeFirerate.SetMaxAlpha(i, _FireRateSlots[i]._ColorNotActive.a);
			_FireRateSlots[i]._Renderer.material.color = new Color(_FireRateSlots[i]._ColorNotActive.r, _FireRateSlots[i]._ColorNotActive.g, _FireRateSlots[i]._ColorNotActive.b, _FadeFirerate.Alpha * _FireRateSlots[i]._ColorNotActive.a);
		}
		
		// Blinking
		if (nActiveSlots > 0)
		{
			// If the slot below the new top slot is still blinking, the new top slot takes over
			// its timer, phase and delay so the blink continues without restarting.
			if (nActiveSlots > 1)
			{
				if (_FireRateSlots[nActiveSlots - 2]._BlinkRenderer.IsBlinking == false)
					_FireRateSlots[nActiveSlots - 1]._BlinkRenderer.StartAnim(_FireRateSlots[nActiveSlots - 1]._ColorActive, _FireRateSlots[nActiveSlots - 1]._ColorNotActive);
				else
					_FireRateSlots[nActiveSlots - 1]._BlinkRenderer.StartAnim(_FireRateSlots[nActiveSlots - 2]._BlinkRenderer.Timer,
					                                                          _FireRateSlots[nActiveSlots - 2]._BlinkRenderer.IsActiveBlink,
					                                                          _FireRateSlots[nActiveSlots - 1]._ColorActive,
					                                                          _FireRateSlots[nActiveSlots - 1]._ColorNotActive,
					                                                          _FireRateSlots[nActiveSlots - 2]._BlinkRenderer.CurrentDelay);
			} else
				_FireRateSlots[nActiveSlots - 1]._BlinkRenderer.StartAnim(_FireRateSlots[nActiveSlots - 1]._ColorActive, _FireRateSlots[nActiveSlots - 1]._ColorNotActive);
		}
	}
	
	
	#region EVENTS
	/// <summary>
	/// Sets the starting count. A timed max-firerate card fills every slot; otherwise the card's
	/// extra firerates are used. This is compared with the lowest skin StartFireRate, capped at
	/// 100, and the larger value wins. For example, card 2 with skins 3 and 4 gives max(2, 3) = 3
	/// slots.
	/// </summary>
	private void EvBtnStartStagePressed()
	{
		int nInitFirerates = CardsManager.singleton.IsTimedMaxFirerate ? _FireRateSlots.Length : CardsManager.singleton.NumExtraFirerates;
		int minSingleShotFirerate = 100;
		if (Player.secondPlayer != null)
		{
			// Filters the player list down to the first and second player, so only those two skins
			// take part in the minimum.
			foreach (Player player in Player._Players)
			{
				if (player == Player.singleton || player == Player.secondPlayer)
				{
					minSingleShotFirerate = Mathf.Min(minSingleShotFirerate, player.SelectedSkin.StartFireRate);
				}
			}
		} else
		{
			minSingleShotFirerate = Mathf.Min(minSingleShotFirerate, Player.singleton.SelectedSkin.StartFireRate);
		}
		InitFireRateSlots(Mathf.Max(nInitFirerates, minSingleShotFirerate));
	}

	private void EvEndAnimFlyIntoStage(Player pPlayer)
	{
		_FadeFirerate.Visible = true;
	}
	
	private void EvSloMotionEnabled()
	{
	}

	/// <summary>
	/// Only single-shot changes move the bar. It shows the lowest current single-shot firerate of
	/// the two players, starting from a ceiling of 100.
	/// </summary>
	void EvFireRateChanged(eWeaponType weapon)
	{
		if(weapon == eWeaponType.SingleShot)
		{
			int minFireRate = 100;
			foreach (Player player in Player._Players)
			{
				if (player == Player.singleton || player == Player.secondPlayer)
				{
					minFireRate = Mathf.Min(minFireRate, player.GetSingleShotFireRate());
				}
			}
			InitFireRateSlots(minFireRate);
		}
	}
	
	private void EvGameOver()
	{
		// Every blink is stopped first, because InitFireRateSlots(0) only recolors the slots as
		// inactive and starts no new blink.
		DisableBlinking();
		InitFireRateSlots(0);
	}

	private void EvOutroStarted()
	{
		_FadeFirerate.SetVisible(false);
	}
	#endregion
	
	
	#region OTHERS (STARTING POINT, INTRO ....)
	private void DisableBlinking()
	{
		for (int i = 0; i < _FireRateSlots.Length; i++)
		{
			_FireRateSlots[i]._BlinkRenderer.Stop();
		}
	}
	#endregion
	
	#region Init
	/// <summary>
	/// Editor context-menu helper. It replaces the inspector array with ten entries taken from the
	/// children "sbar_0" to "sbar_9" under "bar" inside "CollectedFireRate", with both colors set
	/// to white. Those children must exist, or the lookups fail.
	/// </summary>
	[ContextMenu("Init Firerate Slots")]
	public void InitPowerUpBtnsSet()
	{
		_FireRateSlots = new FirerateData[10];
		
		Transform root = TransformExtension.FindChildRecursively(TransformExtension.FindChildRecursively(transform, "CollectedFireRate"), "bar");
		for (int i = 0; i < 10; ++i)
		{
			_FireRateSlots[i] = new FirerateData();
			_FireRateSlots[i]._ColorActive = Color.white;
			_FireRateSlots[i]._ColorNotActive = Color.white;
			_FireRateSlots[i]._Renderer = root.FindChild("sbar_" + i).GetComponent<Renderer>();
			_FireRateSlots[i]._BlinkRenderer = root.FindChild("sbar_" + i).GetComponent<BlinkRenderer>();
		}
	}
	#endregion
}
