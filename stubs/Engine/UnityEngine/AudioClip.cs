// Stand-in for the Unity engine's AudioClip (UnityEngine): a length, no samples.
namespace UnityEngine
{
	public class AudioClip
	{
		internal AudioClip(float length)
		{
			this.length = length;
		}

		public float length { get; private set; }
	}
}
