// Stand-ins for Unity's coroutine types (Unity's engine can't be had here): what a coroutine may yield, and the
// Coroutine handle. EngineLoop resumes them in Unity's order.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_fSeconds;

		public WaitForSeconds(float seconds)
		{
			m_fSeconds = seconds;
		}
	}

	/// <summary>
	/// Unlike Unity, where this is a CustomYieldInstruction with a waitTime property, here it is a
	/// plain YieldInstruction that keeps its seconds in an internal field.
	/// </summary>
	public class WaitForSecondsRealtime : YieldInstruction
	{
		internal float m_fSeconds;

		public WaitForSecondsRealtime(float time)
		{
			m_fSeconds = time;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public void Reset()
		{
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Routine;
		internal readonly string m_strMethod;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Wait;
		internal int m_nWaitFrame;
		internal float m_fWaitUntil;
		internal bool m_bDone;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_Owner = owner;
			m_Routine = routine;
			m_strMethod = methodName;
			m_Stack.Push(routine);
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string m_strScene;
		internal float m_fProgress;
		internal bool m_bDone;

		internal AsyncOperation(string scene)
		{
			m_strScene = scene;
			allowSceneActivation = true;
		}

		public bool allowSceneActivation { get; set; }

		public float progress
		{
			get { return m_fProgress; }
		}

		public bool isDone
		{
			get { return m_bDone; }
		}
	}
}
