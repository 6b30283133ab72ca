/*
 * Describes a DepoGroup, a dependency object that stands for several member objects, as a single
 * type with merged properties and methods. Property lists combine the group's own
 * dependency-object properties, the members' and leader's properties, and one synthetic Guid
 * handler property per merged entry. Properties that the static describer already reports for the
 * group are then removed. The WPF type and the full type name follow the Leader when one exists.
 * Member data comes from describers that DepoStrategySelection picks per member using the shared
 * context.
 */
using System;
using System.Linq;
using System.Windows;
using Ranorex.Plugin.Wpf.Core.Tools.Cool;

namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
    internal sealed class DogTypeDescriber : ITypeDescriber
    {
        /// <summary>
        /// Synthetic names are this prefix, then the property type's enum name, then the property
        /// name, e.g. "RanorexGroupHandlerFor" + "DependencyProperty" + "Width".
        /// </summary>
        public const string PropertyHandlerNamePrefix = "RanorexGroupHandlerFor";

        private readonly TypeDescriberContext context;

        public DogTypeDescriber(TypeDescriberContext context)
        {
            this.context = context;
        }

        public static string GetFullTypeNameWithLeader(string typeName)
        {
            // For a Button leader, the result is DepoGroup's full name followed by
            // "<System.Windows.Controls.Button>".
            return typeof(DepoGroup).FullName + "<" + typeName + ">";
        }

        public static string GetFullTypeNameWithLeader(Type leaderType)
        {
            return GetFullTypeNameWithLeader(leaderType.FullName);
        }

        public WpfPropertyDescription[] GetLocalWpfPropertiesOf(DependencyObject depo)
        {
            var dog = (DepoGroup)depo;
            var dpProps = GetDogSelfProperties(dog);
            var props = GetProperties(dog);
            // Handler properties are made only for the member and leader entries, not for the
            // group's own dpProps.
            var syntheticProps = GetSyntheticProperties(props);
            // The static describer is chosen by the group's WPF type (the leader's type if
            // present), but it is asked about the runtime DepoGroup type. Except also collapses
            // repeated entries according to WpfPropertyDescription equality.
            var unneccessaryProps = DepoStrategySelection.SelectStaticTypeDescriber(context.DepoStaticTypeDescriber, GetWpfTypeOf(depo))
                                                         .GetPropertiesOf(depo.GetType());
            return dpProps.Concat(props).Concat(syntheticProps).Except(unneccessaryProps).ToArray();
        }

        public WpfMethodInfo[] GetAvailableMethods(DependencyObject depo)
        {
            return GetUniqueMethods((DepoGroup)depo);
        }

        public string GetFullTypeNameOf(DependencyObject depo)
        {
            var leader = ((DepoGroup)depo).Leader;
            // Without a leader, the plain DepoGroup name is returned with no type argument.
            return leader != null ? GetFullTypeNameWithLeader(leader.GetType()) : typeof(DepoGroup).FullName;
        }

        public WpfType GetWpfTypeOf(DependencyObject depo)
        {
            var dog = (DepoGroup)depo;
            return (dog.Leader == null ? depo.GetType() : dog.Leader.GetType())
                .ToWpfType();
        }

        private WpfPropertyDescription[] GetDogSelfProperties(DependencyObject depo)
        {
            // A new DepoTypeDescriber reads the group object's own properties as if it were an
            // ordinary dependency object.
            return new DepoTypeDescriber(context.RoleDetector, context.WpfReflection, context.InstancePropertyConfiguration)
                .GetLocalWpfPropertiesOf(depo);
        }

        private WpfPropertyDescription[] GetProperties(DepoGroup dog)
        {
            var membersProps = GetUniqueProperties(dog)
                .Concat(GetDependencyPropertiesWithIdenticalValues(dog))
                .ToArray();

            // Leader properties are appended only where they are not already among the member
            // entries, so member entries keep their earlier position.
            if (dog.Leader != null)
                membersProps = membersProps.Concat(GetPropertyDescription(dog.Leader)
                    .Except(membersProps)).ToArray();
            return membersProps;
        }

        private WpfPropertyDescription[] GetUniqueProperties(DepoGroup dog)
        {
            return dog.MembersInOrder
                      .SelectMany(depo => GetPropertyDescription(depo))
                      .WhereUnique(x => new PropertyKey<WpfPropertyType, string>(x.PropertyType, x.Name))
                      .ToArray();
        }

        private WpfPropertyDescription[] GetPropertyDescription(DependencyObject depo)
        {
            // Each member gets its own describer. Its static defaults, looked up for the member's
            // runtime type, come before its local properties.
            var wpfType = DepoStrategySelection.GetTypeDescriber(context, depo).GetWpfTypeOf(depo);
            var defaultProperties = DepoStrategySelection.SelectStaticTypeDescriber(context.DepoStaticTypeDescriber, wpfType)
                                                         .GetPropertiesOf(depo?.GetType());
            var localProperties = DepoStrategySelection.GetTypeDescriber(context, depo).GetLocalWpfPropertiesOf(depo);
            return defaultProperties.Concat(localProperties).ToArray();
        }

        private object TryGetDepPropValue(DependencyObject depo, string name)
        {
            // The property operator for this object reads the dependency property by name, and
            // UnwrapOrDefault turns that result into a plain object for comparison.
            return DepoStrategySelection.GetPropertyOperator(context, depo)
                .GetDependencyPropertyValue(depo, name)
                .UnwrapOrDefault();
        }

        // DependencyProperty-special-function: Make DP with identical values at all objects accessible
        private WpfPropertyDescription[] GetDependencyPropertiesWithIdenticalValues(DepoGroup dog)
        {
            // Since DepoGroup has multiple submembers:
            // Filter out all non-project DPs
            // Group by the name of the DP
            // Filter out all conflicting (1..n different answers) groups
            // Filter out all groups, that have no result at all
            // Map each group to its default property description (take the first as they are all identical anyways).
            return dog.MembersInOrder
                      .SelectMany(depo => GetPropertyDescription(depo)
                                                .Where(x => x.PropertyType == WpfPropertyType.DependencyProperty)
                                                .Select(x => new SourcedPropertyDescription<DependencyObject, WpfPropertyDescription>(depo, x)))
                      .GroupBy(x => x.Property.Name)
                      .Where(x => x.GetCountType() == CountType.Many)
                      .Where(depoList => depoList.Choose(depoAttribute => TryGetDepPropValue(depoAttribute.Source, depoList.Key))
                                                 .Distinct().GetCountType() == CountType.One)
                      .Select(x => {
                          // Example: members with Width 10, 10 and 10 leave one distinct value, so
                          // Width is kept; with 10, 10 and 20 there are two distinct values and
                          // the group is dropped.
                          var value = x.First().Property;
                          return new WpfPropertyDescription(value.Name, value.WpfType, true, value.PropertyType);
                      })
                      .ToArray();
        }

        // Synthetic-property-special-function: Add #Handler-GroupProperties
        private WpfPropertyDescription[] GetSyntheticProperties(WpfPropertyDescription[] dependencyProperties)
        {
            // Produces exactly one Guid-typed synthetic description per input entry, with the name
            // built from its property type and name.
            return dependencyProperties.Select(x => new WpfPropertyDescription(
                    PropertyHandlerNamePrefix + x.PropertyType.ToString() + x.Name,
                    typeof(Guid).ToWpfType(),
                    true,
                    WpfPropertyType.SyntheticProperty
                )).ToArray();
        }

        private WpfMethodInfo[] GetUniqueMethods(DepoGroup dog)
        {
            // Methods from all members are merged in member order and filtered by WhereUnique on
            // the name alone, so overloads that share a name fall under one key.
            return dog.MembersInOrder
                .SelectMany(x => DepoStrategySelection.GetTypeDescriber(context, x).GetAvailableMethods(x))
                .WhereUnique(x => x.Name)
                .ToArray();
        }
    }
}
