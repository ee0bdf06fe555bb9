// Stand-in for UnityEngine.Behaviour (Unity's engine can't be had here): a component that can be enabled;
// enabling and disabling a script sends OnEnable and OnDisable as Unity does.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool m_bEnabled = true;

		public bool enabled
		{
			get { return m_bEnabled; }
			set
			{
				if (m_bEnabled == value)
				{
					return;
				}
				m_bEnabled = value;
				EngineLoop.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_bEnabled && m_GameObject != null && m_GameObject.activeInHierarchy; }
		}
	}
}
