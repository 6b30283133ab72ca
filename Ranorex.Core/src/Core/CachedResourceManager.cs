using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Ranorex.Core
{
    ///<summary>
    /// This class wraps a resource manager and caches calls to the GetObject method.
    ///</summary>
    public class CachedResourceManager : ResourceManager
    {
        /// <summary>
        /// The key is the name plus the culture as passed. A null culture is its own key, so a
        /// value first resolved with the current UI culture is returned again even after that
        /// culture changes.
        /// </summary>
        private readonly Dictionary<KeyValuePair<string, CultureInfo>, object> cache;
        private readonly ResourceManager wrapped;

        ///<summary>
        /// Initializes a new instance of the CachedResourceManager class.
        ///</summary>
        ///<param name="wrapped">A resource manager to wrap.</param>
        public CachedResourceManager(ResourceManager wrapped)
        {
            cache = new Dictionary<KeyValuePair<string, CultureInfo>, object>();
            this.wrapped = wrapped;
        }

        ///<summary>
        /// Gets the root name of the resource files that the ResourceManager searches for resources.
        ///</summary>
        ///<returns>
        ///The root name of the resource files that the ResourceManager searches for resources.
        ///</returns>
        public override string BaseName
        {
            get { return wrapped.BaseName; }
        }

        ///<summary>
        /// Gets or sets a value indicating whether the ResourceManager allows case-insensitive resource lookups in the 
        /// GetString and GetObject methods.
        ///</summary>
        ///<returns>true if case-insensitive lookups are allowed; otherwise, false.</returns>
        public override bool IgnoreCase
        {
            get { return wrapped.IgnoreCase; }
            set { wrapped.IgnoreCase = value; }
        }

        /// <summary>
        /// Gets the type of the resource set objects that the wrapped resource manager uses.
        /// </summary>
        /// <returns>
        /// The type of the resource set objects of the wrapped resource manager.
        /// </returns>
        public override Type ResourceSetType
        {
            get { return wrapped.ResourceSetType; }
        }

        ///<summary>
        /// Ensures that a ResourceManager in the provided type is wrapped. Idempotent.
        ///</summary>
        ///<param name="targetType">The type to wrap.</param>
        ///<exception cref="MissingMemberException">The type does not have a method 'get_ResourceManager' or
        ///the type does not have a field named 'resourceMan' of type ResourceManager.</exception>
        public static void EnsureActive(Type targetType)
        {
            // The lock serializes wrapping. A type found in resManCache has already been wrapped,
            // so the call returns at once.
            lock (resManCacheLock)
            {
                if (resManCache.ContainsKey(targetType))
                {
                    return;
                }

                // The current manager is read through the type's ResourceManager property and
                // becomes the wrapped instance.
                var getterMethod = targetType.GetProperty("ResourceManager", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Public);
                var resManager = (ResourceManager)getterMethod.GetValue(null, null);

                var resManField = targetType.GetField("resourceMan", BindingFlags.NonPublic | BindingFlags.Static);
                var cachedManager = new CachedResourceManager(resManager);
                // This overwrites the type's static resourceMan field with the caching wrapper.
                resManField.SetValue(null, cachedManager);
                // The type is registered only after the field is set, so a failure above leaves it
                // unregistered and a later call tries again.
                resManCache[targetType] = cachedManager;
            }
        }

        /// <summary>
        /// Returns the value of the specified object.
        /// </summary>
        /// <returns>The value of the object localized for the specified culture.</returns>
        /// <param name="name">The name of the resource to look for.</param>
        /// <param name="culture">An object that represents the culture for which the resource is localized. Note that if the resource
        /// is not localized for this culture, the lookup will fall back using the culture's <see cref="CultureInfo.Parent"/> 
        /// property, stopping after looking in the neutral culture.
        /// 
        /// If this value is null, the culture is obtained using the culture's <see cref="CultureInfo.CurrentUICulture"/> property.</param>
        /// <exception cref="ArgumentNullException"><em>name</em> is null.</exception>
        /// <exception cref="ArgumentException">The value of <em>name</em> parameter is an empty string ("").</exception>
        /// <exception cref="InvalidOperationException">The ResourceManager was constructed using the <see cref="ResourceManager(Type)"/> constructor.
        /// This constructor can be used to create default resource managers. When using a ResourceManager constructed in this manner, you must call
        /// this method using the <see cref="GetObject(string, CultureInfo)"/> method.</exception>
        /// <exception cref="MissingManifestResourceException">No usable setR's were found for the .resEd file. The usual cause for this issue is improper deployment.</exception>
        /// <exception cref="MissingManifestResourceException"><em>culture</em> is invalid.</exception>
        public override object GetObject(string name, CultureInfo culture)
        {
            // Only the GetObject overloads go through the cache. GetString is always passed to the
            // wrapped manager.
            return GetCached(name, culture);
        }

        ///<summary>
        /// Returns the value of the specified object.
        ///</summary>
        ///<param name="name">The name of the object to retrieve.</param>
        ///<returns>The value of the object localized for the current culture.</returns>
        ///<exception cref="ArgumentNullException"><em>name</em> is null.</exception>
        ///<exception cref="ArgumentException">The value of <em>name</em> parameter is an empty string ("").</exception>
        public override object GetObject(string name)
        {
            return GetCached(name, null);
        }

        ///<summary>
        /// Determines whether the specified values are equal.
        ///</summary>
        ///<param name="obj">The object to compare with.</param>
        ///<returns>true if the specified object is equal to the returned object from the wrapped object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            // Equality and the hash code come from the wrapped manager, not from the wrapper.
            return wrapped.Equals(obj);
        }

        public override int GetHashCode()
        {
            return wrapped.GetHashCode();
        }

        ///<summary>
        /// Returns the ResourceSet for a particular culture.
        ///</summary>
        ///<param name="culture">The culture that the resource set will represent 
        /// and reflect as the default resources if resources cannot be found for this culture.</param>
        ///<param name="createIfNotExists">The <see cref="T:System.Boolean"></see> value that indicates whether to create a
        /// ResourceSet.
        /// If <em>createIfNotExists</em> is true and the set hasn't been loaded yet, this method loads and returns the set. If
        /// createIfNotExists is false and the set hasn't been loaded yet, this method returns null.
        /// 
        /// If createIfNotExists is true and the addition of the set to a loaded resource set takes place, the load 
        /// behaviors differ. If UseManifest is set, then it will cross-reference the manifest to ensure that the appropriate
        /// satellite assembly is loaded. On the other hand, if FallbackLoc is set UltimateResourceFallback will be loaded.</param>
        ///<param name="tryParents">A value indicating whether to load resources from parent cultures.
        /// If tryParents is true, resources from parent cultures can be loaded.
        /// If tryParents is false, resources from parent cultures are not tested.</param>
        ///<returns>The ResourceSet for a particular culture or null if <em>createIfNotExists</em> is false and the particular culture
        /// hasn't been loaded yet.
        ///</returns>
        ///<exception cref="MissingManifestResourceException">The requested resource set for the specified culture is missing.</exception>
        ///<exception cref="ArgumentOutOfRangeException">The value of <em>culture</em> is invalid.</exception>
        public override ResourceSet GetResourceSet(CultureInfo culture, bool createIfNotExists, bool tryParents)
        {
            return wrapped.GetResourceSet(culture, createIfNotExists, tryParents);
        }

        ///<summary>
        /// Returns the value of the string resource localized for the specified culture.
        ///</summary>
        ///<param name="name">The name of the resource to look for.</param>
        ///<returns>The value of the resource, localized for the caller's current culture settings.</returns>
        ///<exception cref="ArgumentNullException"><em>name</em> is null.</exception>
        ///<exception cref="ArgumentException">The value of <em>name</em> parameter is an empty string ("").</exception>
        ///<exception cref="InvalidOperationException">The ResourceManager was constructed using the <see cref="ResourceManager(Type)"/> constructor.
        /// This constructor can be used to create default resource managers. When using a ResourceManager constructed in this manner, you must call
        /// this method using the <see cref="GetObject(string, CultureInfo)"/> method.</exception>
        ///<exception cref="MissingManifestResourceException">No usable set R's were found for the .resEd file. The usual cause for this issue is improper deployment.</exception>
        public override string GetString(string name)
        {
            return wrapped.GetString(name);
        }

        ///<summary>
        /// Returns the value of the string resource localized for the specified culture.
        ///</summary>
        ///<param name="name">The name of the resource to look for.</param>
        /// <param name="culture">An object that represents the culture for which the resource is localized.
        /// Note that if the resource is not localized for this culture, the lookup will fall back using the
        /// culture's <see cref="CultureInfo.Parent"/> property stopping after looking in the neutral culture.
        /// 
        /// If this value is null, the culture is obtained using the culture's <see cref="CultureInfo.CurrentUICulture"/> property.</param>
        /// <returns>The value of the resource localized for the specified culture.</returns>
        /// <exception cref="ArgumentNullException"><em>name</em> is null.</exception>
        /// <exception cref="ArgumentException">The value of <em>name</em> parameter is an empty string ("").</exception>
        /// <exception cref="InvalidOperationException">The ResourceManager was constructed using the <see cref="ResourceManager(Type)"/> constructor.
        /// This constructor can be used to create default resource managers. When using a ResourceManager constructed in this manner, you must call
        /// this method using the <see cref="GetObject(string, CultureInfo)"/> method.</exception>
        /// <exception cref="MissingManifestResourceException">No usable set R's were found for the .resEd file. The usual cause for this issue is improper deployment.</exception>
        /// <exception cref="ArgumentNullException"><em>culture</em> is null.</exception>
        public override string GetString(string name, CultureInfo culture)
        {
            return wrapped.GetString(name, culture);
        }

        ///<summary>
        /// Tell the ResourceManager to call Close on all ResourceSets and to release all resources.
        ///</summary>
        ///<exception cref="ExternalException">A resource cannot be found.</exception>
        public override void ReleaseAllResources()
        {
            // Clearing the cache first means the next GetObject loads again from the wrapped
            // manager.
            lock (cache)
            {
                cache.Clear();
            }
            wrapped.ReleaseAllResources();
        }

        ///<summary>
        /// Returns a string that represents the current object.
        ///</summary>
        ///<returns>
        /// A string that represents the current object.
        ///</returns>
        public override string ToString()
        {
            return wrapped.ToString();
        }

        /// <summary>
        /// Null results are cached as well, so a missing resource is looked up only once. If the
        /// wrapped lookup throws, nothing is stored.
        /// </summary>
        private object GetCached(string name, CultureInfo culture)
        {
            var tuple = new KeyValuePair<string, CultureInfo>(name, culture);
            object ret;
            lock (cache)
            {
                if (!cache.TryGetValue(tuple, out ret))
                {
                    ret = wrapped.GetObject(name, culture);
                    cache[tuple] = ret;
                }
            }
            return ret;
        }

        #region Static

        /// <summary>
        /// Holds one wrapper per wrapped resource type. Access is guarded by resManCacheLock.
        /// </summary>
        private static readonly Dictionary<Type, CachedResourceManager> resManCache = new Dictionary<Type, CachedResourceManager>();
        private static readonly object resManCacheLock = new object();

        #endregion
    }
}
