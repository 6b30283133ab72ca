/*
 * Builds property and method descriptions for one dependency object from three sources. Locally
 * set dependency properties come from the reflection helper's cache. Instance properties come from
 * walking the type's inheritance hierarchy and keeping only the names the configuration lists
 * under each type's full name. Synthetic automation properties are added last.
 * GetLocalWpfPropertiesOf returns all three as an array. GetNonComputedProperties replaces the
 * synthetic set with the static type description and groups the entries by name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using Ranorex.Plugin.Wpf.Core.Roles.Rules;
using Ranorex.Plugin.Wpf.Core.Tools.Base;
using Ranorex.Plugin.Wpf.Core.Tools.StrategyTools;

namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
    /// <summary>
    /// Describes a single dependency object: its locally set dependency properties, the instance properties that
    /// the configuration allows for its types, the synthetic automation properties, and its methods.
    /// </summary>
    internal sealed class DepoTypeDescriber : ITypeDescriber
    {
        private readonly IRoleDetector roleDetector;
        private readonly WpfReflectionHelper wpfReflection;
        private readonly IDictionary<string, HashSet<string>> instancePropertyConfiguration;

        public DepoTypeDescriber(IRoleDetector roleDetector, WpfReflectionHelper wpfReflection, IDictionary<string, HashSet<string>> instancePropertyConfiguration)
        {
            this.roleDetector = roleDetector;
            this.wpfReflection = wpfReflection;
            // A null configuration becomes an empty one, so no instance properties are described
            // and the lookups never see null.
            this.instancePropertyConfiguration = instancePropertyConfiguration ?? new Dictionary<string, HashSet<string>>();
        }

        public WpfPropertyDescription[] GetLocalWpfPropertiesOf(DependencyObject depo)
        {
            // The order is dependency, instance, then synthetic properties. Concat removes
            // nothing, so one name may appear more than once.
            return GetDependencyProperties(depo)
                .Concat(GetInstanceProperties(depo))
                .Concat(AutomationPropertyHelper.GetSyntheticProperties())
                .ToArray();
        }

        /// <summary>
        /// The dependency and instance properties of the object by name, which attribute names are translated to.
        /// </summary>
        public ILookup<string, WpfPropertyDescription> GetNonComputedProperties(DependencyObject depo)
        {
            // ToLookup keeps every entry under a name in concatenation order. A caller taking the
            // first entry therefore gets a local dependency property before a static or instance
            // one of the same name.
            return GetDependencyProperties(depo)
                .Concat(wpfReflection.StaticTypeDescriber.GetPropertiesOf(depo.GetType()))
                .Concat(GetInstanceProperties(depo))
                .ToLookup(x => x.Name);
        }

        public WpfMethodInfo[] GetAvailableMethods(DependencyObject depo)
        {
            return ReflectionHelper.GetMethodsOf(depo.GetType());
        }

        public string GetFullTypeNameOf(DependencyObject depo)
        {
            return depo.GetType().FullName;
        }

        public WpfType GetWpfTypeOf(DependencyObject depo)
        {
            return depo.GetType().ToWpfType();
        }

        private IEnumerable<WpfPropertyDescription> GetDependencyProperties(DependencyObject depo)
        {
            return wpfReflection.Cache.GetLocalProperties(depo)
                .Select(x => new WpfPropertyDescription(x.Key, x.Value.PropertyType.ToWpfType(), x.Value.ReadOnly, WpfPropertyType.DependencyProperty));
        }

        private IEnumerable<WpfPropertyDescription> GetInstanceProperties(DependencyObject depo)
        {
            foreach (var type in depo.GetType().GetInheritanceHierarchy())
            {
                if (type.FullName == null || !instancePropertyConfiguration.TryGetValue(type.FullName, out var names))
                    continue;
                foreach (var name in names)
                {
                    // Only public instance properties of that type are found. A configured name
                    // that does not exist or has no getter is skipped without error, and a
                    // property without a setter is described as read-only.
                    PropertyInfo property = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
                    if (property != null && property.CanRead)
                        yield return new WpfPropertyDescription(name, property.PropertyType.ToWpfType(), !property.CanWrite, WpfPropertyType.InstanceProperty);
                }
            }
        }
    }
}
