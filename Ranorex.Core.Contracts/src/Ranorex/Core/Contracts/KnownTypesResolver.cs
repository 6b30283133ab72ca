using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;

namespace Ranorex.Core.Contracts
{
	/// <summary>
	/// Registry of the types of the assemblies loaded for remote automation, looked up by full name.
	/// </summary>
	public static class KnownTypesResolver
	{
		private static readonly ConcurrentDictionary<string, Type> knownTypes = new ConcurrentDictionary<string, Type>();

		public static void RegisterTypes(Assembly assembly)
		{
			Type[] types;
			try
			{
				types = assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				types = e.Types.Where(t => t != null).ToArray();
			}

			foreach (var type in types.Where(t => t.FullName != null))
				knownTypes[type.FullName] = type;
		}

		public static void LoadAssemblies(string[] assemblyPaths)
		{
			foreach (var path in assemblyPaths ?? new string[0])
				RegisterTypes(Assembly.LoadFrom(path));
		}

		/// <summary>
		/// Accepts a full type name, or a JSON "$type" value that has the assembly name after a comma.
		/// Returns null for a type that was not registered.
		/// </summary>
		public static Type FindType(string typeName)
		{
			if (string.IsNullOrEmpty(typeName))
				return null;

			if (knownTypes.TryGetValue(typeName, out var type))
				return type;

			var comma = typeName.IndexOf(',');
			if (comma > 0 && typeName.IndexOf('[') < 0 && knownTypes.TryGetValue(typeName.Substring(0, comma).Trim(), out type))
				return type;

			return null;
		}

		/// <summary>
		/// The first registered concrete class that implements an interface of the given simple name.
		/// </summary>
		public static Type GetImplTypeFromInterfaceName(string interfaceName)
		{
			return knownTypes.Values.FirstOrDefault(t => t.IsClass && !t.IsAbstract && t.GetInterfaces().Any(i => i.Name == interfaceName));
		}
	}
}
