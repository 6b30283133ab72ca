using System.Collections;
using System.Collections.Generic;

namespace Ranorex.Common.Data
{
    /// <summary>
    /// Combines hash codes of several values in order.
    /// </summary>
    public static class HashHelper
    {
        /// <summary>
        /// A null adds 0 and a sequence (other than a string) adds the combined hash of its items,
        /// so equal sequences hash alike.
        /// </summary>
        public static int HashCode(params object[] values)
        {
            unchecked
            {
                var hash = 17;
                foreach (var value in values)
                {
                    var sequence = value is string ? null : value as IEnumerable;
                    hash = hash * 23 + (sequence != null ? HashSequence(sequence) : value?.GetHashCode() ?? 0);
                }
                return hash;
            }
        }

        private static int HashSequence(IEnumerable sequence)
        {
            var items = new List<object>();
            foreach (var item in sequence)
                items.Add(item);
            return HashCode(items.ToArray());
        }
    }
}
