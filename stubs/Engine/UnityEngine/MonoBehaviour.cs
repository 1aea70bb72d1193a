// Stand-in for the Unity engine's MonoBehaviour (UnityEngine): a plain base class; the player sends it the frame's messages.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour
	{
		public static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

		public bool enabled = true;

		public MonoBehaviour()
		{
			behaviours.Add(this);
		}

		// Calls this object's method of that name, public or not, if it has one taking that many arguments.
		public void SendMessage(string methodName, params object[] args)
		{
			foreach (MethodInfo method in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (method.Name == methodName && method.GetParameters().Length == args.Length)
				{
					method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
					return;
				}
			}
		}
	}
}
