// Stand-in for UnityEngine.Keyframe (Unity's engine can't be had here): the members the game calls, with Unity's semantics.
namespace UnityEngine
{
	public struct Keyframe
	{
		float m_fTime;
		float m_fValue;
		float m_fInTangent;
		float m_fOutTangent;

		public Keyframe(float time, float value)
		{
			m_fTime = time;
			m_fValue = value;
			m_fInTangent = 0f;
			m_fOutTangent = 0f;
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			m_fTime = time;
			m_fValue = value;
			m_fInTangent = inTangent;
			m_fOutTangent = outTangent;
		}

		public float time { get { return m_fTime; } set { m_fTime = value; } }
		public float value { get { return m_fValue; } set { m_fValue = value; } }
		public float inTangent { get { return m_fInTangent; } set { m_fInTangent = value; } }
		public float outTangent { get { return m_fOutTangent; } set { m_fOutTangent = value; } }
	}
}
