// Stands in for Rewired (the input plugin can't be had here); written from its callers in src/.
// A player's actions are plain state set by the host or a test (SetButton, SetAxis), like a
// virtual pad and keyboard; a button is also held, and an axis moved, by the keys (UnityEngine.Input)
// bound to it in the player's keyboard maps, and an axis inverted by its maps' elements. Edges are
// told apart by UnityEngine.Time.frameCount.

using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public sealed partial class Player
	{
		// One action: its value and the frame its button state last changed
		private sealed class ActionState
		{
			public float m_fValue;
			public bool m_bPressed;
			public int m_nChangedFrame = int.MinValue;
			public float m_fActiveSince;
			public Joystick m_Joystick;		// the joystick that set the value, null for the keyboard
		}

		// One delegate added with AddInputEventDelegate
		private sealed class EventEntry
		{
			public Action<InputActionEventData> m_Callback;
			public InputActionEventType m_eEventType;
		}

		private readonly int m_nId;
		private readonly ControllerHelper m_Controllers = new ControllerHelper();
		private readonly Dictionary<int, ActionState> m_dictActions = new Dictionary<int, ActionState>();
		private readonly List<EventEntry> m_listEvents = new List<EventEntry>();

		internal Player(int nId)
		{
			m_nId = nId;
		}

		public int id
		{
			get { return m_nId; }
		}

		public ControllerHelper controllers
		{
			get { return m_Controllers; }
		}

		// Held: the action's value is positive (a pressed button is 1)
		public bool GetButton(int actionId)
		{
			ActionState state = FindState(actionId);
			return (state != null && state.m_bPressed) || m_Controllers.maps.AnyKey(actionId, Input.GetKey);
		}

		// Went down in this frame
		public bool GetButtonDown(int actionId)
		{
			ActionState state = FindState(actionId);
			return (state != null && state.m_bPressed && state.m_nChangedFrame == Time.frameCount) || m_Controllers.maps.AnyKey(actionId, Input.GetKeyDown);
		}

		// Went up in this frame
		public bool GetButtonUp(int actionId)
		{
			ActionState state = FindState(actionId);
			return (state != null && !state.m_bPressed && state.m_nChangedFrame == Time.frameCount) || m_Controllers.maps.AnyKey(actionId, Input.GetKeyUp);
		}

		// What the host set, the other way where its joystick's map element for the action is inverted, plus 1 for each held
		// key bound to the action in a keyboard map on its positive pole and -1 on its negative one (the other way where the
		// key's element is inverted); within [-1, 1]
		public float GetAxis(int actionId)
		{
			ActionState state = FindState(actionId);
			float fValue = state == null ? 0.0f : m_Controllers.maps.IsInverted(state.m_Joystick, actionId) ? -state.m_fValue : state.m_fValue;
			return Mathf.Clamp(fValue + m_Controllers.maps.KeysAxis(actionId), -1.0f, 1.0f);
		}

		// Any action active, either way
		public bool GetAnyButton()
		{
			// Keys held through keyboard maps are not counted, and a negative value counts too.
			foreach (ActionState state in m_dictActions.Values)
			{
				if (state.m_fValue != 0.0f)
					return true;
			}
			return false;
		}

		/// <summary>
		/// updateLoop is ignored: Update events come only from ReInput.Tick, button events from
		/// SetAxis.
		/// </summary>
		public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType = InputActionEventType.Update)
		{
			EventEntry entry = new EventEntry();
			entry.m_Callback = callback;
			entry.m_eEventType = eventType;
			m_listEvents.Add(entry);
		}

		public void RemoveInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType = InputActionEventType.Update)
		{
			m_listEvents.RemoveAll(e => e.m_Callback == callback && e.m_eEventType == eventType);
		}

		#region Host API (not Rewired's)
		// Presses or releases a button action; the controller (default: the keyboard) becomes the last active one on a press
		public void SetButton(int actionId, bool pressed, Controller controller = null)
		{
			SetAxis(actionId, pressed ? 1.0f : 0.0f, controller);
		}

		// Sets an action's value; a positive value holds its button. A change of the button state
		// is stamped with this frame (the next one when set between frames) and raises ButtonJustPressed / ButtonJustReleased at once.
		public void SetAxis(int actionId, float value, Controller controller = null)
		{
			ActionState state = FindState(actionId);
			if (state == null)
			{
				state = new ActionState();
				m_dictActions.Add(actionId, state);
			}

			if (value != 0.0f)
			{
				if (state.m_fValue == 0.0f)
					state.m_fActiveSince = Time.unscaledTime;
				m_Controllers.m_LastActive = controller ?? m_Controllers.Keyboard;
			}
			state.m_fValue = value;
			state.m_Joystick = controller as Joystick;

			bool bPressed = value > 0.0f;
			if (bPressed == state.m_bPressed)
				return;

			state.m_bPressed = bPressed;
			state.m_nChangedFrame = UnityEngine.EngineLoop.InFrame ? Time.frameCount : Time.frameCount + 1;
			RaiseEvents(actionId, bPressed ? InputActionEventType.ButtonJustPressed : InputActionEventType.ButtonJustReleased);
		}
		#endregion

		// Seconds the action has been non-zero
		internal float GetAxisTimeActive(int actionId)
		{
			// Time held through mapped keys is not counted.
			ActionState state = FindState(actionId);
			if (state == null || state.m_fValue == 0.0f)
				return 0.0f;
			return Time.unscaledTime - state.m_fActiveSince;
		}

		// Update events go to every action that has a state (from ReInput.Tick)
		internal void RaiseUpdateEvents()
		{
			// An action moved only by mapped keys has no state here, so it gets no Update event.
			foreach (int nActionId in new List<int>(m_dictActions.Keys))
				RaiseEvents(nActionId, InputActionEventType.Update);
		}

		private void RaiseEvents(int nActionId, InputActionEventType eEventType)
		{
			if (m_listEvents.Count == 0)
				return;

			InputActionEventData data = new InputActionEventData(this, nActionId);
			foreach (EventEntry entry in m_listEvents.ToArray())
			{
				if (entry.m_eEventType == eEventType)
					entry.m_Callback(data);
			}
		}

		private ActionState FindState(int nActionId)
		{
			ActionState state;
			m_dictActions.TryGetValue(nActionId, out state);
			return state;
		}
	}
}
