// Stand-in for the Unity engine's Debug (UnityEngine): Log prints a line to standard output.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Out.WriteLine(message);
		}
	}
}
