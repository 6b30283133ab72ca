/*
 * Stores one role per Type. A lock on the dictionary serializes every lookup and insert.
 */
using System;
using System.Collections.Generic;

namespace Ranorex.Plugin.Wpf
{
    internal sealed class RoleTypeCache
    {
        private readonly Dictionary<Type, RanorexRole> typeDict = new Dictionary<Type, RanorexRole>();

        /// <summary>
        /// creator runs inside the lock, so two callers never both compute a value for the same
        /// key. If it throws, nothing is stored, and a later call runs it again.
        /// </summary>
        public RanorexRole GetOrAdd(Type key, Func<RanorexRole> creator)
        {
            lock (typeDict)
            {
                if (!typeDict.TryGetValue(key, out var value))
                {
                    value = creator();
                    typeDict.Add(key, value);
                }

                return value;
            }
        }
    }
}
