namespace Ranorex.Core.Reporting
{
    internal static class ReportNameHashing
    {
        /// <summary>
        /// Unlike string.GetHashCode, which is randomized per process, this returns the same value
        /// in every run, so folder names derived from it stay fixed. Characters are consumed four
        /// per round, two per lane.
        /// </summary>
        internal static int GetStableStringHash(string value)
        {
            // A stable version of string hash: https://stackoverflow.com/a/36845864
            int hash1 = (5381 << 16) + 5381;
            int hash2 = hash1;

            int c = value.Length;
            int i = 0;
            for(; c > 2; c -= 4)
            {
                int fourBytes = value[i] | (value[i + 1] << 16);
                int eightBytes = value[i + 2] | ((i + 3 < value.Length) ? (value[i + 3] << 16) : 0);
                // In the original version of this code, there are two separate additions:
                // ((hash1 << 5) + hash1) + ((hash1 >> 27)
                // and:
                // ((hash2 << 5) + hash2) + ((hash2 >> 27)
                // Both additions calculate hash1 * 33 + hash1 >> 27
                hash1 = ((hash1 << 5) + hash1 + (hash1 >> 27)) ^ fourBytes;
                hash2 = ((hash2 << 5) + hash2 + (hash2 >> 27)) ^ eightBytes;
                i += 4;
            }

            if(c > 0)
            {
                int fourBytes = value[i] | ((i + 1 < value.Length) ? (value[i + 1] << 16) : 0);
                hash1 = ((hash1 << 5) + hash1 + (hash1 >> 27)) ^ fourBytes;
            }
            // Wraps on overflow instead of throwing.
            return unchecked(hash1 + (hash2 * 1566083941));
        }
    }
}
