namespace Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge
{
    /// <summary>
    /// Defines method to generate string or long hash from
    /// an array of string or one long hash from array of longs.
    /// </summary>
    public static class HashHelper
    {
        /// <summary>
        /// Generates long hash from list of strings.
        /// </summary>
        public static long HashStrings(params string[] values)
        {
            long hash = 5381;
            long hash2 = 61523;

            foreach (var value in values)
            {
                // Characters are consumed from the end of each string, and all strings feed one
                // running state, so ("ab","c") and ("a","bc") hash alike.
                var index = value.Length;
                while (index > 0)
                {
                    long c = value[--index];
                    // Shifts can overflow. This is unchecked by default and wraps, which is fine
                    // for hashing.
                    hash = ((hash << 5) + hash) ^ c; // hash * 33 ^ c
                    hash2 = ((hash2 << 4) + hash2) ^ c; // hash2 * 17 ^ c
                }
            }

            // The two hashes are combined by scaling hash2 by 2^31, with wrapping overflow.
            return hash + (long)0x80000000 * hash2;
        }

        /// <summary>
        /// Generates long hash from list of long values.
        /// </summary>
        public static long HashLongs(params long[] values)
        {
            long hash = 5381;
            long hash2 = 61523;

            foreach (var v in values)
            {
                hash = ((hash << 5) + hash) ^ v; // hash * 33 ^ v
                hash2 = ((hash2 << 4) + hash2) ^ v; // hash2 * 17 ^ v
            }

            return hash + (long)0x80000000 * hash2;
        }
    }
}
