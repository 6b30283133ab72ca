/*
 * Keeps a process-wide table that maps assembly names to candidate file paths and known
 * assemblies, and answers lookups from it. Each name maps to a LookupEntry whose PathAndAssembly
 * candidates stay in insertion order. A lookup walks those candidates and takes the first that
 * yields an assembly, from its cache, from assemblies already loaded in the current AppDomain, or
 * by loading it. After EnsureAssemblyEventsSubscribed runs, AssemblyLoad events feed loaded
 * assemblies into the table and AssemblyResolve requests go to ResolveAssembly. Shared static
 * lists are read under lockObject through ScopedLock.
 */
namespace Ranorex.Libs.WinForms {
	using System;
	using System.IO;
	using System.Text.RegularExpressions;
	using System.Reflection;
	using System.Collections.Generic;
	using Ranorex.Libs.Cpp;
	
	public partial class AssemblyResolver {
		
		private partial class LookupEntry {
			
			private partial class PathAndAssembly {
				
				/// <summary>
				/// Cached assembly for normal loading, which may be supplied at construction; the
				/// reflection-only slot always starts null.
				/// </summary>
				private Assembly assembly;
				private Assembly reflectionOnlyAssembly;
				private string name;
				private string path;
				private bool firstLoadAttempt;
				private bool reflectionOnlyFirstLoadAttempt;
				
				/// <summary>
				/// Tries three sources in order and stops at the first non-null one: the cached
				/// assembly for the requested mode, an already-loaded match (normal mode only),
				/// then TryLoadAssembly with the fallback flag passed through.
				/// </summary>
				public Assembly GetAssembly(bool reflectionOnly, bool loadFileFallback) {
					
					Assembly result = reflectionOnly? reflectionOnlyAssembly : assembly;
					
					if (result == null) {
						result = TryGetAlreadyLoadedAssembly(reflectionOnly);
					}
					
					if (result == null) {
						result = TryLoadAssembly(reflectionOnly, loadFileFallback);
					}
					
					return result;
				}
				
				public string Path {
					get { return path; }
				}
				
				internal PathAndAssembly(string name, string path, Assembly assembly) {
					this.name = name;
					this.path = path;
					this.assembly = assembly;
					this.reflectionOnlyAssembly = null;
					firstLoadAttempt = true;
					reflectionOnlyFirstLoadAttempt = true;
				}
				
				private Assembly GetAssemblyInternal(bool reflectionOnly) {
					return reflectionOnly? this.reflectionOnlyAssembly : this.assembly;
				}
				
				/// <summary>
				/// Finds something only for normal loads of names that carry one of the three
				/// public key tokens checked below. The match is an exact, case-sensitive
				/// comparison with each loaded assembly's full name, so a name whose version or
				/// culture text differs is not found.
				/// </summary>
				private Assembly TryGetAlreadyLoadedAssembly(bool reflectionOnly) {
					int index;
					Assembly assembly;
					Assembly[] loadedAssemblies;

					if (reflectionOnly) {
						return null;
					}
					
					if(!IsRanorexAssembly(name)){
						return null;
					}
					
					loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();
					for (index = 0; index < loadedAssemblies.Length; index++) {
						assembly = loadedAssemblies[index];
						if (assembly.FullName.Equals(name)) {
							return assembly;
						}
					}
					
					return null;
				}
			}
			
			/// <summary>
			/// Candidates for one name, kept in the order they were added; that order decides which
			/// path wins when more than one could load.
			/// </summary>
			readonly List<PathAndAssembly> PathsAndAssemblies = new List<PathAndAssembly>();
			
			/// <summary>
			/// Returns the first candidate whose lookup yields a non-null assembly, or null when no
			/// candidate can supply one.
			/// </summary>
			public Assembly GetAssembly(bool reflectionOnly, bool loadFileFallback) {
				int idx;
				Assembly assem;
				
				for (idx = 0; idx < PathsAndAssemblies.Count; idx++) {
					assem = PathsAndAssemblies[idx].GetAssembly(reflectionOnly, loadFileFallback);

					if(assem != null) {
						return assem;
					}
				}

				return null;
			}
			
			internal LookupEntry(string name, string path, Assembly assembly) {
				PathsAndAssemblies.Add(new PathAndAssembly(name, path, assembly));
			}
			
			internal LookupEntry(string name, string path) : this(name, path, null) {}
			
			/// <summary>
			/// Rejects a second candidate with an equal path string and returns false, dropping its
			/// name and assembly. Comparison is ordinal and case-sensitive, so "C:\a\X.dll" and
			/// "c:\a\X.dll" are both kept.
			/// </summary>
			internal bool Add(string name, string path, Assembly assembly) {
				int idx;
				
				for (idx = 0; idx < PathsAndAssemblies.Count; idx++) {
					if (PathsAndAssemblies[idx].Path == path)
						return false;
				}
				
				PathsAndAssemblies.Add(new PathAndAssembly(name, path, assembly));
				return true;
			}
		}

		static readonly Assembly assemblyResolverAssembly = Assembly.GetExecutingAssembly();
		static readonly string assemblyResolverAssemblyFullName = assemblyResolverAssembly.FullName;
		/// <summary>
		/// Simple name plus ".dll"; an assembly named Foo.Bar gives "Foo.Bar.dll".
		/// </summary>
		static readonly string assemblyResolverAssemblyName = assemblyResolverAssembly.GetName().Name + ".dll";
		static readonly Dictionary<string, LookupEntry> lookup = new Dictionary<string, LookupEntry>();
		static readonly List<string> assemblyNamesAndPaths = new List<string>();
		/// <summary>
		/// Drained by GetRecentFailInfos.
		/// </summary>
		static readonly List<string> recentAssemblyLoadFails = new List<string>();
		
		static readonly List<string> ignoredAssemblies = new List<string>();
		
		/// <summary>
		/// Guards the static lists; the methods shown take it through ScopedLock so that no copy is
		/// made while they change a list.
		/// </summary>
		static readonly object lockObject = new object();
		
		/// <summary>
		/// Matches names ending in ".resources" or ".g", optionally followed by ".dll", ignoring
		/// case: "App.resources.dll" and "App.g" match, "App.dll" does not.
		/// </summary>
		static readonly Regex resourceRegex = new Regex(@"(\.(resources|g)(\.dll)?)$", RegexOptions.IgnoreCase|RegexOptions.Compiled|RegexOptions.Singleline);

		static void Add(Assembly assembly) {
			string name = null;
			string path = null;
			
			if(GetNameAndPath(assembly, out name, out path)) {
				Add(name, path, assembly);
			}
		}

		public static void Add(string name, string path) {
			Add(name, path, null);
		}

		/// <summary>
		/// Expects alternating name and path entries; {"A", "a.dll", "B", "b.dll"} adds two pairs,
		/// and a null array adds nothing.
		/// </summary>
		public static void Add(string[] namesAndPaths) {
			if (namesAndPaths != null) {
				for (var i = 0; i < namesAndPaths.Length; i = i + 2) {
					Add(namesAndPaths[i], namesAndPaths[i + 1], null);
				}
			}
		}
		
		public static string[] GetNamesAndPaths() {
			using (new ScopedLock(lockObject))
			{
				return assemblyNamesAndPaths.ToArray();
			}
		}
		
		public static Type ResolveType(string assemblyQualifiedTypeName) {
			return ResolveType(assemblyQualifiedTypeName, false);
		}
		
		/// <summary>
		/// Returns the failures recorded since the previous call and empties the list, so each
		/// entry is reported once.
		/// </summary>
		public static string[] GetRecentFailInfos()
		{
			using (new ScopedLock(lockObject))
			{
				var result = recentAssemblyLoadFails.ToArray();
				recentAssemblyLoadFails.Clear();
				return result;
			}
		}
		
		/// <summary>
		/// Adds the name or path at most once, using exact string equality.
		/// </summary>
		public static void Ignore(string assemblyNameOrPath) {
			using (new ScopedLock(lockObject)) {
				if (ignoredAssemblies.Contains(assemblyNameOrPath)) {
					return;
				}
				
				ignoredAssemblies.Add(assemblyNameOrPath);
			}
		}
		
		/// <summary>
		/// True when the name contains any of three public key token texts, matched ordinally and
		/// therefore case-sensitively.
		/// </summary>
		private static bool IsRanorexAssembly(string name) {
			return name.IndexOf("PublicKeyToken=b798506b574ebc9a", StringComparison.Ordinal) > -1 ||
				   name.IndexOf("PublicKeyToken=f8683019e5bd9650", StringComparison.Ordinal) > -1 ||
				   name.IndexOf("PublicKeyToken=e276b5e04050c7ae", StringComparison.Ordinal) > -1;
		}
		
		private static bool IsNormalVersion(string name) {
			return name.IndexOf("PublicKeyToken=b798506b574ebc9a", StringComparison.Ordinal) > -1;
		}
		
		private static bool IsHellVersion(string name) {
			return name.IndexOf("PublicKeyToken=e276b5e04050c7ae", StringComparison.Ordinal) > -1;
		}
		
		private static bool IsBetaVersion(string name) {
			return name.IndexOf("PublicKeyToken=f8683019e5bd9650", StringComparison.Ordinal) > -1;
		}
		
		/// <summary>
		/// Each call adds one more subscription to both events.
		/// </summary>
		private static void EnsureAssemblyEventsSubscribed() {
			AppDomain appdomain = AppDomain.CurrentDomain;
			appdomain.AssemblyLoad    += new AssemblyLoadEventHandler(AssemblyLoadHandler);
			appdomain.AssemblyResolve += new ResolveEventHandler(AssemblyResolveHandler);
		}
		
		private static void AssemblyLoadHandler(object s, AssemblyLoadEventArgs args) {
			Add(args.LoadedAssembly);
		}
		
		private static Assembly AssemblyResolveHandler(object s, ResolveEventArgs args) {
			return ResolveAssembly(args, false);
		}
		
		private static Assembly ReflectionOnlyAssemblyResolveHandler(object s, ResolveEventArgs args) {
			return ResolveAssembly(args, true);
		}
		
		/// <summary>
		/// All members are static, so the private constructor keeps instances from being created
		/// outside the class.
		/// </summary>
		private AssemblyResolver() {}
	}
}
