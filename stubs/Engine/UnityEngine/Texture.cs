// Stand-in for the Unity engine's Texture (UnityEngine): only a size, no pixels.
namespace UnityEngine
{
	public class Texture
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}
}
