/*
 * Plays a timed rumble on gamepads by sampling two animation curves, one per motor, against the
 * time since the rumble began. Vibrate picks the players to rumble through ComposePlayersList and
 * switches the component on. Update then feeds both motors until the later curve's last key is
 * passed, and then switches itself off. Start either runs one rumble at once or leaves the
 * component disabled until Vibrate or ForceVibrate is called. Static player and dialog events
 * shrink the player list or stop the rumble early.
 */
using UnityEngine;
using System.Collections.Generic;
using Rewired;

public class GamepadVibrations : MonoBehaviour
{
    /// <summary>
    /// Motors are updated only on frames whose count is a multiple of this value; 1 updates them on
    /// every frame.
    /// </summary>
    public int _EveryNthFrame = 1;
    public AnimationCurve _BigMotorCurve;
    public AnimationCurve _SmallMotorCurve;
    public bool _Autostart;

    /// <summary>
    /// Seconds since the current rumble began; Vibrate and ForceVibrate reset it to zero.
    /// </summary>
    private float m_fTime = -1;
    private float m_fEndTime;
    private int m_nFrame;

    private List<Rewired.Player> m_Players = new List<Rewired.Player>();

    private void Awake()
    {
		Player.EventPlayerDestroyed += EvPlayerDestroyed;
        DialogConsolePauseMenu.EventBtnMainMenuPressed += EvDisable;
        DialogConsoleStageSummary.EventDialogShowed += EvDisable;
    }

	private void OnDestroy()
	{
		Player.EventPlayerDestroyed -= EvPlayerDestroyed;
        DialogConsolePauseMenu.EventBtnMainMenuPressed -= EvDisable;
        DialogConsoleStageSummary.EventDialogShowed -= EvDisable;
    }

    private void Start ()
    {
        if (_Autostart)
        {
            Vibrate();
        }
        else
        {
            enabled = false;
        }
	}

    private void Update()
    {
        // While the game is paused, neither the frame count nor the timer advances, so the rumble
        // resumes from the same point on the curves.
        if (Time.timeScale == 0.0f)
        {
            return;
        }

        m_nFrame++;
        m_fTime += Time.deltaTime;

        if (m_nFrame % _EveryNthFrame == 0)
        {
            foreach (Rewired.Player p in m_Players)
            {
                foreach (Joystick stick in p.controllers.Joysticks)
                {
                    // Motor 0 takes the big curve and motor 1 the small one. Each setting lasts
                    // three frames' worth of time so it does not lapse before the next sampled
                    // frame: with _EveryNthFrame 2 at 60 fps, a 0.05 s setting bridges the 0.033 s
                    // gap.
                    stick.SetVibration(0, _BigMotorCurve.Evaluate(m_fTime), Time.deltaTime * 3f);
                    stick.SetVibration(1, _SmallMotorCurve.Evaluate(m_fTime), Time.deltaTime * 3f);
                }
            }
        }

        if (m_fTime >= m_fEndTime)
        {
            enabled = false;
        }
    }

    public void Vibrate()
    {
        // The rumble lasts until the later of the two curves' last keys, e.g. curves ending at 0.4
        // s and 0.7 s give 0.7 s. Each curve needs at least one key.
        m_fEndTime = Mathf.Max(_BigMotorCurve.keys[_BigMotorCurve.keys.Length - 1].time, _SmallMotorCurve.keys[_SmallMotorCurve.keys.Length - 1].time);

        ComposePlayersList();

        // Nothing starts when no player qualifies or when both curves end at or before zero.
        if (m_Players.Count > 0 && m_fEndTime > 0.0f)
        {
            enabled = true;
            m_nFrame = 0;
            m_fTime = 0.0f;
        }
    }

    /// <summary>
    /// Rumbles Rewired player 0 without checking the vibration option, the controller type or the
    /// curve length.
    /// </summary>
    public void ForceVibrate()
    {
        m_Players.Clear();
        m_Players.Add(ReInput.players.GetPlayer(0));

        m_fEndTime = Mathf.Max(_BigMotorCurve.keys[_BigMotorCurve.keys.Length - 1].time, _SmallMotorCurve.keys[_SmallMotorCurve.keys.Length - 1].time);

        enabled = true;
        m_nFrame = 0;
        m_fTime = 0.0f;
    }

    /// <summary>
    /// Rebuilds the list from the first and second player. A player's Rewired player is added only
    /// if the player object exists and is not destroyed, its vibration option is on, and its last
    /// used controller is a joystick.
    /// </summary>
    private void ComposePlayersList()
    {
        m_Players.Clear();

        if (Player.singleton != null && !Player.singleton.IsDestroyed && GameInput.Vibration(Player.singleton.RewiredPlayerID) &&
            ReInput.players.GetPlayer(Player.singleton.RewiredPlayerID).controllers.GetLastActiveController() != null &&
            ReInput.players.GetPlayer(Player.singleton.RewiredPlayerID).controllers.GetLastActiveController().type == ControllerType.Joystick)
        {
            m_Players.Add(ReInput.players.GetPlayer(Player.singleton.RewiredPlayerID));
        }

        if (Player.secondPlayer != null && !Player.secondPlayer.IsDestroyed && GameInput.Vibration(Player.secondPlayer.RewiredPlayerID) &&
            ReInput.players.GetPlayer(Player.secondPlayer.RewiredPlayerID).controllers.GetLastActiveController() != null &&
            ReInput.players.GetPlayer(Player.secondPlayer.RewiredPlayerID).controllers.GetLastActiveController().type == ControllerType.Joystick)
        {
            m_Players.Add(ReInput.players.GetPlayer(Player.secondPlayer.RewiredPlayerID));
        }
    }

    private void EvPlayerDestroyed(Player player)
    {
        // Only a running rumble re-checks its players; if none remain, the rumble stops.
        if (enabled)
        {
            ComposePlayersList();
            if (m_Players.Count == 0)
            {
                enabled = false;
            }
        }
    }

    /// <summary>
    /// Bound to the main menu button and to the stage summary dialog, so either one cuts the rumble
    /// off at once.
    /// </summary>
    private void EvDisable()
    {
        enabled = false;
    }
}
