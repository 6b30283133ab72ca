/*
 * Provides helpers for nested response dictionaries: reading a nested dictionary by key, and
 * deep-copying a dictionary tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Contracts.Integrations.Jira
{
    internal static class DictUtils
    {
        public static IReadOnlyDictionary<TKey, TValue>
            SubDict<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> dict, TKey key)
        {
            // Throws for a missing key, and throws InvalidCastException when the value is not a
            // dictionary. The Jira getters catch these and fall back to placeholders.
            return (IReadOnlyDictionary<TKey, TValue>)dict[key];
        }

        public static Dictionary<TKey, TValue> CopyDict<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> src)
        {
            var dict = new Dictionary<TKey, TValue>(src.Count);
            foreach (var keyValuePair in src)
            {
                // Copies only nested IReadOnlyDictionary values recursively. Other values,
                // including arrays and whatever they contain, stay shared with the source.
                if (keyValuePair.Value is IReadOnlyDictionary<TKey, TValue> sub)
                {
                    dict[keyValuePair.Key] = (TValue)(object)CopyDict(sub);
                    continue;
                }
                dict[keyValuePair.Key] = keyValuePair.Value;
            }
            return dict;
        }
    }
}
