// Stand-in for UnityEngine.AudioListener (Unity's engine can't be had here): the ears of the scene, state only;
// nothing is heard.
namespace UnityEngine
{
	public sealed class AudioListener : Behaviour
	{
		static float s_fVolume = 1f;

		public static float volume
		{
			get { return s_fVolume; }
			set { s_fVolume = value; }
		}
	}
}
