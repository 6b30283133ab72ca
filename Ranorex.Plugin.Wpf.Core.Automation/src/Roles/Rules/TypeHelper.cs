/*
 * Supplies the GetInheritanceHierarchy extension that the rules use to test type names, delegating
 * to ReflectionHelper.CreateTypeLineageIterator with Type.EmptyTypes.
 */
using System;
using System.Collections.Generic;
using Ranorex.Plugin.Wpf.Core.Tools.Base;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    internal static class TypeHelper
    {
        public static IEnumerable<Type> GetInheritanceHierarchy(this Type type)
        {
            return ReflectionHelper.CreateTypeLineageIterator(type, Type.EmptyTypes);
        }
    }
}
