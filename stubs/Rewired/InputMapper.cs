// Stands in for Rewired (the input plugin can't be had here); written from its callers in src/.
// Rebinding: Rewired would wait for the next pressed element and write it into the map. Here no
// element comes, so Start stops at once and leaves the map as it was.

using System;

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

		// False, as in Rewired, for a context without a map
		public bool Start(Context mappingContext)
		{
			if (mappingContext == null || mappingContext.controllerMap == null)
				return false;

			Action<StoppedEventData> ev = StoppedEvent;
			if (ev != null)
				ev(new StoppedEventData());
			return true;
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
