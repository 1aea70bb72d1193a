// Stand-in for the Unity engine's Vector3 (UnityEngine): plain, no engine behind it.
namespace UnityEngine
{
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;
	}
}
