using System.Collections.Generic;

namespace Ranorex.Common.Data
{
    /// <summary>
    /// Combines hash codes of several values; null values count as 0.
    /// </summary>
    public static class HashHelper
    {
        public static int HashCode(params object[] values)
        {
            return HashCode((IEnumerable<object>)values);
        }

        public static int HashCode<T>(IEnumerable<T> values)
        {
            unchecked
            {
                var hash = 17;
                foreach (var value in values)
                    hash = hash * 31 + (value == null ? 0 : value.GetHashCode());
                return hash;
            }
        }
    }
}
