// Stand-in for the Unity engine's Camera (UnityEngine): only holds its background colour.
namespace UnityEngine
{
	public class Camera
	{
		public Color backgroundColor { get; set; }
	}
}
