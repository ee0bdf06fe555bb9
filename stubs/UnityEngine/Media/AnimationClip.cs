// Stand-in for UnityEngine.AnimationClip (Unity's engine can't be had here): an animation asset without curves;
// only its name, length and wrap mode are known. Sampling it moves nothing.
namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		internal float m_fLength;

		public AnimationClip()
		{
		}

		// The stand-in's own: a clip the host or a test adds, with its length in seconds
		public AnimationClip(string name, float length)
		{
			this.name = name;
			m_fLength = length < 0f ? 0f : length;
		}

		public float length
		{
			get { return m_fLength; }
		}

		public WrapMode wrapMode { get; set; }

		// No curves here: nothing to pose.
		public void SampleAnimation(GameObject go, float time)
		{
		}
	}
}
