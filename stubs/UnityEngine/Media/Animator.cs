// Stand-in for UnityEngine.Animator (Unity's engine can't be had here): state only. No controller data exists, so no
// state machine runs: parameters are kept by name and read back, Play and Stop keep the state's name, and the
// StateMachineBehaviours are those added to it (none unless added).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class Animator : Behaviour
	{
		float m_fSpeed = 1f;
		Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
		Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		Dictionary<string, bool> m_Triggers = new Dictionary<string, bool>();
		internal List<StateMachineBehaviour> m_Behaviours = new List<StateMachineBehaviour>();
		internal string m_strState;

		// A copy made by Instantiate gets its own behaviours and fresh parameters, as Unity builds them anew.
		internal override void AfterClone()
		{
			m_Behaviours = m_Behaviours.Where(b => b != null).Select(b => (StateMachineBehaviour)b.CloneObject()).ToList();
			m_Bools = new Dictionary<string, bool>();
			m_Floats = new Dictionary<string, float>();
			m_Triggers = new Dictionary<string, bool>();
			m_strState = null;
		}

		public float speed
		{
			get { return m_fSpeed; }
			set { m_fSpeed = value; }
		}

		// True once the animator has been active in the scene.
		public bool isInitialized
		{
			get { return m_bEngineAwoken; }
		}

		public void SetTrigger(string name)
		{
			m_Triggers[name] = true;
		}

		public void ResetTrigger(string name)
		{
			m_Triggers[name] = false;
		}

		public void SetBool(string name, bool value)
		{
			m_Bools[name] = value;
		}

		public bool GetBool(string name)
		{
			bool bValue;
			return m_Bools.TryGetValue(name, out bValue) && bValue;
		}

		public void SetFloat(string name, float value)
		{
			m_Floats[name] = value;
		}

		public void Play(string stateName)
		{
			m_strState = stateName;
		}

		public void Stop()
		{
			m_strState = null;
		}

		public T[] GetBehaviours<T>() where T : StateMachineBehaviour
		{
			return m_Behaviours.OfType<T>().ToArray();
		}
	}
}
