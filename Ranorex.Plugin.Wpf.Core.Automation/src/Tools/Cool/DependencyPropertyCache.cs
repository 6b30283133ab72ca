namespace Ranorex.Plugin.Wpf.Core.Tools.Cool
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Windows;

    using Common;
    using Extensions;

    /// <summary>
    /// Caches DependencyProperty lookups per exact runtime type. The dictionary of types is only
    /// touched through the lock wrapper.
    /// </summary>
    internal sealed class DependencyPropertyCache
    {
        private readonly Locked<Dictionary<Type, Dictionary<string, DependencyProperty>>> Properties
            = Locked.From(new Dictionary<Type, Dictionary<string, DependencyProperty>>());

        /// <summary>
        /// DependencyObject subclasses pass even though they are not marked serializable.
        /// </summary>
        public static bool IsSerializable(Type type)
        {
            return type.IsSerializable || type.IsSubclassOf(typeof(DependencyObject));
        }

        /// <summary>
        /// Returns a local property of the DependencyObject
        /// </summary>
        /// <param name="depo">DependencyObject whose properties are returned.</param>
        /// <param name="name">Name of the property.</param>
        /// <returns>Property with the given name or <c>null</c> if no such property could be found</returns>
        public static DependencyProperty GetLocalProperty(DependencyObject depo, string name)
        {
            if (depo == null)
            {
                throw new ArgumentNullException(nameof(depo));
            }

            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("must not be null or empty", nameof(name));
            }

            // Local values include properties set on this instance only, such as attached
            // properties set from XAML.
            var enumerator = depo.GetLocalValueEnumerator();
            while (enumerator.MoveNext())
            {
                if (enumerator.Current.Property.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    // Only the first name match, compared case-insensitively, is considered. If
                    // its type does not qualify, the result is null without looking further.
                    return IsSerializable(enumerator.Current.Property.PropertyType) ? enumerator.Current.Property : null;
                }
            }

            return null;
        }

        public DependencyProperty GetProperty(DependencyObject depo, string name)
        {
            if (depo == null)
            {
                throw new ArgumentNullException(nameof(depo));
            }

            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("must not be null or empty", nameof(name));
            }

            // Type-level properties take precedence, and their lookup is case-insensitive. Local
            // values are consulted only when the name is missing there.
            if (!this.GetPropertiesOfType(depo.GetType()).TryGetValue(name, out var property))
            {
                property = GetLocalProperty(depo, name);
            }

            return property;
        }

        /// <summary>
        /// Returns the public/static properties of a type as a dictionary mapping from name to DependencyProperty instance.
        /// </summary>
        /// <param name="type">Type whose properties should be retrieved.</param>
        /// <returns>All DependencyProperty instances that are serializable and are public static of the specified Type.</returns>
        public Dictionary<string, DependencyProperty> GetPropertiesOfType(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            using (var access = this.Properties.Access())
            {
                // The check and the insert happen under the same lock, so each type is scanned
                // once even with concurrent callers.
                if (!access.Value.TryGetValue(type, out var property))
                {
                    property = GetPropertiesForTypeUncached(type);
                    UpdateCache(access, type, property);
                }

                return property;
            }
        }

        /// <summary>
        /// Returns the local values of a DependencyObject
        /// </summary>
        /// <param name="depo">DependencyObject whose local values are returned</param>
        /// <returns>Dictionary the local properties</returns>
        public Dictionary<string, DependencyProperty> GetLocalProperties(DependencyObject depo)
        {
            if (depo == null)
            {
                throw new ArgumentNullException(nameof(depo));
            }

            var enumerator = depo.GetLocalValueEnumerator();
            // Count is only a capacity hint; skipped entries leave the dictionary smaller.
            var localProperties = new Dictionary<string, DependencyProperty>(enumerator.Count);

            while (enumerator.MoveNext())
            {
                // WeakReference-typed values are skipped. When two local properties share a name,
                // the first one wins. Keys here are case-sensitive, unlike the type-level
                // dictionary.
                if (enumerator.Current.Property.PropertyType != typeof(WeakReference)
                    && !localProperties.ContainsKey(enumerator.Current.Property.Name)
                    && IsSerializable(enumerator.Current.Property.PropertyType))
                {
                    localProperties.Add(enumerator.Current.Property.Name, enumerator.Current.Property);
                }
            }

            return localProperties;
        }

        /// <summary>
        /// Get all readable dependency properties of <paramref name="depo"/> (including local values (from XAML)).
        /// </summary>
        /// <param name="depo">Instance to get the properties of.</param>
        /// <returns>All readable properties of <paramref name="depo"/>.</returns>
        public Dictionary<string, DependencyProperty> GetPropertiesOfInstance(DependencyObject depo)
        {
            var properties = new Dictionary<string, DependencyProperty>(this.GetPropertiesOfType(depo.GetType()), StringComparer.InvariantCultureIgnoreCase);

            foreach (var localValue in this.GetLocalProperties(depo))
            {
                // A type-level property shadows a local one with the same name. This check follows
                // the type dictionary's case-insensitive comparer.
                if (!properties.ContainsKey(localValue.Key))
                {
                    properties.Add(localValue.Key, localValue.Value);
                }
            }

            return properties;
        }

        private static Dictionary<string, DependencyProperty> GetPropertiesForTypeUncached(Type type)
        {
            // for nested types (e.g. DataGridTextColumn) the DependencyProperty fields are haded over from the parent
            // class (e.g. DataGridColumn) which would result in 2 identical keys
            return type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy)
                       .Where(f => f.FieldType == typeof(DependencyProperty))
                       .Choose(f =>
                               {
                                   // Reading a static field can fail, for example when the type
                                   // initializer throws. Such fields are dropped instead of
                                   // failing the whole type.
                                   try
                                   {
                                       return (DependencyProperty)f.GetValue(null);
                                   }
                                   catch (Exception)
                                   {
                                       return null;
                                   }
                               })
                       .Where(x => IsSerializable(x.PropertyType))
                       .DistinctBy(x => x.Name)
                       .ToDictionary(x => x.Name, x => x, StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Callers must hold the write scope from Properties.Access() when calling this.
        /// </summary>
        private static void UpdateCache(IWriteScope<Dictionary<Type, Dictionary<string, DependencyProperty>>> s, Type type, Dictionary<string, DependencyProperty> typeProperties)
        {
            s.Value[type] = typeProperties;
        }
    }
}
