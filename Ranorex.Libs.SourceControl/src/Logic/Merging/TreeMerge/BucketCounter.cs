/*
 * Counts per-key totals in a dictionary of longs. Add creates a key on first use and can add any
 * amount, including negative values. Increment is Add with 1. Count reports 0 for unknown keys
 * without creating them. Total and Values are computed from the dictionary on each access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge
{
    public class BucketCounter<T> where T : IComparable<T>, IEquatable<T>
    {
        private readonly Dictionary<T, long> buckets = new Dictionary<T, long>();

        public long Increment(T key)
        {
            return this.Add(key, 1);
        }

        public long Count(T key)
        {
            if (!this.buckets.TryGetValue(key, out var count))
            {
                return 0;
            }
            return count;
        }

        public long Total
        {
            get
            {
                // Recomputed by summing every bucket on each read, so the cost grows with the
                // number of distinct keys.
                return this.buckets.Sum(b => b.Value);
            }
        }

        public long Add(T key, long value)
        {
            // On a missing key TryGetValue leaves count at 0, so the first Add(key, 5) stores 5,
            // and a later Add(key, -2) stores 3.
            this.buckets.TryGetValue(key, out var count);
            var newCount = count + value;
            this.buckets[key] = newCount;
            return newCount;
        }

        /// <summary>
        /// Returns a fresh copy on each access, so callers can't change the counts through it and
        /// don't see later increments.
        /// </summary>
        public IReadOnlyDictionary<T, long> Values => new Dictionary<T, long>(this.buckets);

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("{ ");
            foreach (var key in this.buckets)
            {
                // Prints each pair as (key,count), so two keys print as "{ (a,2) (b,1) }".
                sb.Append($"({key.Key},{key.Value}) ");
            }
            sb.Append("}");
            return sb.ToString();
        }
    }
}
