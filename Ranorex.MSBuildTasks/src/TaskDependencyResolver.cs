/*
 * Registers, once at module load, a fallback that resolves an assembly by its simple name from the
 * parent of this assembly's directory.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;

namespace Ranorex.MSBuildTasks
{
	/// <summary>
	/// Lets the MSBuild host load task dependencies from the directory above this assembly's directory.
	/// </summary>
	internal static class TaskDependencyResolver
	{
		[ModuleInitializer]
		internal static void Register()
		{
			var assembly = typeof(TaskDependencyResolver).Assembly;
			var loadContext = AssemblyLoadContext.GetLoadContext(assembly);
			if (loadContext == null)
				return;

			var assemblyDir = System.IO.Path.GetDirectoryName(assembly.Location);
			// For an assembly at C:\p\bin\x.dll, productDir is C:\p; a root directory has no
			// parent, so no handler is added.
			var productDir = string.IsNullOrEmpty(assemblyDir)
				? null
				: System.IO.Path.GetDirectoryName(assemblyDir);
			if (string.IsNullOrEmpty(productDir))
				return;

			// The event is raised only after the context's own probing fails.
			loadContext.Resolving += (loadContext, name) =>
			{
				return Resolve(loadContext, name, productDir);
			};
		}

		private static Assembly Resolve(
			AssemblyLoadContext context,
			AssemblyName name,
			string productDir)
		{
			if (string.IsNullOrEmpty(name.Name))
				return null;

			// Only the simple name is used, so version and culture are ignored.
			var path = System.IO.Path.Combine(productDir, name.Name + ".dll");
			if (!System.IO.File.Exists(path))
				return null;

			return context.LoadFromAssemblyPath(path);
		}
	}
}
