// Stand-in for the Audience Network ad plug-in's AdSettings (AudienceNetwork): remembers the test devices.
using System.Collections.Generic;

namespace AudienceNetwork
{
	public static class AdSettings
	{
		private static List<string> _testDevices = new List<string>();

		public static void AddTestDevice(string deviceId)
		{
			if (!_testDevices.Contains(deviceId))
			{
				_testDevices.Add(deviceId);
			}
		}
	}
}
