using Ranorex.Libs.Xml;
using System;
using System.Collections.Generic;

namespace Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge
{
    /// <summary>
    /// Extensions for .NET collection and <see cref="XmlNode"/>.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Checks whether there is an ancestor of the supplied name.
        /// </summary>
        public static bool HasAncestor(this XmlNode node, string name)
        {
            // The search starts at the parent, so the node's own name never matches. Names are
            // compared ignoring case.
            for (var current = node.Parent; current != null; current = current.Parent)
            {
                if (StringComparer.OrdinalIgnoreCase.Equals(name, current.Name))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets first ancestor of the supplied node, of any name.
        /// </summary>
        public static XmlNode GetAncestor(this XmlNode node, params string[] names)
        {
            for (var current = node.Parent; current != null; current = current.Parent)
            {
                if (ContainsStringOrdinalIgnore(names, current.Name))
                {
                    return current;
                }
            }

            return null;

            static bool ContainsStringOrdinalIgnore(string[] values, string match)
                => Array.Find(values, n => StringComparer.OrdinalIgnoreCase.Equals(match, n)) != null;
        }

        /// <summary>
        /// Returns attribute value, or default value when it doesn't exist.
        /// </summary>
        public static string GetOrDefault(this XmlNode node, string attrName, string defaultValue = null)
        {
            // A node without attributes yields the default instead of throwing.
            if (node.Attributes == null)
            {
                return defaultValue;
            }

            return node.Attributes.TryGetValue(attrName, out var val)
                ? val
                : defaultValue;
        }

        /// <summary>
        /// Returns dictionary value for the key, or default value when it doesn't exist.
        /// </summary>
        public static TVal GetOrDefault<TKey, TVal>(this IReadOnlyDictionary<TKey, TVal> dictionary, TKey key, TVal defaultVal = default)
        {
            return dictionary.TryGetValue(key, out var val)
                ? val
                : defaultVal;
        }
    }
}
