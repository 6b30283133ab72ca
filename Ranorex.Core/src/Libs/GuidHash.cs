using System;

namespace Ranorex.Libs
{
    /// <summary>
    /// A 128 bit change-state hash made of two 64 bit hashes: the high part is the hash of a file's own content,
    /// the low part the hash of the file it depends on (e.g. the repository of a recording). Stored as a Guid.
    /// </summary>
    public struct GuidHash : IEquatable<GuidHash>
    {
        private readonly long high;
        private readonly long low;

        private GuidHash(long high, long low)
        {
            this.high = high;
            this.low = low;
        }

        public static GuidHash FromLongs(long high, long low = 0)
        {
            return new GuidHash(high, low);
        }

        public static GuidHash FromGuid(Guid guid)
        {
            var bytes = guid.ToByteArray();
            return new GuidHash(BitConverter.ToInt64(bytes, 0), BitConverter.ToInt64(bytes, 8));
        }

        public long ToHighHash()
        {
            return high;
        }

        public long ToLowHash()
        {
            return low;
        }

        public Guid ToGuid()
        {
            var bytes = new byte[16];
            Array.Copy(BitConverter.GetBytes(high), 0, bytes, 0, 8);
            Array.Copy(BitConverter.GetBytes(low), 0, bytes, 8, 8);
            return new Guid(bytes);
        }

        public bool Equals(GuidHash other)
        {
            return high == other.high && low == other.low;
        }

        public override bool Equals(object obj)
        {
            return obj is GuidHash other && Equals(other);
        }

        public override int GetHashCode()
        {
            return (high ^ low).GetHashCode();
        }

        public override string ToString()
        {
            return ToGuid().ToString();
        }

        public static bool operator ==(GuidHash left, GuidHash right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(GuidHash left, GuidHash right)
        {
            return !left.Equals(right);
        }
    }
}
