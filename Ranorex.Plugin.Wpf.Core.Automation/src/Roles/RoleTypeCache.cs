/*
 * Keeps one RanorexRole per Type and creates it on the first request. A lock on the dictionary
 * means concurrent callers asking for the same key all get a single instance.
 */
using System;
using System.Collections.Generic;

namespace Ranorex.Plugin.Wpf.Core.Roles
{
    internal sealed class RoleTypeCache
    {
        private readonly Dictionary<Type, RanorexRole> typeDict = new Dictionary<Type, RanorexRole>();

        public RanorexRole GetOrAdd( Type key, Func<RanorexRole> creator )
        {
            RanorexRole value;

            lock( typeDict )
            {
                if( !typeDict.TryGetValue( key, out value ) )
                {
                    // The creator runs while the lock is held. If it throws, nothing is added, and
                    // the next call tries again.
                    value = creator();

                    typeDict.Add( key, value );
                }
            }

            return value;
        }
    }
}
