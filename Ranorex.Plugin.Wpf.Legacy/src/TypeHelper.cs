/*
 * Extension method yielding a type's inheritance lineage for the role rules, delegating to
 * ReflectionHelper.
 */
using System;
using System.Collections.Generic;

namespace Ranorex.Plugin.Wpf
{
    internal static class TypeHelper
    {
        public static IEnumerable<Type> GetInheritanceHierarchy(this Type type)
        {
            return ReflectionHelper.CreateTypeLineageIterator(type, new Type[0]);
        }
    }
}
