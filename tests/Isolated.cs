using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

/// <summary>
/// Runs a test body in fresh copies of the game's assemblies, so each run starts with the statics
/// and singletons of a newly started program, as a second start of the app would.
/// </summary>
public static class Isolated
{
	private static readonly HashSet<string> _fresh = new HashSet<string> { "Tests", "Player", "Qubes", "Futile", "Engine" };

	private class FreshContext : AssemblyLoadContext
	{
		public FreshContext() : base(true)
		{
		}

		protected override Assembly Load(AssemblyName name)
		{
			return _fresh.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
		}
	}

	/// <summary>
	/// Points the saved data at a new empty folder.
	/// </summary>
	public static string NewDataFolder()
	{
		string folder = Path.Combine(Path.GetTempPath(), "qubes-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		Environment.SetEnvironmentVariable("QUBES_DATA", folder);
		return folder;
	}

	/// <summary>
	/// Runs the given static method of a test class in a fresh program.
	/// </summary>
	public static void Run(Action body)
	{
		FreshContext context = new FreshContext();

		try
		{
			Assembly tests = context.LoadFromAssemblyName(new AssemblyName("Tests"));
			MethodInfo method = tests.GetType(body.Method.DeclaringType.FullName).GetMethod(body.Method.Name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			method.Invoke(null, null);
		}
		catch (TargetInvocationException e)
		{
			System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
		finally
		{
			context.Unload();
		}
	}
}
