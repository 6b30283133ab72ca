/*
 * Marker attribute with no data; only methods may carry it.
 */
using System;

namespace Ranorex.Core
{
    [AttributeUsage(AttributeTargets.Method)]
    public class DefaultActionAttribute : Attribute
    {
        public DefaultActionAttribute ()
        {
        }
    }
}
