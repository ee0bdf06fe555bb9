// Stand-in for UnityEngine.AnimatorStateInfo (Unity's engine can't be had here): what Unity passes to the
// StateMachineBehaviour callbacks about a state.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		float m_fNormalizedTime;
		float m_fLength;

		public float normalizedTime
		{
			get { return m_fNormalizedTime; }
		}

		public float length
		{
			get { return m_fLength; }
		}
	}
}
