using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;

namespace Ranorex.Core.Resolver
{
	/// <summary>
	/// Lets programs and user code that do not sit in the Ranorex bin folder find the Ranorex assemblies:
	/// <see cref="Initialize"/> (called first thing in Main) hooks <see cref="AppDomain.AssemblyResolve"/> and
	/// loads a missing assembly from the Ranorex bin folder or its runtime subfolder.
	/// Uses nothing of the other Ranorex assemblies, so it works before they can be found.
	/// </summary>
	public static class AssemblyLoader
	{
		/// <summary>Environment variable with an explicitly chosen Ranorex bin folder.</summary>
		public const string BinPathEnvironmentVariable = "RANOREX_BIN_PATH";

		private const string RuntimeDirName = "Runtime";

		private static int initialized;

		/// <summary>Hooks the assembly resolution of the current application domain (once).</summary>
		public static void Initialize()
		{
			if (Interlocked.Exchange(ref initialized, 1) == 1)
				return;
			AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
		}

		/// <summary>The bin folder set with <see cref="BinPathEnvironmentVariable"/>, or <c>null</c> if none (or it does not exist).</summary>
		public static string GetExplicitSetBinDir()
		{
			var dir = Environment.GetEnvironmentVariable(BinPathEnvironmentVariable);
			return !string.IsNullOrWhiteSpace(dir) && Directory.Exists(dir) ? dir : null;
		}

		/// <summary>The Ranorex bin folder: the explicitly set one, else the folder of this assembly.</summary>
		public static string GetRanorexBinDir()
		{
			return GetExplicitSetBinDir() ?? GetOwnDir();
		}

		/// <summary>The runtime subfolder of the bin folder if it exists, else the bin folder.</summary>
		public static string GetRanorexRuntimeDir()
		{
			var binDir = GetRanorexBinDir();
			if (binDir == null)
				return null;
			var runtimeDir = Path.Combine(binDir, RuntimeDirName);
			return Directory.Exists(runtimeDir) ? runtimeDir : binDir;
		}

		private static string GetOwnDir()
		{
			var location = typeof(AssemblyLoader).Assembly.Location;
			return string.IsNullOrEmpty(location) ? null : Path.GetDirectoryName(location);
		}

		private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
		{
			string name;
			try
			{
				name = new AssemblyName(args.Name).Name;
			}
			catch (Exception)
			{
				return null;
			}

			var dirs = new List<string>();
			foreach (var dir in new[] { GetRanorexBinDir(), GetRanorexRuntimeDir() })
			{
				if (dir != null && !dirs.Contains(dir))
					dirs.Add(dir);
			}

			foreach (var dir in dirs)
			{
				foreach (var extension in new[] { ".dll", ".exe" })
				{
					var candidate = Path.Combine(dir, name + extension);
					if (File.Exists(candidate))
					{
						try
						{
							return Assembly.LoadFrom(candidate);
						}
						catch (Exception)
						{
							// try the next candidate
						}
					}
				}
			}
			return null;
		}
	}
}
