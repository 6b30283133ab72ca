/*
 * Shares one lazily built code model per recording file, listing the user code methods that the
 * recording's classes, their base classes and attribute-marked helper classes offer. Enter hands
 * out a UserCodeCacheContext handle that wraps a CodeCache, kept in a static map keyed by the
 * recording item's IdGuid; each handle raises the cache's reference count, and Dispose lowers it.
 * The last release unsubscribes, removes the map entry and clears the data. The static cachesLock
 * guards the map and the reference counts, and each cache's own cacheLock guards its data. Parser
 * and DomCache notifications only set a dirty flag, so the next query rebuilds classes first
 * (InitClasses), then methods (InitMethods).
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Editor.CodeCompletion;
using ICSharpCode.SharpDevelop.Project;

using Ranorex.Core.Recorder;
using Ranorex.Core.Testing;
using Ranorex.Libs.Xml;

namespace Ranorex.Sharpdevelop
{
    /// <summary>
    /// class UserCodeCacheContext.
    /// </summary>
    public sealed class UserCodeCacheContext : IDisposable
    {
        /// <summary>
        /// The shared per-recording cache; several contexts can wrap the same instance, each
        /// holding one reference.
        /// </summary>
        private readonly CodeCache cache;

        /// <summary>
        /// Set once, under the cachesLock write lock, so that later calls on this handle throw
        /// ObjectDisposedException and a second Dispose does nothing.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Guards the caches map and every CodeCache.refCount change across all handles; Enter and
        /// Dispose both take its write lock, so a lookup cannot race a removal.
        /// </summary>
        private static readonly ReaderWriterLockSlim cachesLock = new ReaderWriterLockSlim();
        /// <summary>
        /// AllCaches - all the the code cache contexts associated with current sharpdevelop instance
        /// </summary>
        private static readonly Dictionary<string, CodeCache> caches = new Dictionary<string, CodeCache>(StringComparer.Ordinal);

        #region Helper methods

        /// <summary>
        /// Strips the leading namespace segments that the recording and the method share, so the
        /// method can be named relative to the recording. Example: recording "A.B.C", method
        /// "A.B.D": "A" matches and "A.B.D" becomes "B.D", "B" matches and it becomes "D", then "C"
        /// differs and the loop stops, giving "D". If the namespaces are equal, the result is
        /// empty.
        /// </summary>
        private static string AdjustRelativeNamespace(string[] recNsParts, string[] methodNsParts, string relativeNameSpace)
        {
            // Only the common length is compared, so a shorter namespace never indexes past its
            // own end.
            for (int i = 0; i < Math.Min(recNsParts.Length, methodNsParts.Length); i++)
            {
                if (recNsParts[i] == methodNsParts[i])
                {
                    // Removing the segment's characters leaves the separating dot at the front,
                    // which TrimStart drops before the next segment is removed.
                    relativeNameSpace = relativeNameSpace.Remove(0, recNsParts[i].Length).TrimStart('.');
                }
                else
                {
                    break;
                }
            }

            return relativeNameSpace;
        }

        /// <summary>
        /// Private so that handles come only from Enter or TryGetCache, which account for the
        /// reference they hold.
        /// </summary>
        private UserCodeCacheContext(CodeCache cache)
        {
            this.cache = cache;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Delegates to the shared cache, which first runs InitClasses if the classes are
        /// uninitialized or dirty.
        /// </summary>
        internal IClass RecorderCodeClass
        {
            get
            {
                AssertNotDisposed();
                return cache.RecorderCodeClass;
            }
        }

        /// <summary>
        /// Like RecorderCodeClass, this triggers lazy class initialization in the cache and returns
        /// its user code part.
        /// </summary>
        internal IClass UserCodeClass
        {
            get
            {
                return cache.UserCodeClass;
            }
        }

        /// <summary>
        /// True while the cache has been invalidated and not yet rebuilt; the next class or method
        /// query triggers the rebuild.
        /// </summary>
        internal bool IsDirty
        {
            get
            {
                AssertNotDisposed();
                return cache.IsDirty;
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// only does something on the first call
        /// </summary>
        public void Dispose()
        {
            try
            {
                // The upgradeable lock lets the disposed check run before committing to the
                // exclusive write lock.
                cachesLock.EnterUpgradeableReadLock();
                if (!disposed)
                {
                    try
                    {
                        // Holding the cachesLock write lock across cache.Dispose covers its
                        // refCount decrement and its removal from the caches map, which take no
                        // lock of their own.
                        cachesLock.EnterWriteLock();
                        disposed = true;

                        //dispose tree
                        cache.Dispose();
                    }
                    finally
                    {
                        cachesLock.ExitWriteLock();
                    }
                }
            }
            finally
            {
                cachesLock.ExitUpgradeableReadLock();
            }

        }

        /// <summary>
        /// enter code cache for given recording file
        /// </summary>
        /// <param name="recordTableFileName">the file name</param>
        /// <returns></returns>
        internal static UserCodeCacheContext Enter(string recordTableFileName)
        {
            // Returns null when the file is not an item of any loaded project.
            FileProjectItem recordTableFpi = ProjectService.FindFile(recordTableFileName);
            if (recordTableFpi != null)
            {
                return Enter(recordTableFpi);
            }
            return null;
        }

        /// <summary>
        /// Enters cache context for given recording table
        /// </summary>
        /// <param name="recordTableFpi">Recording table file project item</param>
        /// <returns>Context reference</returns>
        internal static UserCodeCacheContext Enter(FileProjectItem recordTableFpi)
        {
            // Stays null when the item is null, is not a recording, or creation throws.
            UserCodeCacheContext result = null;
            try
            {
                // Only recording items get a cache; any other item returns null.
                if (recordTableFpi != null && recordTableFpi.IsRecording)
                {
                    try
                    {
                        // The write lock makes the lookup, the refCount increment and the insert
                        // one step, so two callers never create two caches for one recording.
                        cachesLock.EnterWriteLock();
                        // ReSharper disable ObjectCreationAsStatement
                        if (TryGetCache(recordTableFpi, out result))
                        // ReSharper restore ObjectCreationAsStatement
                        {
                            return result;
                        }

                        // The constructor already counts this first reference (refCount becomes
                        // 1).
                        CodeCache cache = new CodeCache(recordTableFpi);
                        result = new UserCodeCacheContext(cache);

                        // Keyed by IdGuid, so every later Enter for the same recording item reuses
                        // this cache.
                        caches[recordTableFpi.IdGuid] = cache;

                    }
                    finally
                    {
                        cachesLock.ExitWriteLock();
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged rather than thrown; the caller then receives whatever result
                // holds at that point, often null.
                LoggingService.Error(ex);
            }
            return result;
        }

        /// <summary>
        /// Returns the IMethod that corresponds to the given user code method info.
        /// </summary>
        /// <param name="methodInfo"></param>
        /// <returns></returns>
        internal IMethod GetMethod(UserCodeMethodInfo methodInfo)
        {
            // Throws ObjectDisposedException if this handle or its cache has been disposed;
            // otherwise the cache may rebuild classes and methods before answering.
            AssertNotDisposed();
            return cache.GetMethod(methodInfo);
        }

        /// <summary>
        /// Returns lookup table of UserCodeMethodInfos to IMethod
        /// </summary>
        /// <returns></returns>
        internal Dictionary<UserCodeMethodInfo, IMethod> GetMethodInfoIMethodLookup()
        {
            // The returned dictionary is a new copy of the cache's lookup, so adding or removing
            // entries does not affect the cache.
            AssertNotDisposed();
            return cache.GetMethodInfoMethodLookup();
        }

        /// <summary>
        /// returns list of IMethods, filtered by the ones that are valid (doesn't have a return type or arguments that have unresolved types)
        /// </summary>
        /// <returns></returns>
        internal Dictionary<string, List<IMethod>> GetMemberMethods()
        {
            // The copy is shallow: the List values are the cache's own instances, so changing a
            // list changes the cache.
            AssertNotDisposed();
            return cache.GetMemberMethods();
        }

        /// <summary>
        /// returns list of UserCodeMethodInfos, filtered by the ones that are valid (doesn't have a return type or arguments that have unresolved types)
        /// </summary>
        /// <returns></returns>
        internal Dictionary<string, List<UserCodeMethodInfo>> GetMethodInfos()
        {
            // As with GetMemberMethods, only the outer dictionary is copied; the per-name lists
            // are shared with the cache.
            AssertNotDisposed();
            return cache.GetMethodInfos();
        }

        #endregion

        #region private methods

        /// <summary>
        /// Must be called with the cachesLock write lock held, because the refCount increment is
        /// not atomic on its own. On a hit, it returns a new handle for the existing cache and
        /// counts its reference.
        /// </summary>
        private static bool TryGetCache(FileProjectItem recordTableFpi, out UserCodeCacheContext resultContext)
        {
            resultContext = null;
            bool result = false;
            if (recordTableFpi != null)
            {
                CodeCache resultCache;
                result = caches.TryGetValue(recordTableFpi.IdGuid, out resultCache);
                if (result)
                {
                    // Every handle created here adds one reference, which its Dispose later
                    // releases.
                    resultCache.refCount++;
                    resultContext = new UserCodeCacheContext(resultCache);
                }
            }
            return result;
        }

        /// <summary>
        /// Asserts that the instance hasn't been disposed
        /// </summary>
        private void AssertNotDisposed()
        {
            try
            {
                // The read lock lets the two flags be read consistently with respect to Dispose
                // and ClearCache, which change state under this lock.
                cache.cacheLock.EnterReadLock();

                if (disposed || cache.disposed)
                {
                    throw new ObjectDisposedException("UserCodeCacheContext");
                }
            }
            finally
            {
                cache.cacheLock.ExitReadLock();
            }
        }
        #endregion

        /// <summary>
        /// Holds one recording's resolved recorder and user code classes, any attribute-marked
        /// external classes and the indexed user code methods. It also holds the reference count
        /// that decides when it is torn down.
        /// </summary>
        private sealed class CodeCache : IDisposable
        {

            /// <summary>
            /// Protected lock for anyting inside UserCodeCacheContext and the CodeCache.
            /// This has to be manually done since UsercodeCacheContext has to be threadsafe.
            /// </summary>
            protected internal readonly ReaderWriterLockSlim cacheLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

            /// <summary>
            /// Number of live handles; changed only under the cachesLock write lock by Enter,
            /// TryGetCache and Dispose.
            /// </summary>
            protected internal volatile int refCount;
            /// <summary>
            /// Read by AssertNotDisposed; Dispose computes it from refCount before decrementing.
            /// </summary>
            protected internal volatile bool disposed;

            private readonly FileProjectItem recFpi;
            /// <summary>
            /// Set by InitClasses only after both the recorder and the user code class are found,
            /// so a partial result is retried on the next access.
            /// </summary>
            private volatile bool classesInitialized;
            private volatile bool methodsInitialized;

            /// <summary>
            /// UserCodeMethodInfos created from the valid existing methods, grouped by method name
            /// </summary>
            private readonly Dictionary<string, List<UserCodeMethodInfo>> existingMethodInfos = new Dictionary<string, List<UserCodeMethodInfo>>(StringComparer.Ordinal);

            /// <summary>
            /// Holds the User Code Method to IMethod correspondance
            /// </summary>
            private readonly Dictionary<UserCodeMethodInfo, IMethod> methodInfoMethodLookup = new Dictionary<UserCodeMethodInfo, IMethod>();

            /// <summary>
            /// ExistingMethods - list of accessible IMethods on the parser ICompilationUnit object's
            /// class container that had valid Return Types and Argument Types, including class & inherited classes
            /// </summary>
            private readonly Dictionary<string, List<IMethod>> existingMethods = new Dictionary<string, List<IMethod>>(StringComparer.Ordinal);

            /// <summary>
            /// All methods that are valid user code methods and are accesible from the record class
            /// </summary>
            private readonly Dictionary<string, List<IMethod>> existingMemberMethods = new Dictionary<string, List<IMethod>>(StringComparer.Ordinal);

            ///<summary>The recorder code class</summary>
            private IClass recorderCodeClass;
            ///<summary>The User code class - might as well be the same as the main recording class</summary>
            private IClass userCodeClass;
            ///<summary>Optional classes used by user code</summary>
            private readonly IList<IClass> externalClasses = new List<IClass>();

            /// <summary>
            /// Starts true so the first query always builds; SetDirty turns it back on, and Reset
            /// turns it off.
            /// </summary>
            private volatile bool isDirty = true;
            /// <summary>
            /// Tells ClearCache whether SetDirty was handed to DomCache.RegisterForClear and so
            /// must be unregistered.
            /// </summary>
            private bool isRegistered = false;

            /// <summary>
            /// Creates a dependency graph root from the given item.
            /// </summary>
            /// <param name="recordTableFpi">Root item</param>
            /// <exception cref="ArgumentNullException">Provided null for recFpi</exception>
            protected internal CodeCache(FileProjectItem recordTableFpi)
            {
                // Throws ArgumentNullException for a null item.
                if (recordTableFpi != null)
                {
                    recFpi = recordTableFpi;
                    // Counts the reference of the handle that Enter creates right after this
                    // constructor.
                    refCount++;

                    // Lets parse updates of attribute-marked classes invalidate the cache; Dispose
                    // removes this handler when the count reaches zero.
                    ParserService.ParseInformationUpdated += ParserService_ParseInformationUpdated;
                }
                else
                {
                    throw new ArgumentNullException("recordTableFpi");
                }
            }

            public bool IsDirty
            {
                get
                {
                    return isDirty;
                }
            }

            /// <summary>
            /// Recorder code class lazy init.
            /// </summary>
            protected internal IClass RecorderCodeClass
            {
                get
                {
                    // Class initialization takes its own locks, so it runs before the read lock
                    // here.
                    InitClasses();
                    try
                    {
                        cacheLock.EnterReadLock();
                        return recorderCodeClass;
                    }
                    finally
                    {
                        cacheLock.ExitReadLock();
                    }
                }
            }

            /// <summary>
            /// User code class lazy init.
            /// </summary>
            protected internal IClass UserCodeClass
            {
                get
                {
                    InitClasses();
                    try
                    {
                        cacheLock.EnterReadLock();
                        return userCodeClass;
                    }
                    finally
                    {
                        cacheLock.ExitReadLock();
                    }
                }
            }

            /// <summary>
            /// Will dispose the main object if no objects exist with reference to it.
            /// </summary>
            public void Dispose()
            {
                // Trace with two handles: the first call sets disposed = (2 == 0) = false and
                // refCount becomes 1; the second sets disposed = false and refCount becomes 0,
                // which runs the teardown.
                if (!disposed)
                {
                    disposed = refCount == 0;
                    refCount--;

                    if (refCount == 0)
                    {
                        // Runs under the caller's cachesLock write lock, so removing the map entry
                        // here cannot race Enter.
                        ParserService.ParseInformationUpdated -= ParserService_ParseInformationUpdated;

                        //remove after dispose
                        caches.Remove(recFpi.IdGuid);

                        //cleanup
                        ClearCache();

                        //dispose locks
                        cacheLock.Dispose();
                    }

                }
            }

            #region public methods

            /// <summary>
            /// Returns the IMethod that corresponds to the given user code method info.
            /// </summary>
            /// <param name="methodInfo"></param>
            /// <returns></returns>
            protected internal IMethod GetMethod(UserCodeMethodInfo methodInfo)
            {
                // Returns null when no entry matches the given info, using the lookup's key
                // equality.
                IMethod resultMethod = null;
                var lookup = GetMethodInfoMethodLookup();
                lookup.TryGetValue(methodInfo, out resultMethod);

                return resultMethod;
            }

            /// <summary>
            /// Returns lookup table of UserCodeMethodInfos to IMethod
            /// </summary>
            /// <returns></returns>
            protected internal Dictionary<UserCodeMethodInfo, IMethod> GetMethodInfoMethodLookup()
            {
                // Builds the methods on demand before taking the read lock for the copy.
                InitMethods();
                try
                {
                    cacheLock.EnterReadLock();
                    // A fresh dictionary is returned so callers can enumerate it while another
                    // thread rebuilds the cache.
                    return new Dictionary<UserCodeMethodInfo, IMethod>(methodInfoMethodLookup);
                }
                finally
                {
                    cacheLock.ExitReadLock();
                }
            }

            /// <summary>
            /// returns list of IMethods, filtered by the ones that are valid (doesn't have a return type or arguments that have unresolved types)
            /// </summary>
            /// <returns></returns>
            protected internal Dictionary<string, List<IMethod>> GetMemberMethods()
            {
                InitMethods();
                try
                {
                    cacheLock.EnterReadLock();
                    // The copy keeps ordinal name comparison, matching the cache's own
                    // dictionaries.
                    return new Dictionary<string, List<IMethod>>(existingMemberMethods, StringComparer.Ordinal);
                }
                finally
                {
                    cacheLock.ExitReadLock();
                }
            }

            /// <summary>
            /// returns list of UserCodeMethodInfos, filtered by the ones that are valid (doesn't have a return type or arguments that have unresolved types)
            /// </summary>
            /// <returns></returns>
            protected internal Dictionary<string, List<UserCodeMethodInfo>> GetMethodInfos()
            {
                InitMethods();
                try
                {
                    cacheLock.EnterReadLock();
                    // The lists inside are the same instances the cache holds; one list groups the
                    // overloads that share a name.
                    return new Dictionary<string, List<UserCodeMethodInfo>>(existingMethodInfos, StringComparer.Ordinal);
                }
                finally
                {
                    cacheLock.ExitReadLock();
                }
            }

            #endregion

            #region helper methods

            /// <summary>
            /// Groups infos by method name; the same info can be appended twice, because no
            /// duplicate check is made here.
            /// </summary>
            private static void AddMethodInfo(Dictionary<string, List<UserCodeMethodInfo>> results, UserCodeMethodInfo methodInfo)
            {
                List<UserCodeMethodInfo> methodList;
                if (!results.TryGetValue(methodInfo.Name, out methodList))
                {
                    results[methodInfo.Name] = methodList = new List<UserCodeMethodInfo>();
                }
                methodList.Add(methodInfo);
            }

            /// <summary>
            /// Groups methods by name, skipping a method already in its list, so a method reached
            /// through several inheritance paths appears once.
            /// </summary>
            private static void AddMethod(Dictionary<string, List<IMethod>> results, IMethod method)
            {
                List<IMethod> methodList;
                string methodName = method.Name;
                if (!results.TryGetValue(methodName, out methodList))
                {
                    results[methodName] = methodList = new List<IMethod>();
                }
                // Contains uses the IMethod's equality, so overloads with the same name are all
                // kept as long as they compare unequal.
                if (!methodList.Contains(method))
                {
                    methodList.Add(method);
                }

            }

            /// <summary>
            /// Finds the recording's class in the parsed code file. For a user code file, the
            /// expected class name comes from the recording file's codegen/classname XML attribute.
            /// A unit with exactly one class is accepted if no name is expected or the names match.
            /// With several classes, the one with the expected name is chosen; without a name, the
            /// result is null.
            /// </summary>
            private static IClass GetClass(FileProjectItem rtFpi, FileProjectItem codeFpi, bool getCompoundClass)
            {
                IClass newClass = null;
                ParseInformation parseInfo = null;
                if (rtFpi != null && codeFpi != null)
                {
                    parseInfo = ParserService.GetParseInformation(codeFpi.FileName);
                }
                if (parseInfo != null)
                {
                    string recClassName = null;
                    // Only user code files read the class name; for the generated rec code file
                    // the name stays null, so that file resolves only if it has a single class.
                    if (FpiUtil.IsRecUserCodeFpi(codeFpi))
                    {
                        var customData = new PreviewXmlData("codegen", "classname");
                        recClassName = XmlTools.PreviewXmlAttribute(rtFpi.FileName, customData);
                    }

                    var comp = parseInfo.CompilationUnit;
                    if (comp != null)
                    {
                        // With getCompoundClass set, the merged class over all partial parts is
                        // returned, so methods from every part are visible.
                        if (comp.Classes.Count == 1)
                        {
                            if (recClassName == null || comp.Classes[0].Name == recClassName)
                            {
                                newClass = getCompoundClass ? comp.Classes[0].GetCompoundClass() : comp.Classes[0];
                            }
                        }
                        else if (recClassName != null)
                        {
                            // Names are compared ordinally, and the first class with a matching
                            // name wins.
                            foreach (var _class in comp.Classes)
                            {
                                if (string.Equals(_class.Name, recClassName, StringComparison.Ordinal))
                                {
                                    newClass = getCompoundClass ? _class.GetCompoundClass() : _class;
                                    break;
                                }
                            }
                        }
                    }
                }

                return newClass;
            }

            /// <summary>
            /// The results are discarded; the calls only make the parser refresh each dependent
            /// file's information.
            /// </summary>
            private static void EnsureParserInfoIsUpToDate(List<FileProjectItem> dependents)
            {
                //refresh and make sure that parser information is updated
                foreach (var fpi in dependents)
                {
                    ParserService.GetParseInformation(fpi.FileName);
                }
            }

            /// <summary>
            /// Picks the first generated rec code file and the first user code file among the
            /// dependents, and returns the rec code file, or the user code file if there is none.
            /// Trace: dependents [user, rec] give userCodeFpi = user, recCodeFpi = rec, and the
            /// result is rec.
            /// </summary>
            private static FileProjectItem GetAssociatedRecCodeFile(List<FileProjectItem> dependents, out FileProjectItem recCodeFpi, out FileProjectItem userCodeFpi)
            {
                FileProjectItem result = null;
                userCodeFpi = null;
                recCodeFpi = null;

                if (dependents != null)
                {
                    foreach (var recFpi in dependents)
                    {
                        // The null checks keep the first match of each kind; later matches of the
                        // same kind are ignored.
                        if (recCodeFpi == null && FpiUtil.IsRecCodeFpi(recFpi))
                        {
                            recCodeFpi = recFpi;
                        }
                        else if (userCodeFpi == null && FpiUtil.IsRecUserCodeFpi(recFpi))
                        {
                            userCodeFpi = recFpi;
                        }
                    }

                    result = recCodeFpi ?? userCodeFpi;
                }

                return result;
            }

            /// <summary>
            /// Marks the cache dirty when a newly parsed unit contains a class carrying
            /// UserCodeCollectionAttribute, since such classes supply external methods. Other parse
            /// updates reach the cache through the DomCache registrations instead.
            /// </summary>
            private void ParserService_ParseInformationUpdated(object sender, ParseInformationEventArgs e)
            {
                if (IsDirty)
                {
                    return;
                }

                // A null compilation unit or class list yields false through ?? and leaves the
                // cache clean.
                if (e.NewCompilationUnit?.Classes?.Any(c => c.HasAttribute<UserCodeCollectionAttribute>()) ?? false)
                {
                    SetDirty();
                }
            }

            /// <summary>
            /// Fills the method dictionaries from the recorder class, the distinct user code class
            /// and the external classes. It then turns each method with valid arguments into a
            /// UserCodeMethodInfo and indexes it in the lookup. InitClasses runs first, so its
            /// Reset has already emptied the collections whenever the cache was dirty.
            /// </summary>
            private void InitMethods()
            {
                InitClasses();
                try
                {
                    // The upgradeable lock lets concurrent readers continue while this thread
                    // checks whether a rebuild is needed.
                    cacheLock.EnterUpgradeableReadLock();

                    if (!methodsInitialized || isDirty)
                    {
                        // Captured before the write lock; a null class has no ProjectContent, so
                        // the assembly name is null too.
                        var recordClass = recorderCodeClass;
                        var contextAssemblyName = recordClass?.ProjectContent.AssemblyName;

                        cacheLock.EnterWriteLock();
                        // Without a recording class there is nothing to index; methods count as
                        // initialized, and the finally block releases both locks.
                        if (recordClass == null)
                        {
                            methodsInitialized = true;
                            return;
                        }

                        // AddMethods recurses into the base classes, so inherited methods are
                        // collected too.
                        AddMethods(recordClass);

                        // The UserCodeClass property takes a read lock while the write lock is
                        // held, which the SupportsRecursion policy on cacheLock permits.
                        if (userCodeClass != null && userCodeClass != recordClass)
                        {
                            //also add methods from the user class
                            AddMethods(UserCodeClass);
                        }

                        //cache external test methods
                        AddExternalMethods();

                        // Only existingMethods is filtered below; existingMemberMethods keeps the
                        // same methods unfiltered, and the external methods are in existingMethods
                        // alone.
                        foreach (var methodCollectionPair in existingMethods)
                        {
                            // ToArray takes a snapshot so that removing invalid methods from the
                            // same list during the loop does not break the enumeration.
                            foreach (IMethod method in methodCollectionPair.Value.ToArray())
                            {
                                if (!string.IsNullOrEmpty(method.Name))
                                {
                                    var validArgs = method.GetValidArgsFromMethod();
                                    // Methods whose arguments cannot be turned into valid user
                                    // code arguments are dropped from existingMethods and get no
                                    // info.
                                    if (!validArgs.HasValue)
                                    {
                                        methodCollectionPair.Value.Remove(method);
                                        continue;
                                    }

                                    System.Type returnType = method.GetReturnType();
                                    // Inherited means declared on a different type that is still
                                    // in the recording class's inheritance tree; a method of the
                                    // class itself is not inherited.
                                    bool isInherited = !String.Equals(recordClass.FullyQualifiedName,
                                         method.DeclaringType.FullyQualifiedName, StringComparison.Ordinal)
                                        && recordClass.IsTypeInInheritanceTree(method.DeclaringType);
                                    // External test methods are static methods carrying
                                    // UserCodeMethodAttribute, like those collected from helper
                                    // classes.
                                    var isExternal = method.HasAttribute<UserCodeMethodAttribute>() && method.IsStatic;

                                    var recordingNameSpace = recordClass.Namespace.Split('.');
                                    var methodNamespace = method.DeclaringType.Namespace.Split('.');

                                    bool isSameAssembly = contextAssemblyName == method.ProjectContent.AssemblyName;

                                    var relativeNameSpace = method.DeclaringType.Namespace;
                                    // Namespaces are shortened only for methods in the recording's
                                    // assembly or external methods; others keep the full declaring
                                    // namespace.
                                    if (isSameAssembly || isExternal)
                                    {
                                        relativeNameSpace = AdjustRelativeNamespace(recordingNameSpace, methodNamespace, relativeNameSpace);
                                    }

                                    // The raw XML is captured now, and conversion to display text
                                    // is deferred by the Lazy until first read.
                                    var methodDocuXML = method.Documentation;
                                    var declaringTypeDocuXML = method.DeclaringType.Documentation;

                                    var methodInfo = new UserCodeMethodInfo(method.Name, method.DeclaringType.Namespace,
                                                                            method.DeclaringType.Name,
                                                                            returnType,
                                                                            validArgs.Value)
                                    {
                                        IsInherited = isInherited,
                                        DocumentationLazy = new Lazy<string>(() => CodeCompletionItem.ConvertDocumentation(methodDocuXML).Trim()),
                                        ClassDocumentationLazy = new Lazy<string>(() => CodeCompletionItem.ConvertDocumentation(declaringTypeDocuXML).Trim()),
                                        IsExternalTestMethod = isExternal,
                                        RelativeNameSpace = relativeNameSpace
                                    };

                                    // The info is grouped by name for listing, and mapped back to
                                    // its IMethod for GetMethod.
                                    AddMethodInfo(existingMethodInfos, methodInfo);
                                    methodInfoMethodLookup[methodInfo] = method;
                                }
                            }
                        }

                        methodsInitialized = true;
                    }
                }
                finally
                {
                    // The write lock is held only if a rebuild began, and the early return also
                    // reaches this block, so it is released conditionally before the upgradeable
                    // lock.
                    if (cacheLock.IsWriteLockHeld)
                    {
                        cacheLock.ExitWriteLock();
                    }
                    cacheLock.ExitUpgradeableReadLock();
                }
            }

            /// <summary>
            /// Adds to existingMethods only the external methods marked UserCodeMethodAttribute
            /// that are accessible from the user code class. Callers hold the write lock, as
            /// InitMethods does.
            /// </summary>
            private void AddExternalMethods()
            {
                foreach (var externalClass in externalClasses)
                {
                    if (externalClass != null && externalClass.Methods != null)
                    {
                        foreach (var method in externalClass.Methods)
                        {
                            // Null entries are skipped; accessibility is judged from
                            // userCodeClass, so an unresolved user class affects which methods
                            // pass.
                            if (method != null && method.HasAttribute<UserCodeMethodAttribute>() && method.IsAccessible(userCodeClass, false))
                            {
                                AddMethod(existingMethods, method);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Resolves the recording class, the user code class and the external classes from the
            /// recording's dependent files, and registers SetDirty with DomCache for each. If an
            /// invalidation arrives while this runs, the whole pass starts over. It marks classes
            /// initialized only when both main classes were found.
            /// </summary>
            private void InitClasses()
            {
                if (!classesInitialized || isDirty)
                {
                    // The recording item lists all files that depend on it, and the rec code and
                    // user code files are picked out of them.
                    List<FileProjectItem> dependents = null;
                    // the recording root FPI selects all dependents, we have to filter out the RecCode and RecUserCode
                    dependents = recFpi.Project.FindDependentUponID(recFpi.IdGuid);

                    FileProjectItem userCodeFpi;
                    FileProjectItem recCodeFpi;
                    FileProjectItem recCodeOrUserCodeFpi = GetAssociatedRecCodeFile(dependents, out recCodeFpi, out userCodeFpi);

                    // Reset refreshes the parse information, clears all cached data and sets
                    // isDirty false, so a SetDirty from here on means a newer change.
                    Reset(dependents);

                    IClass newClass = null;

                    //try to find main recording class
                    newClass = GetClass(recFpi, recCodeOrUserCodeFpi, true);
                    // A missing class triggers a re-parse of every dependent and one retry, after
                    // which the class may still be null.
                    if (newClass == null)
                    {
                        //could not find class -> trigger parse and reset
                        LoggingService.WarnFormatted("UserCodeCacheContext - failed to find main recording class for Recording file: {0}", recFpi.FileName);
                        foreach (var dependent in dependents)
                        {
                            ParserService.BeginParse(dependent.FileName);
                        }
                        Reset(dependents);

                        newClass = GetClass(recFpi, recCodeOrUserCodeFpi, true);
                    }

                    // The user code class must be resolved before the external classes, because
                    // AddExternalMethods later checks accessibility against it.
                    InitUserCodeClass(newClass, dependents);

                    InitExternalClasses(newClass);

                    try
                    {
                        cacheLock.EnterUpgradeableReadLock();
                        if (newClass == null && recCodeFpi != null)
                        {
                            LoggingService.WarnFormatted("UserCodeCacheContext - failed to initialize main recording class for code code file: {0}", recCodeFpi.FileName);
                        }

                        if (userCodeClass == null && userCodeFpi != null)
                        {
                            LoggingService.WarnFormatted("UserCodeCacheContext - failed to initialize user code class for code file: {0}", userCodeFpi.FileName);
                        }

                        // Set before registering, so ClearCache knows it must unregister SetDirty
                        // later.
                        isRegistered = true;
                        DomCache.RegisterForClear(SetDirty, newClass);
                        DomCache.RegisterForClear(SetDirty, userCodeClass);

                        // If an invalidation arrived during initialization, the now-stale class is
                        // not stored, and the check below reruns the whole pass.
                        if (!isDirty)
                        {
                            cacheLock.EnterWriteLock();
                            recorderCodeClass = newClass;
                        }
                    }
                    finally
                    {
                        if (cacheLock.IsWriteLockHeld)
                        {
                            cacheLock.ExitWriteLock();
                        }

                        cacheLock.ExitUpgradeableReadLock();
                    }

                    cacheLock.EnterReadLock();

                    // The recursion repeats the full initialization until a pass finishes without
                    // an invalidation; the read lock is released first so the recursive call can
                    // take its own locks.
                    if (isDirty)
                    {
                        cacheLock.ExitReadLock();
                        InitClasses();
                    }
                    else
                    {
                        cacheLock.ExitReadLock();
                    }

                    try
                    {
                        cacheLock.EnterUpgradeableReadLock();
                        // Unless both classes were found, classesInitialized stays false, and
                        // every later access tries initialization again.
                        if (newClass != null && userCodeClass != null)
                        {
                            cacheLock.EnterWriteLock();
                            classesInitialized = true;
                            cacheLock.ExitWriteLock();
                        }
                    }
                    finally
                    {
                        cacheLock.ExitUpgradeableReadLock();
                    }
                }
            }

            /// <summary>
            /// The order matters: any SetDirty arriving during the parse refresh is absorbed by the
            /// clear, and isDirty = false then describes the data about to be built.
            /// </summary>
            private void Reset(List<FileProjectItem> dependents)
            {
                // make sure rec code fpis are up to date
                EnsureParserInfoIsUpToDate(dependents);

                // clear the cache for this instance.
                ClearCache();

                // dont clear anymore, the cache is up to date now
                isDirty = false;
            }

            /// <summary>
            /// Collects the valid user code methods of the class and, recursively, of its base
            /// classes, except ITestModule and System.Object. It registers SetDirty for each base
            /// so changes there invalidate the cache. Callers hold the write lock.
            /// </summary>
            private void AddMethods(IClass targetClass)
            {
                if (targetClass != null)
                {
                    var compoundClass = targetClass as CompoundClass;
                    if (compoundClass != null)
                    {
                        targetClass = compoundClass;
                    }

                    foreach (IMethod method in targetClass.Methods)
                    {
                        if (method.IsValidUserCodeMethod())
                        {
                            // Methods found through the class hierarchy go into both dictionaries;
                            // AddMethod's duplicate check keeps a method once per name.
                            AddMethod(existingMethods, method);

                            AddMethod(existingMemberMethods, method);
                        }
                    }

                    // Traverse base classes
                    foreach (IReturnType baseType in targetClass.BaseTypes)
                    {
                        // ITestModule is matched by short name and System.Object by full name;
                        // neither is traversed or registered.
                        if (
                            !string.Equals("ITestModule", baseType.Name, StringComparison.Ordinal) &&
                            !string.Equals("System.Object", baseType.FullyQualifiedName, StringComparison.Ordinal))
                        {
                            // Bases that cannot be resolved to a class are not traversed.
                            IClass baseClass = baseType.GetUnderlyingClass();
                            if (baseClass != null)
                            {
                                AddMethods(baseClass);
                            }

                            // Registration also happens for an unresolved base, with a null class.
                            isRegistered = true;
                            DomCache.RegisterForClear(SetDirty, baseClass);
                        }
                    }

                }
            }

            /// <summary>
            /// Finds the user code class among the user code dependents: first as the compound part
            /// declared in that file, else as the recording class itself when it comes from that
            /// file, else by parsing the file directly. Once a class is found, later dependents are
            /// skipped.
            /// </summary>
            private void InitUserCodeClass(IClass recClass, List<FileProjectItem> dependents)
            {
                if (dependents != null && recClass != null)
                {
                    // The compound class merges all partial declarations, so its Parts reveal
                    // which part lives in the user code file.
                    CompoundClass recCompoundClass = recClass.GetCompoundClass() as CompoundClass;
                    foreach (var userFpi in dependents)
                    {
                        bool needRewire = false;
                        try
                        {
                            cacheLock.EnterUpgradeableReadLock();
                            // Only the first user code file that yields a class sets
                            // userCodeClass; a null result from the direct lookup lets the next
                            // user code file try.
                            if (userCodeClass == null && FpiUtil.IsRecUserCodeFpi(userFpi))
                            {
                                cacheLock.EnterWriteLock();
                                //try to find the most accurate class
                                if (recCompoundClass != null)
                                {
                                    foreach (var _class in recCompoundClass.Parts)
                                    {
                                        // File names are compared ordinally, so paths that differ
                                        // only in case do not match.
                                        if (String.Equals(userFpi.FileName, _class.CompilationUnit.FileName, StringComparison.Ordinal))
                                        {
                                            userCodeClass = _class;
                                            break;
                                        }
                                    }
                                }

                                // Reached when no part came from the user file, as when the
                                // recording class was found in the user code file itself.
                                if (userCodeClass == null)
                                {
                                    //if the class hierachy is somehow broken, then we cannot distinct which one is the user class type
                                    if (String.Equals(userFpi.FileName, recClass.CompilationUnit.FileName, StringComparison.Ordinal))
                                    {
                                        LoggingService.Warn("--");
                                        LoggingService.Warn("UserCodeCacheContext - The main recording code file is missing, using the user code class as the main recording class");
                                        LoggingService.Warn("UserCodeCacheContext - Code file : " + recClass.CompilationUnit.FileName);
                                        LoggingService.Warn("--");
                                        userCodeClass = recClass;
                                    }
                                    else
                                    {
                                        // The lookup is deferred until the locks are released; see
                                        // the needRewire block below.
                                        needRewire = true;
                                    }
                                }
                            }
                        }
                        finally
                        {
                            if (cacheLock.IsWriteLockHeld)
                            {
                                cacheLock.ExitWriteLock();
                            }

                            cacheLock.ExitUpgradeableReadLock();
                        }

                        // GetClass runs without the lock held; its non-compound result, possibly
                        // null, is then stored under the write lock and logged.
                        if (needRewire)
                        {
                            var contextUserCode = GetClass(recFpi, userFpi, false);
                            cacheLock.EnterWriteLock();
                            userCodeClass = contextUserCode;
                            cacheLock.ExitWriteLock();

                            try
                            {
                                cacheLock.EnterReadLock();
                                LoggingService.Warn("--");
                                LoggingService.Warn("UserCodeCacheContext - The code is is broken some how and the user code class is no longer part of the recording class.");
                                LoggingService.WarnFormatted("UserCodeCacheContext - User Code Class Name: {0} ", contextUserCode == null ? "null" : contextUserCode.FullyQualifiedName);
                                LoggingService.WarnFormatted("UserCodeCacheContext - Recorder Code Class Name: {0} ", recClass.FullyQualifiedName);
                                LoggingService.Warn("--");
                            }
                            finally
                            {
                                cacheLock.ExitReadLock();
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Rquired to initialize external classes, which might be helper classes that aren't ITestModules, nor derived from ITestModules.
            /// </summary>
            private void InitExternalClasses(IClass recClass)
            {
                // Scans the recording project's own classes and those of its referenced contents,
                // skipping filtered reflection references. Each class carrying
                // UserCodeCollectionAttribute is registered for invalidation and recorded as a
                // source of external methods.
                try
                {
                    cacheLock.EnterUpgradeableReadLock();

                    // The early return still passes through the finally block, which releases the
                    // upgradeable lock.
                    if (recClass == null)
                    {
                        return;
                    }

                    var pc = recClass.ProjectContent;
                    // Project classes come first, then referenced classes, in the order the
                    // project content lists them.
                    foreach (var _class in pc.Classes.Concat(pc.ReferencedContents.Where(pCont => !(pCont is ReflectionProjectContent && ((ReflectionProjectContent)pCont).IsFilteredReference())).SelectMany(pCont => pCont.Classes)))
                    {
                        if (_class.HasAttribute<UserCodeCollectionAttribute>())
                        {
                            // Upgrades to the write lock on the first match only; it stays held
                            // until the finally block.
                            if (!cacheLock.IsWriteLockHeld)
                            {
                                cacheLock.EnterWriteLock();
                            }

                            // Each external class gets its own DomCache registration, so clearing
                            // any of them marks this cache dirty.
                            isRegistered = true;
                            DomCache.RegisterForClear(SetDirty, _class);
                            externalClasses.Add(_class);
                        }
                    }
                }
                finally
                {
                    if (cacheLock.IsWriteLockHeld)
                    {
                        cacheLock.ExitWriteLock();
                    }
                    cacheLock.ExitUpgradeableReadLock();
                }
            }

            /// <summary>
            /// Clear cache and dependents from the cache
            /// </summary>
            private void ClearCache()
            {
                // Removes the DomCache registration and drops all cached classes and methods,
                // leaving the cache dirty and uninitialized so the next query rebuilds. Reset and
                // the final Dispose both use it.
                try
                {
                    cacheLock.EnterWriteLock();
                    if (isRegistered)
                    {
                        DomCache.UnRegisterForClear(SetDirty);
                    }
                    isRegistered = false;
                    // Every query then rebuilds until Reset sets the flag back to false.
                    isDirty = true;
                    classesInitialized = false;
                    methodsInitialized = false;

                    CleanUpMethods();
                }
                finally
                {
                    cacheLock.ExitWriteLock();
                }
            }

            /// <summary>
            /// Empties every method collection and forgets the resolved classes; only ClearCache
            /// calls it, under the write lock.
            /// </summary>
            private void CleanUpMethods()
            {
                existingMethodInfos.Clear();
                methodInfoMethodLookup.Clear();

                existingMethods.Clear();
                existingMemberMethods.Clear();
                externalClasses.Clear();

                recorderCodeClass = null;
                userCodeClass = null;
            }

            /// <summary>
            /// Set the cache as dirty when a parse or clear operation is invoked on any FileProjectItem target on which Cache is dependent
            /// </summary>
            private void SetDirty()
            {
                // Only the flag is set; the actual rebuild waits for the next class or method
                // query.
                isDirty = true;
            }
            #endregion
        }
    }

}
