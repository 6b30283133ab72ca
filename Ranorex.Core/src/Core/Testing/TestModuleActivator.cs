/*
 * Maps test module GUIDs to factory delegates that create `ITestModule` instances, and caches each
 * mapping under its GUID. `Register` stores a delegate directly. `ResolveFactoryMethod` first
 * checks the cache. On a miss it scans three sources in order: the container type's assembly, the
 * loaded non-GAC assemblies, then the listed assembly files. It matches on the
 * `TestModuleAttribute` GUID, and by type name only if `AllowSearchByName` is set. A hit is cached
 * as a delegate that calls `Activator.CreateInstance`. The cache, error set and reference map are
 * used under one lock; load and scan failures are recorded as messages and logged instead of
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Core.Resolver;

namespace Ranorex.Core.Testing
{
    using Path = System.IO.Path;
    /// <summary>
    /// Provides the activation logic for test modules using an attribute based IoC
    /// approach. Test module implementations must be marked with the TestModuleAttribute.
    /// If an attribute with a matching Gui is found in the current app domain assemblies all 
    /// other assemblies that are specified by the paths list, the test module type are
    /// searched for this attribute. Finally the factory method returns a new instance of
    /// the found test module type - if any test module could be resolved.
    /// </summary>
    public class TestModuleActivator {
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Keyed by module GUID. Each value pairs the factory delegate with its attribute, and the
        /// attribute is null when a resolved type carries no `TestModuleAttribute`. Registering an
        /// existing key replaces the entry, and no shown code removes entries.
        /// </summary>
        private static readonly Dictionary<CaseInsensitiveString, KeyValuePair<TestModuleFactoryMethod, TestModuleAttribute>> factoryMethodCache =
            new Dictionary<CaseInsensitiveString, KeyValuePair<TestModuleFactoryMethod, TestModuleAttribute>>();
        /// <summary>
        /// A set, so a failure message that repeats across scans is stored once.
        /// </summary>
        private static readonly HashSet<string> assemblyLoadErrors = new HashSet<string>();
        /// <summary>
        /// Guards the cache, the error set and the reference map. Monitor locks are re-entrant, so
        /// `ResolveModuleType` and `ScanAssembly` can lock again while `ResolveFactoryMethod`
        /// already holds it.
        /// </summary>
        private static readonly object lockObject = new object();

        /// <summary>
        /// used to avoid relatively expensive calls to Module.DependencyMap.AddDependency and GetRanorexAssemblyFilePaths
        /// </summary>
        private static IDictionary<CIString, string> ranorexAndPluginReferences = null;
        /// <summary>
        /// Built once, on first access, from file name (case-insensitive) to local path. Plugins
        /// loaded after that first access are not added.
        /// </summary>
        internal static IDictionary<CIString, string> RanorexAndPluginReferences
        {
            get
            {
                lock(lockObject)
                {
                    if(TestModuleActivator.ranorexAndPluginReferences == null)
                    {
                        // Filled in a local dictionary and assigned to the field only at the end,
                        // so the field is either null or complete.
                        IDictionary<CIString, string> tmpRanorexAndPluginReferences = new Dictionary<CIString, string>();

                        //1. Ranorex.Core.Testing is at least always a reference, since TestModuleActivator is defined here
                        string tmpLocalPath = (new Uri(typeof(ElementEngine).Assembly.CodeBase).LocalPath);
                        tmpRanorexAndPluginReferences[(CIString)Path.GetFileName(tmpLocalPath)] = tmpLocalPath;

                        //1.1 Also include Ranorex.Core.Resolver - now part of the assembly groups in .csx, but not for .csexe
                        string resolverPath = new Uri(typeof(MainInvoker).Assembly.CodeBase).LocalPath;
                        tmpRanorexAndPluginReferences[(CIString)Path.GetFileName(resolverPath)] = resolverPath;

                        //1.2 Also include Ranorex.Bootstrapper - not part of the assembly groups in .csx/.csexe, but we can compute its path
                        string bootstrapperPath = Path.Combine(Path.GetDirectoryName(tmpLocalPath), "Ranorex.Bootstrapper.dll");
                        // The bootstrapper path is derived from the directory of the assembly
                        // holding `ElementEngine`; nothing here checks that the file exists.
                        tmpRanorexAndPluginReferences[(CIString)("Ranorex.Bootstrapper.dll")] = bootstrapperPath;

                        //2. We can also add the plugins directly
                        foreach(Plugin plugin in PluginManager.Instance.LoadedPlugins.Values)
                        {
                            // Plugins that share an assembly map to the same key and path, so
                            // repeated writes do not change the result.
                            tmpLocalPath = (new Uri((plugin.GetType()).Assembly.CodeBase).LocalPath);
                            tmpRanorexAndPluginReferences[(CIString)Path.GetFileName(tmpLocalPath)] = tmpLocalPath;
                        }
                        TestModuleActivator.ranorexAndPluginReferences = tmpRanorexAndPluginReferences;
                    }
                }

                // Returns the cached dictionary instance itself, not a copy.
                return TestModuleActivator.ranorexAndPluginReferences;
            }
        }

        internal static string[] AssemblyLoadErrors
        {
            get
            {
                lock(TestModuleActivator.lockObject)
                {
                    // Copies the set into an array while holding the lock, so callers can
                    // enumerate a snapshot while scans keep adding errors.
                    string[] retVal = new string[TestModuleActivator.assemblyLoadErrors.Count];
                    TestModuleActivator.assemblyLoadErrors.CopyTo(retVal, 0);
                    return retVal;
                }
            }
        }

        /// <summary>
        /// If true, the activation logic falls back to a search by the module name when the search by GUID finds nothing.
        /// </summary>
        private static bool allowSearchByName = false;

        /// <summary>
        /// Read by `ResolveFactoryMethodInternal` to decide on the by-name second pass; this
        /// property does not take the lock.
        /// </summary>
        internal static bool AllowSearchByName
        {
            get { return allowSearchByName; }
            set { allowSearchByName = value; }
        }

        /// <summary>
        /// Appends the assembly extension when it is missing, then matches on file name only. Names
        /// starting with "System." count as system assemblies; the other names count only if they
        /// are keys of `RanorexAndPluginReferences`. `ResolveModuleType` uses this to skip such
        /// files before loading them.
        /// </summary>
        public static bool IsSystemOrRanorexAssembly(string assemblyPath)
        {
            assemblyPath = assemblyPath.EnsureEndsWith(FileExtension.Assemblies.Value);
            string assemblyFilename = Path.GetFileName(assemblyPath);
            return
                assemblyFilename.StartsWith("System.") ||
                RanorexAndPluginReferences.ContainsKey((CIString)assemblyFilename);
        }

        /// <summary>
        /// Uses module type `UserCode` and one iteration.
        /// </summary>
        public static void Register(string moduleGuid, TestModuleFactoryMethod factoryMethod) {
            Register(moduleGuid, factoryMethod, ModuleType.UserCode);
        }

        public static void Register(string moduleGuid, TestModuleFactoryMethod factoryMethod, ModuleType moduleType) {
            Register(moduleGuid, factoryMethod, moduleType, 1);
        }

        public static void Register(string moduleGuid, TestModuleFactoryMethod factoryMethod,
            ModuleType moduleType, int iteration) {

            // Empty and null GUIDs are rejected before the lock is taken, so nothing invalid
            // reaches the cache.
            if(String.IsNullOrEmpty(moduleGuid))
                throw new ArgumentException("Module guid must not be null or empty.");
            if(factoryMethod == null)
                throw new ArgumentNullException("factoryMethod");

            lock(lockObject) {
                TestModuleAttribute moduleAttribute = new TestModuleAttribute(
                    moduleGuid.ToLowerInvariant(), moduleType, iteration);
                // The GUID is lower-cased both for the key and for the stored attribute. Calling
                // this again with the same GUID replaces the earlier factory.
                RegisterInternal((CaseInsensitiveString)moduleGuid.ToLowerInvariant(), factoryMethod, moduleAttribute);
            }
        }

        /// <summary>
        /// Holds the lock for the whole lookup, so concurrent resolutions, including their assembly
        /// scans, run one at a time. Returns null, with `moduleAttribute` null, when no type is
        /// found.
        /// </summary>
        public static TestModuleFactoryMethod ResolveFactoryMethod(
            CaseInsensitiveString moduleGuid, string moduleName, Type containerType,
            IList<string> assemblyPathsToSearch, out TestModuleAttribute moduleAttribute) {
            lock(lockObject) {
                return ResolveFactoryMethodInternal(moduleGuid, moduleName, containerType,
                    assemblyPathsToSearch, out moduleAttribute);
            }
        }

        private static void RegisterInternal(CaseInsensitiveString moduleGuid,
            TestModuleFactoryMethod factoryMethod, TestModuleAttribute moduleAttribute) {

            factoryMethodCache[moduleGuid] = new KeyValuePair<TestModuleFactoryMethod, TestModuleAttribute>(
                factoryMethod, moduleAttribute);
        }

        private static TestModuleFactoryMethod ResolveFactoryMethodInternal(
            CaseInsensitiveString moduleGuid, string moduleName, Type containerType,
            IList<string> assemblyPathsToSearch, out TestModuleAttribute moduleAttribute) {

            KeyValuePair<TestModuleFactoryMethod, TestModuleAttribute> result;
            // A cache hit returns without scanning, even when `assemblyPathsToSearch` differs from
            // the call that filled the entry.
            if(factoryMethodCache.TryGetValue(moduleGuid, out result)) {
                moduleAttribute = result.Value;
                return result.Key;
            }

            moduleAttribute = null;
            TestModuleFactoryMethod resultFactoryMethod = null;
            // The GUID pass covers all three sources before any by-name pass starts, so a GUID
            // match anywhere beats a name match in the container assembly.
            Type moduleType = ResolveModuleType(moduleGuid, moduleName, containerType,
                assemblyPathsToSearch, false);
            if(moduleType == null && allowSearchByName) {
                moduleType = ResolveModuleType(moduleGuid, moduleName, containerType,
                    assemblyPathsToSearch, true);
            }

            if(moduleType != null) {
                object[] attributes = moduleType.GetCustomAttributes(
                    typeof(TestModuleAttribute), true);
                // Inherited attributes count too; only the first is used.
                if(attributes.Length > 0) {
                    moduleAttribute = (TestModuleAttribute)attributes[0];
                }
                resultFactoryMethod = DefaultFactoryMethod.Create(moduleType);
                // Only successful resolutions are cached, so an unknown GUID is rescanned on every
                // call. A type found by name is cached under the requested GUID.
                RegisterInternal(moduleGuid, resultFactoryMethod, moduleAttribute);
            }

            return resultFactoryMethod;
        }

        /// <summary>
        /// Returns the first matching type from the container assembly, then from loaded
        /// assemblies, then from the given paths; null if none match.
        /// </summary>
        private static Type ResolveModuleType(CaseInsensitiveString moduleGuid, string moduleName,
            Type containerType, IList<string> assemblyPathsToSearch, bool searchByName) {

            // Search in container type assembly first.
            if(containerType != null) {
                Type moduleType = ScanAssembly(containerType.Assembly, moduleName, moduleGuid,
                    searchByName);
                if(moduleType != null) {
                    return moduleType;
                }
            }

            // Search in all currently loaded app domain assemblies.
            // The SDK references are delay signed and we can not load such references, 
            // otherwise a System.Security.SecurityException will be thrown
            foreach(Assembly asm in AppDomain.CurrentDomain.GetAssemblies()) {
                // GAC assemblies are skipped, as the comment above says.
                if(!asm.GlobalAssemblyCache) {
                    Type moduleType = ScanAssembly(asm, moduleName, moduleGuid, searchByName);
                    if(moduleType != null) {
                        return moduleType;
                    }
                }
            }

            // Search in all specified paths.
            if(assemblyPathsToSearch != null) {
                foreach(string assemblyPath in assemblyPathsToSearch) {
                    // Skipped without loading, so a listed system, Ranorex or plugin assembly
                    // never reaches `LoadFrom`.
                    if(IsSystemOrRanorexAssembly(assemblyPath)) {
                        continue;
                    }
                    try {
                        string path = assemblyPath;
                        // Relative paths are resolved against the container assembly's directory
                        // when a container type is given. For example, "Mods\A.dll" next to
                        // "C:\T\Main.dll" becomes "C:\T\Mods\A.dll". Without a container type the
                        // path is passed to `LoadFrom` unchanged.
                        if(!Path.IsPathRooted(assemblyPath) && (containerType != null)) {
                            path = Path.Combine(
                                Path.GetDirectoryName(containerType.Assembly.Location),
                                assemblyPath);
                        }
                        // `LoadFrom` loads the file into the current app domain, so later lookups
                        // also see it in the loaded-assemblies pass.
                        Type moduleType = ScanAssembly(Assembly.LoadFrom(path), moduleName,
                            moduleGuid, searchByName);
                        if(moduleType != null) {
                            return moduleType;
                        }
                    }
                    catch(Exception ex) {
                        // Reached by load failures from `LoadFrom`; `ScanAssembly` catches its own
                        // exceptions and returns null.
                        lock(lockObject) {
                            assemblyLoadErrors.Add(ex.Message);
                        }
                        string tmpAsmName = assemblyPath;
                        logger.Warn(()=>$"Error while scanning assembly with file name '{tmpAsmName}'. {ex?.ToString()}");
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null both when no type matches and when any exception occurs. Exceptions are
        /// recorded and logged, never rethrown.
        /// </summary>
        private static Type ScanAssembly(Assembly asm, string moduleName, CaseInsensitiveString guid,
            bool searchByName) {
            Type resultType = null;

            try {
                Type[] resultTypes = asm.GetTypes();
                if(!searchByName) {
                    // Find matching attribute using guid.
                    foreach(Type type in resultTypes) {
                        // Only types assignable to `ITestModule` are considered. Their first
                        // `TestModuleAttribute` Guid is compared with the requested GUID.
                        if(typeof(ITestModule).IsAssignableFrom(type)) {
                            object[] attributes = type.GetCustomAttributes(typeof(TestModuleAttribute), true);
                            if((attributes.Length > 0) && (guid == ((TestModuleAttribute)attributes[0]).Guid)) {
                                resultType = type;
                                break;
                            }
                        }
                    }
                }
                else {
                    // Find matching attribute using name.
                    foreach(Type type in resultTypes) {
                        // Compares the simple type name without its namespace, using ordinary
                        // string equality; the first match in `GetTypes` order wins.
                        if((type.Name == moduleName) && typeof(ITestModule).IsAssignableFrom(type)) {
                            resultType = type;
                            break;
                        }
                    }
                }
            }
            catch(Exception ex) {
                lock(lockObject) {
                    // Special case for ReflectionTypeLoadException - need to use the LoaderExceptions
                    // to extract the actual error information (e.g. for .NET 4.0 RTM VCRuntime)
                    if(ex is ReflectionTypeLoadException) {
                        // Each loader exception adds its own message, giving one entry per type
                        // that failed to load.
                        foreach(var loEx in ((ReflectionTypeLoadException)ex).LoaderExceptions) {
                            assemblyLoadErrors.Add(loEx.Message);
                        }
                    }
                    else {
                        assemblyLoadErrors.Add(ex.Message);
                    }
                }
                // The message is built in a lambda, so it is formatted only when warnings are
                // logged.
                logger.Warn(()=>$"ScanAssembly failed (Assembly='{asm?.ToString()}', ModuleName='{moduleName ?? string.Empty}', guid='{(CaseInsensitiveString)guid ?? (CaseInsensitiveString)string.Empty}', searchByName='{searchByName.ToString()}'). {ex?.ToString()}");
            }

            return resultType;
        }

        /// <summary>
        /// Captures the module type so that `Create` can return a delegate bound to this instance's
        /// `CreateFactory` method.
        /// </summary>
        internal class DefaultFactoryMethod {
            private readonly Type moduleType;

            private DefaultFactoryMethod(Type moduleType) {
                this.moduleType = moduleType;
            }
            internal Type ModuleType { get { return moduleType; } }
            public static TestModuleActivator.TestModuleFactoryMethod Create(Type moduleType) {
                return new TestModuleFactoryMethod(
                    (new DefaultFactoryMethod(moduleType)).CreateFactory);
            }

            private ITestModule CreateFactory() {
                // Every call builds a new instance through the public parameterless constructor;
                // `Activator` throws if the type has none.
                return (ITestModule)Activator.CreateInstance(moduleType);
            }
        }

        public delegate ITestModule TestModuleFactoryMethod();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TestModuleAttribute : Attribute {
        /// <summary>
        /// Uses module type `UserCode` and an iteration count of one.
        /// </summary>
        public TestModuleAttribute(string guid) : this(guid, ModuleType.UserCode) { }

        public TestModuleAttribute(string guid, ModuleType moduleType) : this(guid, moduleType, 1) { }

        public TestModuleAttribute(string guid, ModuleType moduleType, int iterationCount) {
            IterationCount = iterationCount;
            ModuleType = moduleType;
            // Stores the GUID as given, without lower-casing. `Register` lower-cases before
            // calling this constructor, and attributes written on module classes keep their own
            // casing.
            Guid = new CaseInsensitiveString(guid);
        }

        public CaseInsensitiveString Guid { get; private set; }

        public ModuleType ModuleType { get; private set; }

        public int IterationCount { get; private set; }
    }

    static class TestModuleExtensions {

        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Maps the `TestVariableAttribute` GUID of each property to the property name. Only public
        /// properties declared on the concrete type are scanned, so inherited ones are skipped. If
        /// two properties share a GUID, the later one overwrites the earlier one.
        /// </summary>
        internal static Dictionary<CaseInsensitiveString, string> CollectModuleVarGuids(ITestModule testModuleInstance)
        {
            var varDict = new Dictionary<CaseInsensitiveString, string>();

            try {
                var mType = testModuleInstance.GetType();
                foreach(var property in mType.GetProperties().Where(p => p.DeclaringType == mType)) {
                    var attributes = property.GetCustomAttributes(typeof(TestVariableAttribute), true);
                    if(attributes.Length > 0) {
                        // A failure on one property is logged and the scan moves on to the next,
                        // so one bad attribute does not drop the others.
                        try {
                            varDict[new CaseInsensitiveString(((TestVariableAttribute)attributes[0]).Guid)]
                                = property.Name;
                        }
                        catch(Exception ex) {
                            logger.Warn(()=>$"Error scanning module for variables. {ex?.ToString()}");
                        }
                    }
                }
            }
            catch(Exception ex) {
                // Failures outside the per-property block, including a null instance failing at
                // `GetType`, are logged and yield whatever entries were collected so far, possibly
                // none.
                logger.Warn(()=>$"Error scanning module for variables. {ex?.ToString()}");
            }

            return varDict;
        }
    }
}
