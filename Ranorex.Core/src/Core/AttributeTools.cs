/*
 * Lists an element's attribute descriptors filtered by a caller's selector and an optional minimum
 * weight, ordered from highest to lowest weight, and turns the remaining attribute values into
 * display strings. GetDescriptors gathers the element's own descriptors and, when allowed, its
 * dynamic ones. It then resolves each weight once, drops those below the threshold and sorts the
 * rest. EnumerateValues builds on GetDescriptors without dynamic attributes and yields only
 * non-null values.
 */
using System;
using System.Collections.Generic;
using Ranorex.Libs.PerformanceLogger;

namespace Ranorex.Core
{
    internal static class AttributeTools
    {
        /// <summary>
        /// Lookup is by exact type, so a Nullable&lt;int&gt; or an enum value type is not treated
        /// as numeric here, while bool, Guid and pointer-sized integers are.
        /// </summary>
        private static readonly HashSet<Type> NumericAttributeTypes = new HashSet<Type>
        {
            typeof (bool),
            typeof (byte),
            typeof (sbyte),
            typeof (short),
            typeof (ushort),
            typeof (int),
            typeof (uint),
            typeof (long),
            typeof (ulong),
            typeof (IntPtr),
            typeof (UIntPtr),
            typeof (Guid),
            typeof (decimal)
        };

        public static bool IsNumeric(AttributeDescriptor ad)
        {
            if (ad == null)
            {
                throw new ArgumentNullException(nameof(ad));
            }

            return NumericAttributeTypes.Contains(ad.ValueType);
        }

        public static IEnumerable<string> EnumerateValues(Element element, int? weightThreshold)
        {
            return EnumerateValues(element, weightThreshold, _ => true);
        }

        public static IEnumerable<string> EnumerateValues(Element element, int? weightThreshold, Func<AttributeDescriptor, bool> selector)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }
            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }

            // Arguments are checked here, outside the iterator, so a null element or selector
            // throws on the call itself and not on the first MoveNext.
            return EnumerateValuesIterator(element, weightThreshold, selector);
        }

        public static IList<AttributeDescriptor> GetDescriptors(Element elem, int? weightThreshold, bool useDynamicAttributes)
        {
            return GetDescriptors(elem, weightThreshold, useDynamicAttributes, _ => true);
        }

        public static IList<AttributeDescriptor> GetDescriptors(Element element, int? weightThreshold, bool useDynamicAttributes, Func<AttributeDescriptor, bool> selector)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }
            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }
            // Dynamic attributes are included only when requested and either no threshold is given
            // or some dynamic-attribute weight rule applies to this element.
            bool useDynAttrs = useDynamicAttributes && (!weightThreshold.HasValue || AttributeWeightConfig.Instance.DynamicAttributeWeightRulesApplyTo(element));
            var candidates = new List<AttributeDescriptor>();
            foreach (var attrDescriptor in GetDescriptorsIterator(element, useDynAttrs))
            {
                if (selector(attrDescriptor))
                {
                    candidates.Add(attrDescriptor);
                }
            }

            // ResolveWeight raises weight events, so each descriptor's weight is resolved once and
            // cached for the filter and the sort that follow.
            var weightCache = CalculateWeigths(element, candidates);

            if (weightThreshold.HasValue)
            {
                // A weight equal to the threshold is kept: with threshold 50, weights 80, 50 and
                // 20 leave the first two.
                candidates.RemoveAll(ad => weightCache[ad] < weightThreshold.Value);
            }
            // The comparator puts higher weights first; List.Sort is not stable, so descriptors
            // with equal weights may come out in any order.
            candidates.Sort((a, b) => weightCache[b] - weightCache[a]);        
            return candidates;
        }

        private static Dictionary<AttributeDescriptor, int> CalculateWeigths(Element element, ICollection<AttributeDescriptor> attributeDescriptors)
        {
            var weightCache = new Dictionary<AttributeDescriptor, int>(attributeDescriptors.Count);
            foreach (var attrDescriptor in attributeDescriptors)
            {
                var weight = attrDescriptor.ResolveWeight(element);
                weightCache[attrDescriptor] = weight;
            }
            return weightCache;
        }

        private static IEnumerable<string> EnumerateValuesIterator(Element element, int? weightThreshold, Func<AttributeDescriptor, bool> selector)
        {
            if (element == null) yield break;
            // Dynamic attributes are always excluded here, whatever the weight rules say.
            var attributes = GetDescriptors(element, weightThreshold, false, selector);
            foreach (var attrDescriptor in attributes)
            {
                var value = element.GetAttributeValue(attrDescriptor.Name);
                // Attributes whose value is null produce no string, so the output can be shorter
                // than the descriptor list.
                if (value == null) continue;
                yield return ValueConverter.ToFriendlyString(value);
            }
        }

        private static IEnumerable<AttributeDescriptor> GetDescriptorsIterator(Element element, bool useDynamicAttributes)
        {
            // The element's own attributes come first, followed by the dynamic capability's
            // attributes when they are requested.
            foreach (var ad in element.Attributes)
                yield return ad;
            if (useDynamicAttributes)
            {
                foreach (var ad in element.DynamicCapability.Attributes.Values) 
                    yield return ad;
            }
        }
    }
}
