// Stands in for Rewired (the input plugin can't be had here); written from its callers in src/.
// Controllers: a keyboard for each player and the joysticks the host plugs in (ReInput.AddJoystick).

using System.Collections.Generic;

namespace Rewired
{
	public abstract class Controller
	{
		private readonly ControllerType m_eType;
		private readonly int m_nId;

		protected Controller(ControllerType eType, int nId)
		{
			m_eType = eType;
			m_nId = nId;
		}

		public ControllerType type
		{
			get { return m_eType; }
		}

		public int id
		{
			get { return m_nId; }
		}
	}

	public sealed class Keyboard : Controller
	{
		internal Keyboard() : base(ControllerType.Keyboard, 0)
		{
		}
	}

	public sealed class Joystick : Controller
	{
		// Last level given to each motor; nothing shakes
		private readonly Dictionary<int, float> m_dictVibration = new Dictionary<int, float>();

		internal Joystick(int nId) : base(ControllerType.Joystick, nId)
		{
		}

		/// <summary>
		/// Duration is ignored; Rewired stops the motor after it.
		/// </summary>
		public void SetVibration(int motorIndex, float motorLevel, float duration)
		{
			m_dictVibration[motorIndex] = motorLevel;
		}

	}
}
