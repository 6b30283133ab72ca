/*
 * String-keyed dictionary whose lookups, adds and duplicate-key checks ignore letter case, using
 * ordinal comparison.
 */
using System;
using System.Collections.Generic;

namespace Ranorex.Libs.Collections
{
    internal sealed class CaseInsensitiveDictionary<TValue> : Dictionary<string, TValue>
    {
        public CaseInsensitiveDictionary() : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        /// <summary>
        /// Copies the source entries; two source keys that differ only in case make the base
        /// constructor throw.
        /// </summary>
        public CaseInsensitiveDictionary(Dictionary<string, TValue> source) : base(source, StringComparer.OrdinalIgnoreCase)
        {
        }
    }
}
