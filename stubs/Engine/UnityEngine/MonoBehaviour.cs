// Stand-in for the Unity engine's MonoBehaviour (UnityEngine): a plain base class; the player sends it the frame's messages.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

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

		public void SendMessage(string methodName, params object[] args)
		{
			if (args == null)
			{
				args = new object[0];
			}
			MethodInfo method = FindMethod(GetType(), methodName, args.Length);
			if (method == null)
			{
				return;
			}
			try
			{
				method.Invoke(this, args);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		private static MethodInfo FindMethod(Type type, string name, int argumentCount)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (method.Name == name && method.GetParameters().Length == argumentCount)
					{
						return method;
					}
				}
			}
			return null;
		}
	}
}
