// Stand-in for the Unity engine's Time (UnityEngine): the player sets and advances these each frame.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime;
		public static float time;
		public static float timeSinceLevelLoad;
	}
}
