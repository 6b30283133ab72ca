/*
 * Converts between Type and WpfType in both directions and caches each pair in two static
 * dictionaries, so repeated conversions return the same instance. ToWpfType looks pairs up by the
 * int from WpfType.CalculateHashCode. ToType looks them up by WpfType and, on a miss, resolves the
 * type by name through a third, concurrent cache. Both public methods take the locks in the same
 * order, typeToWpfType then wpfTypeToType, and store each new pair in both dictionaries while
 * holding them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Ranorex.Plugin.Wpf
{
    /// <summary>
    /// Static class extensions related to the <see cref="Type"/> type
    /// </summary>
    internal static class TypeExtensions
    {
        /// <summary>
        /// Only the simple name is compared, so any type called DepoGroup in any namespace gets
        /// true as the second WpfType constructor argument.
        /// </summary>
        private const string DepoGroupTypeName = "DepoGroup";

        /// <summary>
        /// Converts <paramref name="type"/> to <see cref="WpfType" /> value.
        /// </summary>
        public static WpfType ToWpfType(this Type type)
        {
            lock (typeToWpfType)
            {
                lock (wpfTypeToType)
                {
                    var key = type.GetTypeHashCode();
                    if (typeToWpfType.TryGetValue(key, out var existingTuple))
                    {
                        return existingTuple.Item2;
                    }

                    var newTuple = Tuple.Create(type, new WpfType(type, type.Name == DepoGroupTypeName));
                    typeToWpfType[key] = newTuple;
                    wpfTypeToType[newTuple.Item2] = type;
                    return newTuple.Item2;
                }
            }
        }

        /// <summary>
        /// Converts <paramref name="wpfType"/> to <see cref="Type" /> value.
        /// </summary>
        public static Type ToType(this WpfType wpfType)
        {
            lock (typeToWpfType)
            {
                lock (wpfTypeToType)
                {
                    if (wpfTypeToType.TryGetValue(wpfType, out var existingType))
                    {
                        return existingType;
                    }

                    var newType = ToTypeInternal(wpfType);
                    // An unresolved type is not stored in the two dictionaries.
                    // toTypeInternalCache already holds the null, so later calls for the same
                    // string return null without another Type.GetType lookup.
                    if (newType == null)
                    {
                        return newType;
                    }

                    typeToWpfType[newType.GetTypeHashCode()] = Tuple.Create(newType, wpfType);
                    wpfTypeToType[wpfType] = newType;
                    return newType;
                }
            }
        }

        [SuppressMessage("ReSharper", "EmptyGeneralCatchClause", Justification = "Internal exception shielding")]
        private static Type ToTypeInternal(WpfType wpfType)
        {
            try
            {
                var typeString = wpfType.ToString();
                if (!toTypeInternalCache.TryGetValue(typeString, out Type existingType))
                {
                    // The full string form is tried first, then TypeName alone. A name
                    // Type.GetType cannot find gives null, and any exception it throws is caught
                    // below and also gives null.
                    existingType = Type.GetType(typeString) ?? Type.GetType(wpfType.TypeName);

                    toTypeInternalCache.TryAdd(typeString, existingType);
                }

                return existingType;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the hash code for this type - valid for the current application session
        /// </summary>
        private static int GetTypeHashCode(this Type type)
        {
            return WpfType.CalculateHashCode(type);
        }

        private static readonly Dictionary<int, Tuple<Type, WpfType>> typeToWpfType = new Dictionary<int, Tuple<Type, WpfType>>();
        private static readonly Dictionary<WpfType, Type> wpfTypeToType = new Dictionary<WpfType, Type>();
        private static readonly ConcurrentDictionary<string, Type> toTypeInternalCache = new ConcurrentDictionary<string, Type>();
    }
}
