// Stand-in for UnityEngine.MonoBehaviour (Unity's engine can't be had here): the base of the game's scripts.
// EngineLoop sends its messages (Awake, Start, Update ...) by reflection and runs its coroutines and invokes.
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// Forwards coroutine and invoke calls to EngineLoop, which keeps them per script; each stop or
	/// cancel call passes EngineLoop a filter choosing which to end.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool m_bAwoken;
		internal bool m_bStarted;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineLoop.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			IEnumerator routine = EngineLoop.CallForRoutine(this, methodName);
			return routine == null ? null : EngineLoop.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			EngineLoop.StopCoroutines(this, c => c.m_Routine == routine);
		}

		public void StopCoroutine(string methodName)
		{
			EngineLoop.StopCoroutines(this, c => c.m_strMethod == methodName);
		}

		public void StopCoroutine(Coroutine routine)
		{
			EngineLoop.StopCoroutines(this, c => c == routine);
		}

		public void StopAllCoroutines()
		{
			EngineLoop.StopCoroutines(this, c => true);
		}

		public void Invoke(string methodName, float time)
		{
			EngineLoop.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineLoop.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			EngineLoop.CancelInvokes(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			EngineLoop.CancelInvokes(this, methodName);
		}

		public bool IsInvoking()
		{
			return EngineLoop.IsInvoking(this);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
