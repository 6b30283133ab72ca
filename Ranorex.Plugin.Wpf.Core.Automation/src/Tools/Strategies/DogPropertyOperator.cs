/*
 * Serves property reads and writes on a DepoGroup by routing each request to one object within the
 * group. For a given property kind and name, the leader is tried first, then the members in their
 * order, then the group object itself. The chosen object is handed to the operator that strategy
 * selection picks for it, or to a plain DepoPropertyOperator when the group itself owns the
 * property. Synthetic reads also answer group-level queries: the group's id, the leader's id, all
 * member ids, and which member would handle a given property, with ids taken from the DepoMap held
 * in the shared context.
 */
using SD = System.Diagnostics;
using System;
using System.Linq;
using RX = Ranorex.Core;
using System.Collections.Generic;
using System.Windows;
using System.Collections;
using Ranorex.Plugin.Wpf.Core.Tools.Cool;
using RC = Ranorex.Core.Contracts;

namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
    internal sealed class DogPropertyOperator : IPropertyOperator
    {
        /// <summary>
        /// Shared context supplying the DepoMap for object ids plus the describers and helpers used
        /// both to find which object owns a property and to build the operator it is delegated to.
        /// </summary>
        readonly TypeDescriberContext context;

        public DogPropertyOperator(TypeDescriberContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Every method casts its argument to DepoGroup, so passing any other DependencyObject
        /// throws InvalidCastException; a group counts as alive while it still holds at least one
        /// root.
        /// </summary>
        public bool IsAlive(DependencyObject depo) => ((DepoGroup)depo).Roots.Any();

        public RC.Res<object, WpfError> GetDependencyPropertyValue(DependencyObject depo, string name)
        {
            var dog = (DepoGroup)depo;
            // Resolve-then-delegate: find the object that exposes this dependency property, then
            // let that object's operator do the work; the resolved member can be null when nothing
            // claims the name, and it is still passed on.
            var member = GetMemberForAttribute(dog, WpfPropertyType.DependencyProperty, name);
            return GetNextOperator(dog, member).GetDependencyPropertyValue(member, name);
        }

        public RC.Res<RC.Unit, WpfError> SetDependencyPropertyValue(DependencyObject depo, string name, object value)
        {
            var dog = (DepoGroup)depo;
            var member = GetMemberForAttribute(dog, WpfPropertyType.DependencyProperty, name);
            return GetNextOperator(dog, member).SetDependencyPropertyValue(member, name, value);
        }

        public RC.Res<object, WpfError> GetInstancePropertyValue(DependencyObject depo, string name)
        {
            var dog = (DepoGroup)depo;
            var member = GetMemberForAttribute(dog, WpfPropertyType.InstanceProperty, name);
            return GetNextOperator(dog, member).GetInstancePropertyValue(member, name);
        }

        public RC.Res<RC.Unit, WpfError> SetInstancePropertyValue(DependencyObject depo, string name, object value)
        {
            var dog = (DepoGroup)depo;
            var member = GetMemberForAttribute(dog, WpfPropertyType.InstanceProperty, name);
            return GetNextOperator(dog, member).SetInstancePropertyValue(member, name, value);
        }

        public RC.Res<object, WpfError> GetSyntheticPropertyValue(DependencyObject depo, string name)
        {
            var dog = (DepoGroup)depo;
            // The group-level names are matched case-insensitively and answered here, before any
            // member lookup.
            if (MatchesFullName(name, DepoGroupCore.GroupObjectIDAttributeName))
                return WpfResult.From((object)context.DepoMap.GetOrSetRanorexObjectId(dog).Value);
            if (MatchesFullName(name, DepoGroupCore.GroupLeaderIDAttributeName))
            {
                // A group without a leader reports the leader id as an unknown-property error
                // rather than returning null.
                if (dog.Leader == null)
                    return WpfResult.ErrorFrom<object>(WpfErrorCase.UnknownProperty, name);

                return WpfResult.From((object)context.DepoMap.GetOrSetRanorexObjectId(dog.Leader).Value);
            }
            // Ids come back as an array in MembersInOrder order, assigning ids to members that
            // have none yet.
            if (MatchesFullName(name, DepoGroupCore.GroupMemberIdsAttributeName))
                return WpfResult.From(
                        (object)dog.MembersInOrder.Select(x => context.DepoMap.GetOrSetRanorexObjectId(x).Value).ToArray());

            // Answers which object would serve a property, e.g.
            // "RanorexGroupHandlerForDependencyPropertyWidth" returns the id of whichever object
            // resolves the dependency property "Width".
            var requestResult = GetPropertyForPropertyHandlerRequest(name);
            if (requestResult != null)
            {
                var targetType = requestResult.Value.Type;
                var propertyName = requestResult.Value.Name;
                var member = GetMemberForAttribute(dog, targetType, propertyName);
                object memberIdValue = null;
                // When no object exposes the property, or it has no id, the result is a success
                // carrying null, not an error.
                if (member != null)
                {
                    var memberId = context.DepoMap.GetOrSetRanorexObjectId(member);
                    memberIdValue = memberId.HasValue ? (object)memberId.Value : null;
                }

                return WpfResult.From(memberIdValue);
            }

            // Anything else, including a handler request whose kind is not recognised, falls back
            // to an ordinary synthetic lookup.
            var requestedProperty = GetMemberForAttribute(dog, WpfPropertyType.SyntheticProperty, name);
            return GetNextOperator(dog, requestedProperty).GetSyntheticPropertyValue(requestedProperty, name);
        }

        public RC.Res<RC.Unit, WpfError> SetSyntheticPropertyValue(DependencyObject depo, string name, object value)
        {
            var dog = (DepoGroup)depo;
            var member = GetMemberForAttribute(dog, WpfPropertyType.SyntheticProperty, name);
            return GetNextOperator(dog, member).SetSyntheticPropertyValue(member, name, value);
        }

        public RC.Res<string, WpfError> GetXaml(DependencyObject depo, string name)
        {
            var dog = (DepoGroup)depo;
            var member = GetMemberForAttribute(dog, WpfPropertyType.XamlProperty, name);
            return GetNextOperator(dog, member).GetXaml(member, name);
        }

        public RC.Res<RC.Unit, WpfError> SetXaml(DependencyObject depo, string name, string value)
        {
            var dog = (DepoGroup)depo;
            var member = GetMemberForAttribute(dog, WpfPropertyType.XamlProperty, name);
            return GetNextOperator(dog, member).SetXaml(member, name, value);
        }

        static bool MatchesFullName(string requestedAttribute, string propertyName) => requestedAttribute.Equals(propertyName, StringComparison.OrdinalIgnoreCase);
        static bool MatchesPartialName(string requestedAttribute, string propertyName) => requestedAttribute.StartsWith(propertyName, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Trace: "RanorexGroupHandlerForXamlPropertyContent" loses its 22-character prefix to give
        /// "XamlPropertyContent", matches the XamlProperty kind, and yields (XamlProperty,
        /// "Content"); returns null when the name does not start with the prefix.
        /// </summary>
        static WpfPropertyRef? GetPropertyForPropertyHandlerRequest(string name)
        {
            const string requestAttributeName = "RanorexGroupHandlerFor";
            if (!MatchesPartialName(name, requestAttributeName))
                return null;

            var subString = name.Substring(requestAttributeName.Length);
            WpfPropertyType? propertyType = null;
            if (MatchesPartialName(subString, "DependencyProperty"))
                propertyType = WpfPropertyType.DependencyProperty;
            else if (MatchesPartialName(subString, "SyntheticProperty"))
                propertyType = WpfPropertyType.SyntheticProperty;
            else if (MatchesPartialName(subString, "InstanceProperty"))
                propertyType = WpfPropertyType.InstanceProperty;
            else if (MatchesPartialName(subString, "XamlProperty"))
                propertyType = WpfPropertyType.XamlProperty;

            // A name with the prefix but an unknown kind yields null, so the caller treats it as a
            // plain synthetic property.
            if (propertyType == null)
                return null;

            // Strips by the length of the enum name, which relies on each enum name having the
            // same length as the prefix text it was matched against above.
            subString = subString.Substring(propertyType.Value.ToString().Length);

            return new WpfPropertyRef(propertyType.Value, subString);
        }

        /// <summary>
        /// When the group itself owns the property, a freshly built DepoPropertyOperator treats it
        /// as an ordinary dependency object; any other object gets the operator that strategy
        /// selection chooses for it.
        /// </summary>
        IPropertyOperator GetNextOperator(DepoGroup dog, DependencyObject depo)
            => ReferenceEquals(dog, depo) ?
            (IPropertyOperator)new DepoPropertyOperator(context.DepoHelper, new DepoTypeDescriber(context.RoleDetector, context.WpfReflection, context.InstancePropertyConfiguration), context)
            : DepoStrategySelection.GetPropertyOperator(context, depo);

        DependencyObject GetMemberForAttribute(DepoGroup dog, WpfPropertyType type, string name)
        {
            // These two names are compared exactly and case-sensitively and bypass the property
            // kind: the Ranorex handle refers to the group itself, a plain "Handle" to its leader.
            if (name == DepoMap.RanorexHandleAttributeName)
                return dog;
            if (name == "Handle")
                return dog.Leader;

            // Priority order: the leader shadows any member with the same property, and the
            // group's own properties are used only when no leader or member has it; null if none
            // match.
            return TryLeaderFor(dog, type, name)
                ?? TryMemberFor(dog, type, name)
                ?? TryDogFor(dog, type, name);
        }

        DependencyObject TryLeaderFor(DepoGroup dog, WpfPropertyType type, string name)
        {
            if (!HasProperty(dog.Leader, type, name)) return null;
            return dog.Leader;
        }

        DependencyObject TryMemberFor(DepoGroup dog, WpfPropertyType type, string name)
        {
            return dog.MembersInOrder
                .Where(x => HasProperty(x, type, name))
                .FirstOrDefault();
        }

        DependencyObject TryDogFor(DepoGroup dog, WpfPropertyType type, string name)
        {
            if (!HasProperty(dog, type, name)) return null;
            return dog;
        }

        /// <summary>
        /// Both the property kind and the name must match, with the name compared
        /// case-insensitively.
        /// </summary>
        bool HasProperty(DependencyObject depo, WpfPropertyType type, string name)
            => GetAvailableProperties(depo).Any(x => x.PropertyType == type && string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// The list combines the statically described properties of the object's CLR type, chosen
        /// via its WPF type, with the local WPF properties of this particular instance.
        /// </summary>
        IEnumerable<WpfPropertyDescription> GetAvailableProperties(DependencyObject depo)
        {
            var clrType = depo?.GetType();
            var wpfType = DepoStrategySelection.GetTypeDescriber(context, depo).GetWpfTypeOf(depo);
            return DepoStrategySelection.SelectStaticTypeDescriber(context.DepoStaticTypeDescriber, wpfType).GetPropertiesOf(clrType)
                .Concat(DepoStrategySelection.GetTypeDescriber(context, depo).GetLocalWpfPropertiesOf(depo));
        }
    }
}
