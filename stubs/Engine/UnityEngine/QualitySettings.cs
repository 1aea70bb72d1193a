// Stand-in for the Unity engine's QualitySettings (UnityEngine): remembers the level, renders nothing.
namespace UnityEngine
{
	public static class QualitySettings
	{
		private static int _level;

		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			_level = index;
		}

		public static int GetQualityLevel()
		{
			return _level;
		}
	}
}
