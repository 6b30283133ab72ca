/*
 * Keeps a process-wide registry of attached capabilities and answers which of them apply to a
 * given element. Each capability is registered once under a unique name; queries then ask every
 * registered capability whether it attaches to an element, or whether it can run a named action on
 * it. The abstract class defines the three checks and operations a subclass supplies, and its
 * constructors only pass their arguments to the base capability.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;

using Ranorex.Common;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;

namespace Ranorex.Core
{
    internal static class AttachedCapabilities
    {
        private static readonly HashSet<AttachedCapability> attachedCapabilities = new HashSet<AttachedCapability>();

        public static void Register(AttachedCapability capability)
        {
            capability.CheckNotNull("capability");

            // The duplicate check compares names with a linear scan, so two different instances
            // with the same name are still rejected.
            if (attachedCapabilities.Any(ac => ac.Name == capability.Name))
                throw new InvalidOperationException(string.Format(CoreResources.ExcAttachedCapabilityAlreadyRegistered1A, capability.Name));

            attachedCapabilities.Add(capability);
        }

        public static IEnumerable<string> Get(Element element)
        {
            element.CheckNotNull("element");
            // The query is lazy: ShouldAttach runs only when the result is enumerated, against
            // whatever is registered at that moment.
            return attachedCapabilities.Where(ac => ac.ShouldAttach(element)).Select(ac => ac.Name);
        }

        public static Opt<AttachedCapability> GetInvokeable(Element element, CIString action)
        {
            // With an empty registry the method returns None without calling CanInvokeAttached;
            // otherwise it keeps the last match in the set's enumeration order.
            if (attachedCapabilities.Count > 0)
                return new Opt<AttachedCapability>(attachedCapabilities.LastOrDefault(ac => ac.CanInvokeAttached(element, action)));
            return Opt<AttachedCapability>.None;
        }
    }

    internal abstract class AttachedCapability : Capability
    {
        public abstract bool ShouldAttach(Element element);

        public abstract bool CanInvokeAttached(Element ele, CIString action);

        public abstract object InvokeAttached(Element ele, CIString action, params object[] args);

        public AttachedCapability(string name, string shortName, string description, Image icon, bool isUsefulContainer,
                                  IList<ActionDescriptor> actions, IList<AttributeDescriptor> attributes)
            : base(name, shortName, description, icon, isUsefulContainer, actions, attributes)
        {
        }

        public AttachedCapability(string name, string description, Image icon, bool isUsefulContainer,
                                  IList<ActionDescriptor> actions, IList<AttributeDescriptor> attributes,
                                  string labelAttributeName, string contentAttributeName)
            : base(name, description, icon, isUsefulContainer, actions, attributes, labelAttributeName, contentAttributeName)
        {
        }

        public AttachedCapability(string name, string shortName, string description, Image icon, bool isUsefulContainer,
                                  IList<ActionDescriptor> actions, IList<AttributeDescriptor> attributes,
                                  string labelAttributeName, string contentAttributeName)
            : base(name, shortName, description, icon, isUsefulContainer, actions, attributes, labelAttributeName, contentAttributeName)
        {
        }
    }
}
