// Stand-in for the Unity engine's AudioClip (UnityEngine): a name and a length, no samples.
namespace UnityEngine
{
	public class AudioClip
	{
		internal AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		public string name { get; private set; }
		public float length { get; private set; }
	}
}
