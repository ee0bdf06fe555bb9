// Stands in for Rewired (the input plugin can't be had here); written from its callers in src/.
// Rebinding: Start waits, up to options.timeout, for the next keyboard key pressed (UnityEngine.Input, as the host
// or a test sets it), writes it into the context's map in place of actionElementMapToReplace or adds it, then raises
// StoppedEvent; on timeout it stops and leaves the map as it was.

using System;
using System.Collections;
using UnityEngine;

namespace Rewired
{
	public sealed class InputMapper
	{
		private readonly Options m_Options = new Options();

		public event Action<StoppedEventData> StoppedEvent;

		public Options options
		{
			get { return m_Options; }
		}

		// False, as in Rewired, for a context without a map. Rewired listens from its own object; here a hidden one
		public bool Start(Context mappingContext)
		{
			if (mappingContext == null || mappingContext.controllerMap == null)
				return false;

			GameObject go = new GameObject("InputMapper");
			go.hideFlags = HideFlags.HideInHierarchy;
			UnityEngine.Object.DontDestroyOnLoad(go);
			go.AddComponent<Listener>().StartCoroutine(Listen(mappingContext, go));
			return true;
		}

		private IEnumerator Listen(Context context, GameObject go)
		{
			float fEnd = Time.unscaledTime + m_Options.timeout;
			KeyCode eKey = KeyCode.None;
			while (eKey == KeyCode.None && Time.unscaledTime < fEnd)
			{
				yield return null;
				eKey = Array.Find((KeyCode[])Enum.GetValues(typeof(KeyCode)), k => k != KeyCode.None && k < KeyCode.JoystickButton0 && Input.GetKeyDown(k));
			}

			if (eKey != KeyCode.None)
			{
				ActionElementMap element = context.actionElementMapToReplace ??
					context.controllerMap.AddElementMap(context.actionId, context.actionRange == AxisRange.Negative ? Pole.Negative : Pole.Positive, null);
				element.SetElement(eKey.ToString());
			}
			UnityEngine.Object.Destroy(go);

			Action<StoppedEventData> ev = StoppedEvent;
			if (ev != null)
				ev(new StoppedEventData());
		}

		private sealed class Listener : MonoBehaviour
		{
		}

		public sealed class Context
		{
			public int actionId;
			public AxisRange actionRange;
			public ControllerMap controllerMap;
			public ActionElementMap actionElementMapToReplace;
		}

		public sealed class Options
		{
			public float timeout;
			public bool ignoreMouseXAxis;
			public bool ignoreMouseYAxis;
			public bool checkForConflicts;
			public ConflictResponse defaultActionWhenConflictFound;
			public bool allowKeyboardModifierKeyAsPrimary;
			public bool allowKeyboardKeysWithModifiers;
			public float holdDurationToMapKeyboardModifierKeyAsPrimary;
		}

		public enum ConflictResponse
		{
			Ignore
		}

		public sealed class StoppedEventData
		{
			internal StoppedEventData()
			{
			}
		}
	}
}
