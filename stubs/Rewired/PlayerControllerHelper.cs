// Stands in for Rewired (the input plugin can't be had here); written from its callers in src/.
// A player's controllers: its own keyboard, the joysticks assigned to it, and its maps.

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
	public sealed partial class Player
	{
		public sealed class ControllerHelper
		{
			private readonly Keyboard m_Keyboard = new Keyboard();
			private readonly List<Joystick> m_listJoysticks = new List<Joystick>();
			private readonly MapHelper m_Maps = new MapHelper();
			internal Controller m_LastActive;

			internal ControllerHelper()
			{
			}

			public IList<Joystick> Joysticks
			{
				get { return m_listJoysticks.AsReadOnly(); }
			}

			public Keyboard Keyboard
			{
				get { return m_Keyboard; }
			}

			public int joystickCount
			{
				get { return m_listJoysticks.Count; }
			}

			public MapHelper maps
			{
				get { return m_Maps; }
			}

			// The controller that last gave input, null before any; a held key bound in a keyboard map makes it the keyboard
			public Controller GetLastActiveController()
			{
				if (m_Maps.AnyKeyHeld())
					m_LastActive = m_Keyboard;
				return m_LastActive;
			}

			// One of this player's controllers, null if it has none of that type and id
			public T GetController<T>(int controllerId) where T : Controller
			{
				if (m_Keyboard.id == controllerId && m_Keyboard is T)
					return m_Keyboard as T;
				foreach (Joystick joystick in m_listJoysticks)
				{
					if (joystick.id == controllerId && joystick is T)
						return joystick as T;
				}
				return null;
			}

			// Assigns a plugged-in joystick to this player; every player has its own keyboard already
			public void AddController<T>(int controllerId, bool removeFromOtherPlayers) where T : Controller
			{
				Joystick joystick = ReInput.FindJoystick(controllerId);
				if (joystick == null || !(joystick is T))
					return;

				if (removeFromOtherPlayers)
					ReInput.RemoveJoystickFromPlayers(joystick);
				AddJoystick(joystick);
			}

			internal void AddJoystick(Joystick joystick)
			{
				if (!m_listJoysticks.Contains(joystick))
					m_listJoysticks.Add(joystick);
			}

			internal void RemoveJoystick(Joystick joystick)
			{
				m_listJoysticks.Remove(joystick);
				if (m_LastActive == joystick)
					m_LastActive = null;
			}

			public sealed class MapHelper
			{
				private readonly List<ControllerMap> m_listMaps = new List<ControllerMap>();

				internal MapHelper()
				{
				}

				// Made empty on first request (Rewired's editor data is not here)
				public ControllerMap GetMap(ControllerType controllerType, int controllerId, int categoryId, int layoutId)
				{
					foreach (ControllerMap map in m_listMaps)
					{
						if (map.m_eControllerType == controllerType && map.m_nControllerId == controllerId &&
							map.m_nCategoryId == categoryId && map.m_nLayoutId == layoutId)
							return map;
					}

					ControllerMap newMap = new ControllerMap(controllerType, controllerId, categoryId, layoutId);
					m_listMaps.Add(newMap);
					return newMap;
				}

				// The elements of the keyboard maps
				IEnumerable<ActionElementMap> KeyboardElements()
				{
					return m_listMaps.Where(m => m.m_eControllerType == ControllerType.Keyboard).SelectMany(m => m.m_listElements);
				}

				// A key bound to any action in a keyboard map is held
				internal bool AnyKeyHeld()
				{
					return KeyboardElements().Any(e => Input.GetKey(e.keyCode));
				}

				// A key bound to the action in a keyboard map passes the test (held, went down, went up)
				internal bool AnyKey(int nActionId, Predicate<KeyCode> test)
				{
					return KeyboardElements().Any(e => e.actionId == nActionId && test(e.keyCode));
				}

				// The held keys bound to the action in the keyboard maps, each 1 on its positive pole and -1 on its negative one,
				// the other way where its element is inverted
				internal float KeysAxis(int nActionId)
				{
					return KeyboardElements().Where(e => e.actionId == nActionId && Input.GetKey(e.keyCode)).Sum(e => (e.axisContribution == Pole.Positive) != e.invert ? 1.0f : -1.0f);
				}

				// An element of the action is inverted in the joystick's maps
				internal bool IsInverted(Joystick joystick, int nActionId)
				{
					return joystick != null && m_listMaps.Exists(m => m.m_eControllerType == ControllerType.Joystick && m.m_nControllerId == joystick.id &&
						Array.Exists(m.GetElementMapsWithAction(nActionId), e => e.invert));
				}

				// Puts the maps of that controller type back as the host first bound them
				public void LoadDefaultMaps(ControllerType controllerType)
				{
					foreach (ControllerMap map in m_listMaps)
					{
						if (map.m_eControllerType == controllerType)
							map.RestoreDefaults();
					}
				}
			}
		}
	}
}
