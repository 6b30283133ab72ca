/*
 * Feeds typed values byte by byte into a 64-bit FNV-1a state: each byte is XORed in, then the
 * state is multiplied by the prime with unsigned wrap-around. Callers chain Begin, any number of
 * Add calls and Finish.
 */
using System;
using System.Globalization;

namespace Ranorex.Libs
{
    /// <summary>
    /// Accumulates values into a 64 bit change-state hash (FNV-1a).
    /// </summary>
    internal sealed class LongHash
    {
        private const ulong OffsetBasis = 14695981039346656037UL;
        private const ulong Prime = 1099511628211UL;

        private ulong hash = OffsetBasis;

        private LongHash()
        {
        }

        public static LongHash Begin()
        {
            return new LongHash();
        }

        public LongHash Add(string value)
        {
            // Null adds the single byte 0xff, while an empty string adds only the terminating 0,
            // so null and "" hash differently.
            if (value == null)
                return AddByte(0xff);

            foreach (var c in value)
            {
                AddByte((byte)c);
                AddByte((byte)(c >> 8));
            }
            // The 0 terminator separates strings: adding "ab" then "c" gives a different hash from
            // "a" then "bc".
            return AddByte(0);
        }

        public LongHash Add(bool value)
        {
            return AddByte(value ? (byte)1 : (byte)2);
        }

        public LongHash Add(long value)
        {
            for (var i = 0; i < 8; i++)
                AddByte((byte)(value >> (i * 8)));
            return this;
        }

        public LongHash Add(double value)
        {
            // Uses the raw bit pattern, so 0.0 and -0.0 give different hashes.
            return Add(BitConverter.DoubleToInt64Bits(value));
        }

        public LongHash Add(object value)
        {
            return Add(value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        public long Finish()
        {
            return (long)hash;
        }

        private LongHash AddByte(byte b)
        {
            hash = (hash ^ b) * Prime;
            return this;
        }
    }
}
