// Stand-in for UnityEngine.Input (Unity's engine can't be had here): keys, mouse buttons and touches as the host
// or a test sets them (SetKey, SetMouseButton, SetMousePosition are the stand-in's own; no axis is set, so each
// reads 0); a change made between frames shows as "down" or "up" in the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		LeftShift = 304,
		LeftControl = 306,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
		JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9
	}

	public struct Touch
	{
		public float pressure { get; set; }
		public float maximumPossiblePressure { get; set; }
	}

	public static class Input
	{
		struct Edge
		{
			public bool m_bHeld;
			public int m_nFrame;
		}

		static readonly Dictionary<KeyCode, Edge> s_Keys = new Dictionary<KeyCode, Edge>();
		static readonly Dictionary<int, Edge> s_MouseButtons = new Dictionary<int, Edge>();

		public static Vector3 mousePosition { get; private set; }

		public static Vector3 acceleration
		{
			get { return Vector3.zero; }
		}

		public static bool touchPressureSupported
		{
			get { return false; }
		}

		public static int touchCount
		{
			get { return 0; }
		}

		public static Touch[] touches
		{
			get { return new Touch[0]; }
		}

		// The frame in which a change made now is seen.
		static int ChangeFrame
		{
			get { return EngineLoop.InFrame ? Time.frameCount : Time.frameCount + 1; }
		}

		static void Set<TKey>(Dictionary<TKey, Edge> states, TKey key, bool held)
		{
			Edge e;
			states.TryGetValue(key, out e);
			if (e.m_bHeld != held)
			{
				states[key] = new Edge { m_bHeld = held, m_nFrame = ChangeFrame };
			}
		}

		static bool Held<TKey>(Dictionary<TKey, Edge> states, TKey key)
		{
			Edge e;
			return states.TryGetValue(key, out e) && (e.m_bHeld ? e.m_nFrame <= Time.frameCount : e.m_nFrame > Time.frameCount);
		}

		static bool Changed<TKey>(Dictionary<TKey, Edge> states, TKey key, bool down)
		{
			Edge e;
			return states.TryGetValue(key, out e) && e.m_bHeld == down && e.m_nFrame == Time.frameCount;
		}

		// A new world: no key or mouse button held.
		internal static void Reset()
		{
			s_Keys.Clear();
			s_MouseButtons.Clear();
		}

		public static void SetKey(KeyCode key, bool held)
		{
			Set(s_Keys, key, held);
		}

		public static void SetMouseButton(int button, bool held)
		{
			Set(s_MouseButtons, button, held);
		}

		public static void SetMousePosition(Vector3 position)
		{
			mousePosition = position;
		}

		public static float GetAxis(string axisName)
		{
			return 0f;
		}

		public static bool GetKey(KeyCode key)
		{
			return Held(s_Keys, key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return Changed(s_Keys, key, true);
		}

		internal static bool GetKeyUp(KeyCode key)
		{
			return Changed(s_Keys, key, false);
		}

		public static bool GetMouseButton(int button)
		{
			return Held(s_MouseButtons, button);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return Changed(s_MouseButtons, button, true);
		}

		public static bool GetMouseButtonUp(int button)
		{
			return Changed(s_MouseButtons, button, false);
		}
	}
}
