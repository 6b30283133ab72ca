#pragma warning disable 1591 // XML Comments
using System;
using System.Collections.Generic;
using Ranorex.Core.Injection.Pipes;

namespace Ranorex.Core.Injection
{
    /// <summary>
    /// The injected agent's table of objects in this process: code loaded into the application
    /// registers its service object under a name, and the agent's native pipe serves it to the
    /// automation side, which connects with <see cref="NativePipeObjectConnector.Connect"/> and that
    /// name.
    /// </summary>
    public static class DotNetThingySingletonReference
    {
        static readonly Dictionary<string, object> objects = new Dictionary<string, object>(StringComparer.Ordinal);
        static readonly HashSet<string> namedObjects = new HashSet<string>(StringComparer.Ordinal);

        /// <summary>
        /// Registers <paramref name="instance"/> under <paramref name="name"/> (a later registration
        /// of the name replaces it) and starts serving this process's pipe.
        /// </summary>
        public static void RegisterNamedObject(string name, object instance)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("'name' must not be null or empty.");
            if (instance == null)
                throw new ArgumentNullException(nameof(instance));

            lock (objects)
            {
                objects[name] = instance;
                namedObjects.Add(name);
            }
            NativePipeServer.EnsureStarted();
        }

        internal static object GetObject(string handle)
        {
            lock (objects)
            {
                if (objects.TryGetValue(handle, out var instance))
                    return instance;
            }
            throw new KeyNotFoundException("No object is registered as '" + handle + "'.");
        }

        internal static string AddHandle(object instance)
        {
            var handle = Guid.NewGuid().ToString("N");
            lock (objects)
                objects[handle] = instance;
            return handle;
        }

        /// <summary>A registered name outlives its clients' proxies; a returned object's handle does not.</summary>
        internal static void ReleaseHandle(string handle)
        {
            lock (objects)
            {
                if (!namedObjects.Contains(handle))
                    objects.Remove(handle);
            }
        }
    }
}
