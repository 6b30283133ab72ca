using System.Collections.Generic;

namespace Ranorex.Common.Data
{
    /// <summary>
    /// Helpers to build sequences.
    /// </summary>
    public static class Seq
    {
        public static IEnumerable<T> FromValue<T>(T value)
        {
            yield return value;
        }
    }
}
