using System;
using Ranorex.Core.Repository;
using Ranorex.Libs;

namespace Ranorex.Core
{
    ///<summary>
    /// The CacheSessionContext class is a context object that manages caching in
    /// a given context. In a given context you define some "session object" that may
    /// expensive to calculate. Using the CacheSessionContext you will be able to cache these "session objects".
    ///</summary>
    public class CacheSessionContext : IDisposable
    {
        /// <summary>
        /// ThreadStatic gives each thread its own stack of contexts. A context opened on one thread
        /// is invisible to the others.
        /// </summary>
        [ThreadStatic] private static CacheSessionContext currentContext;
        private readonly CacheSessionContext replacedContext;

        private CacheSession cache;

        /// <inheritdoc/>
        public CacheSessionContext(bool forceNew)
            : this(forceNew || currentContext == null
                       ? new CacheSession()
                       : currentContext.cache)
        {
        }

        /// <inheritdoc/>
        public CacheSessionContext() : this(false)
        {
        }

        /// <summary>
        /// This pushes the context: it remembers the one it replaces and becomes current until it
        /// is disposed.
        /// </summary>
        internal CacheSessionContext(CacheSession cache)
        {
            this.cache = cache;
            replacedContext = currentContext;
            currentContext = this;
        }

        /// <inheritdoc/>
        ~CacheSessionContext()
        {
            // On the finalizer thread, currentContext is that thread's own value, so only the
            // session reference is dropped.
            Dispose(false);
        }

        /// <summary>
        /// This event is raised as soon as the cache session is disposed/cleared.
        /// </summary>
        internal event EventHandler Disposed;

        ///<summary>
        /// Determines if currently there is an active caching context open.
        ///</summary>
        public static bool IsActive
        {
            // Reflects the Enabled flag of the session in use, which is the default session when
            // no context is open.
            get { return CurrentCacheSession.Enabled; }
        }

        internal static CacheSessionContext CurrentContext
        {
            get { return currentContext; }
        }

        internal static CacheSession CurrentCacheSession
        {
            get
            {
                return currentContext == null ? defaultCacheSession : currentContext.cache;
            }
        }

        ///<summary>
        /// Sets a cache key to a value in the currently active cache session context.
        ///</summary>
        ///<param name="key">The key to access the cached value.</param>
        ///<param name="value">The cached value.</param>
        public static void Set(object key, object value)
        {
            CurrentCacheSession[key] = value;
        }

        ///<summary>
        /// Tries to get the value for a given key from the currently active cache session.
        ///</summary>
        ///<param name="key">The cache key.</param>
        ///<param name="value">Will contain the value in the cache session context if the 
        /// the key lookup was successful.</param>
        public static bool TryGetValue(object key, out object value)
        {
            var val = CurrentCacheSession[key];
            // CacheMiss is compared by reference, which tells a missing key from a stored null. A
            // stored null returns true with a null value.
            if (val != CacheSession.CacheMiss)
            {
                value = val;
                return true;
            }
            value = null;
            return false;
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        void Dispose(bool disposing)
        {
            if (cache != null)
            {
                cache = null;
                if (currentContext == this)
                {
                    currentContext = replacedContext;
                    // Contexts disposed out of order are skipped here, so the current context
                    // never points at one whose session is gone.
                    while (currentContext != null && currentContext.cache == null)
                    {
                        currentContext = currentContext.replacedContext;
                    }
                }
            }
            if (Disposed != null)
            {
                Disposed(this, new EventArgs());
            }
        }

        #region Statics

        private static readonly CacheSession defaultCacheSession = new CacheSession(false);

        #endregion
    }
}
