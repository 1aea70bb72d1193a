// Stand-in for the Audience Network ad plug-in's AdSettings (AudienceNetwork): no ads, so test devices change nothing.
namespace AudienceNetwork
{
	public static class AdSettings
	{
		public static void AddTestDevice(string deviceId)
		{
		}
	}
}
