// Stands in for Rewired (the input plugin can't be had here); written from its callers in src/.
// Four players (RewiredConsts.Player0..Player3), made on first use, each with a keyboard;
// the host plugs in joysticks with AddJoystick and raises the per-frame update events with Tick.

using System;
using System.Collections.Generic;
using System.Reflection;

namespace Rewired
{
	public static class ReInput
	{
		private const int NUM_PLAYERS = 4;

		private static PlayerHelper s_Players;
		private static readonly List<Joystick> s_listJoysticks = new List<Joystick>();
		private static int s_nNextJoystickId;
		private static Dictionary<int, string> s_dictActionNames;

		public static PlayerHelper players
		{
			get
			{
				if (s_Players == null)
					s_Players = new PlayerHelper(NUM_PLAYERS);
				return s_Players;
			}
		}

		#region Host API (not Rewired's)
		// Plugs in a new joystick (ids from 0) and gives it to a player; an unknown player id leaves it unassigned
		public static Joystick AddJoystick(int playerId)
		{
			Joystick joystick = new Joystick(s_nNextJoystickId++);
			s_listJoysticks.Add(joystick);

			Player player = players.GetPlayer(playerId);
			if (player != null)
				player.controllers.AddJoystick(joystick);
			return joystick;
		}

		// Raises the Update-type input events of every player; call once per frame
		public static void Tick()
		{
			foreach (Player player in players.Players)
				player.RaiseUpdateEvents();
		}

		// Forgets players, their state and the joysticks (players are made anew on next use)
		public static void Reset()
		{
			s_Players = null;
			s_listJoysticks.Clear();
			s_nNextJoystickId = 0;
		}
		#endregion

		internal static Joystick FindJoystick(int nId)
		{
			return s_listJoysticks.Find(j => j.id == nId);
		}

		internal static void RemoveJoystickFromPlayers(Joystick joystick)
		{
			foreach (Player player in players.Players)
				player.controllers.RemoveJoystick(joystick);
		}

		// Action names are the names of the RewiredConsts.Action constants, found in the loaded assemblies
		internal static string GetActionName(int nActionId)
		{
			if (s_dictActionNames == null)
			{
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type type = assembly.GetType("RewiredConsts.Action");
					if (type == null)
						continue;

					Dictionary<int, string> dictNames = new Dictionary<int, string>();
					foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
					{
						if (field.IsLiteral && field.FieldType == typeof(int))
							dictNames[(int)field.GetRawConstantValue()] = field.Name;
					}
					s_dictActionNames = dictNames;
					break;
				}

				if (s_dictActionNames == null)
					return string.Empty;
			}

			string strName;
			return s_dictActionNames.TryGetValue(nActionId, out strName) ? strName : string.Empty;
		}

		public sealed class PlayerHelper
		{
			private readonly List<Player> m_listPlayers = new List<Player>();

			internal PlayerHelper(int nNumPlayers)
			{
				for (int i = 0; i < nNumPlayers; ++i)
					m_listPlayers.Add(new Player(i));
			}

			public IList<Player> Players
			{
				get { return m_listPlayers.AsReadOnly(); }
			}

			// Null for an unknown id
			public Player GetPlayer(int playerId)
			{
				if (playerId < 0 || playerId >= m_listPlayers.Count)
					return null;
				return m_listPlayers[playerId];
			}
		}
	}
}
