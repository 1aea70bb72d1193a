// Stand-in for the Unity engine's Screen (UnityEngine): a phone screen of 320x480 unless set.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 320;
		public static int height = 480;
	}
}
