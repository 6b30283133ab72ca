/*
 * Lists the public methods of a type and its base types, walking up until one of the stop types.
 * CreateTypeLineageIterator follows BaseType until it reaches null or a stop type. GetMethodsOf
 * and CreateTypeLineage both build on that walk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using Ranorex.Plugin.Wpf.Common;

namespace Ranorex.Plugin.Wpf
{
    internal static class ReflectionHelper
    {
        /// <summary>
        /// The walk ends before reaching any of these types, so their members are never listed.
        /// </summary>
        internal static readonly Type[] StopTypes = new[] { typeof(object), typeof(DispatcherObject), typeof(DependencyObject) };
        
        private static readonly string[] IgnoredMethodPrefixes = new[] { "add_", "remove_", "set_", "get_" };

        public static WpfMethodInfo[] GetMethodsOf(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
        
            // The starting type is always kept, but the walk ends at the first base type whose
            // full name starts with "System". Example: a custom control deriving from Button
            // yields only the custom type's methods.
            return CreateTypeLineageIterator(type, StopTypes)
                .TakeWhile((x, i) => i == 0 || !x.FullName.StartsWith("System"))
                .SelectMany(x => x.GetMethods(BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                .Where(mi => !IgnoredMethodPrefixes.Any(mi.Name.StartsWith) && !mi.GetParameters().Any(p => p.IsOut))
                .Choose(mi =>
                            {
                                // A method whose return or parameter type cannot be converted by
                                // ToWpfType yields an empty value instead of aborting the whole
                                // list.
                                try
                                {
                                    return new WpfMethodInfo(
                                        mi.Name,
                                        mi.ReturnType.ToWpfType(false),
                                        mi.GetParameters().Select(p => new WpfArgumentInfo(p.Name, p.ParameterType.ToWpfType(false))).ToArray());
                                }
                                catch
                                {
                                    return new WpfMethodInfo ?();
                                }
                            }).ToArray();
        }

        internal static string[] CreateTypeLineage(Type type, Type[] stop)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            return CreateTypeLineageIterator(type, stop).Select(x => x.FullName).ToArray();
        }

        /// <summary>
        /// The stop check happens before yielding, so a starting type that is itself a stop type,
        /// such as DependencyObject, yields nothing.
        /// </summary>
        internal static IEnumerable<Type> CreateTypeLineageIterator(Type type, Type[] stop)
        {
            Type nextType = type;
            
            while (nextType != null && !stop.Contains(nextType))
            {
                yield return nextType;
                nextType = nextType.BaseType;
            }
        }
    }
}
