// Stand-in for the Unity engine's QualitySettings (UnityEngine): renders nothing, so a level changes nothing.
namespace UnityEngine
{
	public static class QualitySettings
	{
		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
		}
	}
}
