/*
 * Resolves assembly names through a shared lookup keyed by name, guarded by one lock object. Add
 * registers a name and path, and records both in assemblyNamesAndPaths only when the entry accepts
 * them. ResolveAssembly answers requests for the resolver's own assembly directly. It declines
 * names matching resourceRegex, ignored names and unknown names, asks the matching entry
 * otherwise, and notes known names whose load failed. ResolveType sends the assembly lookups of
 * Type.GetType through the same path.
 */
namespace Ranorex.Libs.WinForms {
	using System;
	using System.IO;
	using System.Reflection;
	using Ranorex.Libs.Cpp;
	
	public partial class AssemblyResolver {
		
		private partial class LookupEntry {
			
			private partial class PathAndAssembly {
				
				/// <summary>
				/// Each mode loads only once: after the first attempt, successful or not, the
				/// stored result comes from GetAssemblyInternal, so a failed load is not retried.
				/// </summary>
				private Assembly TryLoadAssembly(bool reflectionOnly, bool loadFileFallback) {
					if (reflectionOnly ? !reflectionOnlyFirstLoadAttempt : !firstLoadAttempt) {
						return GetAssemblyInternal(reflectionOnly);
					}
					
					Assembly result = null;
					try {
						// The load by name comes first, and the path is only a fallback.
						result = reflectionOnly ? Assembly.ReflectionOnlyLoad(name) : Assembly.Load(name);
					} catch (Exception) {
						// The LoadFrom fallback runs only when the caller allows it and the file
						// exists; if it also throws, result stays null.
						if (loadFileFallback && path != null && File.Exists(path)) {
							try {
								result = reflectionOnly ? Assembly.ReflectionOnlyLoadFrom(path) : Assembly.LoadFrom(path);
							} catch (Exception) {
								result = null;
							}
						}
					}
					
					// Each mode keeps its own flag and result, so a reflection-only load does not
					// count as a normal load.
					if (reflectionOnly) {
						reflectionOnlyFirstLoadAttempt = false;
						reflectionOnlyAssembly = result;
					} else {
						firstLoadAttempt = false;
						assembly = result;
					}
					return result;
				}
			}
		}
		
		static AssemblyResolver() {
			EnsureAssemblyEventsSubscribed();
		}
		
		/// <summary>
		/// Returns false for null or dynamic assemblies, and for assemblies with an empty Location,
		/// such as ones loaded from bytes; in that last case name is still set.
		/// </summary>
		static bool GetNameAndPath(Assembly assembly, out string name, out string path) {
			name = null;
			path = null;
			if (assembly == null || assembly.IsDynamic) {
				return false;
			}
			
			name = assembly.FullName;
			path = assembly.Location;
			return !string.IsNullOrEmpty(path);
		}
		
		static void Add(string name, string path, Assembly assembly) {
			using (new ScopedLock(lockObject)) {
				LookupEntry entry;
				// For a known name the entry decides whether to accept the path, and a rejection
				// returns before the names-and-paths list grows.
				if (lookup.TryGetValue(name, out entry)) {
					if (!entry.Add(name, path, assembly)) {
						return;
					}
				} else {
					lookup.Add(name, new LookupEntry(name, path, assembly));
				}
				assemblyNamesAndPaths.Add(name);
				assemblyNamesAndPaths.Add(path);
			}
		}
		
		public static Type ResolveType(string assemblyQualifiedTypeName, bool reflectionOnly) {
			return Type.GetType(assemblyQualifiedTypeName,
			                    assemblyName => ResolveAssembly(new ResolveEventArgs(assemblyName.FullName), reflectionOnly),
			                    null, false);
		}
		
		static Assembly ResolveAssembly(ResolveEventArgs args, bool reflectionOnly) {
			string name = args.Name;
			if (name == assemblyResolverAssemblyFullName || name == assemblyResolverAssemblyName) {
				return assemblyResolverAssembly;
			}
			
			// Only the part before the first comma is tested, and a match is declined before the
			// lock is taken.
			if (resourceRegex.IsMatch(name.Split(',')[0])) {
				return null;
			}
			
			LookupEntry entry;
			using (new ScopedLock(lockObject)) {
				// Ignored names are handled the same way as unknown ones.
				if (ignoredAssemblies.Contains(name) || !lookup.TryGetValue(name, out entry)) {
					entry = null;
				}
			}
			
			// The load runs after the lock is released, so a slow load does not block other
			// lookups.
			Assembly result = entry != null ? entry.GetAssembly(reflectionOnly, true) : null;
			// Only failures for known names are recorded; an unknown name just returns null.
			if (result == null && entry != null) {
				using (new ScopedLock(lockObject)) {
					recentAssemblyLoadFails.Add(name);
				}
			}
			return result;
		}
	}
}
