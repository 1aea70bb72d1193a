// Stand-in for the Unity engine's Input and KeyCode (UnityEngine): the player fills keysUp for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape
	}

	public static class Input
	{
		public static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

		public static bool GetKeyUp(KeyCode key)
		{
			return keysUp.Contains(key);
		}
	}
}
