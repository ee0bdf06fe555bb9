// Stands in for Rewired (the input plugin can't be had here); written from its callers in src/.
// What an input event delegate receives.

namespace Rewired
{
	public struct InputActionEventData
	{
		private readonly Player m_Player;
		public readonly int actionId;

		internal InputActionEventData(Player player, int nActionId)
		{
			m_Player = player;
			actionId = nActionId;
		}

		// Name of the RewiredConsts.Action constant with this id
		public string actionName
		{
			get { return ReInput.GetActionName(actionId); }
		}

		public float GetAxis()
		{
			return m_Player != null ? m_Player.GetAxis(actionId) : 0.0f;
		}

		// Seconds the action has been non-zero
		public float GetAxisTimeActive()
		{
			return m_Player != null ? m_Player.GetAxisTimeActive(actionId) : 0.0f;
		}
	}
}
