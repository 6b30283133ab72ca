/*
 * Converts between System.Type and WpfType and caches the results in two dictionaries. One is
 * keyed by WpfType.CalculateHashCode(type, isDepoGroup), the other by WpfType, and a conversion in
 * either direction fills both. Both methods take the locks in the same order, typeToWpfType first,
 * so they cannot deadlock against each other.
 */
using System;
using System.Collections.Generic;
using Ranorex.Libs.Collections;
using Ranorex.Plugin.Wpf;

namespace Ranorex.Plugin.Wpf
{
    internal static class TypeExtensions
    {
        private static readonly Dictionary<int, RxTuple<Type, WpfType>> typeToWpfType =
            new Dictionary<int, RxTuple<Type, WpfType>>();

        private static readonly Dictionary<WpfType, Type> wpfTypeToType = new Dictionary<WpfType, Type>();

        public static WpfType ToWpfType(this Type type, bool isDepoGroup = false)
        {
            lock (typeToWpfType)
            lock (wpfTypeToType)
            {
                // The key is computed from both the type and isDepoGroup, and ToType uses the same
                // computation when it stores its entry.
                var hashCode = type.GetTypeHashCode(isDepoGroup);
                if (typeToWpfType.TryGetValue(hashCode, out var result))
                {
                    return result.Item2;
                }

                result = RxTuple.Create(type, new WpfType(type, isDepoGroup));
                typeToWpfType[hashCode] = result;
                wpfTypeToType[result.Item2] = type;
                return result.Item2;
            }
        }

        public static Type ToType(this WpfType wpfType)
        {
            lock (typeToWpfType)
            lock (wpfTypeToType)
            {
                if (wpfTypeToType.TryGetValue(wpfType, out var value))
                {
                    return value;
                }

                // On a cache miss, the type is resolved from its assembly-qualified name. A null
                // result is returned without being cached, so a later call tries to resolve it
                // again.
                value = wpfType.ToTypeInternal();
                if (value == null)
                {
                    return value;
                }

                typeToWpfType[value.GetTypeHashCode(wpfType.IsDepoGroup)] = RxTuple.Create(value, wpfType);
                wpfTypeToType[wpfType] = value;
                return value;
            }
        }

        /// <summary>
        /// With only a name argument, Type.GetType returns null when it cannot find the type, and
        /// the catch turns load or format exceptions into null too.
        /// </summary>
        private static Type ToTypeInternal(this WpfType wpfType)
        {
            try
            {
                return Type.GetType(wpfType.AssemblyQualifiedTypeName);
            }
            catch
            {
                return null;
            }
        }

        private static int GetTypeHashCode(this Type type, bool isDepoGroup)
        {
            return WpfType.CalculateHashCode(type, isDepoGroup);
        }
    }
}
