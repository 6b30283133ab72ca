/*
 * Wraps System.Numerics.BigInteger so that values go in and out as unsigned big-endian byte
 * arrays, with modular exponentiation and comparisons for RSA arithmetic. The byte constructor and
 * getBytes convert between that layout and the signed little-endian layout of System.Numerics.
 */
namespace Infralution.Licensing
{
    /// <summary>
    /// Unsigned big integer built from big-endian bytes, as used by the RSA implementation.
    /// </summary>
    internal sealed class BigInteger
    {
        private readonly System.Numerics.BigInteger value;

        private BigInteger(System.Numerics.BigInteger value)
        {
            this.value = value;
        }

        /// <summary>
        /// Construct from big-endian unsigned bytes
        /// </summary>
        public BigInteger(byte[] data)
        {
            // The extra trailing zero byte keeps the value non-negative. For example, big-endian
            // {0x80} becomes little-endian {0x80, 0x00}, which is 128 and not -128.
            var littleEndian = new byte[data.Length + 1];
            for (int i = 0; i < data.Length; i++)
                littleEndian[i] = data[data.Length - 1 - i];
            value = new System.Numerics.BigInteger(littleEndian);
        }

        /// <summary>
        /// Big-endian unsigned bytes without leading zeros
        /// </summary>
        public byte[] getBytes()
        {
            var littleEndian = value.ToByteArray();
            int length = littleEndian.Length;
            // Drops the sign byte and other leading zeros but keeps at least one byte. For
            // example, 128 serializes as {0x80, 0x00} and is returned as {0x80}, and zero is
            // returned as {0}.
            while (length > 1 && littleEndian[length - 1] == 0)
                length--;
            var result = new byte[length];
            for (int i = 0; i < length; i++)
                result[i] = littleEndian[length - 1 - i];
            return result;
        }

        public BigInteger modPow(BigInteger exponent, BigInteger modulus)
        {
            // All operands built from bytes are non-negative. A zero modulus throws
            // DivideByZeroException.
            return new BigInteger(System.Numerics.BigInteger.ModPow(value, exponent.value, modulus.value));
        }

        public static bool operator >=(BigInteger a, BigInteger b)
        {
            return a.value >= b.value;
        }

        public static bool operator <=(BigInteger a, BigInteger b)
        {
            return a.value <= b.value;
        }
    }
}
