// Stand-in for UnityEngine.AudioClip (Unity's engine can't be had here): a sound asset without samples; only its
// name and length are known. A placeholder clip (Resources.Load) lasts 0 seconds.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal float m_fLength;
		/// <summary>
		/// Fixed here; Unity's rate comes from the clip's data.
		/// </summary>
		internal int m_nFrequency = 44100;

		AudioClip()
		{
		}

		// The stand-in's own: a clip the host or a test registers, with its length in seconds
		public AudioClip(string name, float length)
		{
			this.name = name;
			m_fLength = length < 0f ? 0f : length;
		}

		public float length
		{
			get { return m_fLength; }
		}
	}
}
