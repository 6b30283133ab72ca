/*
 * Gives each element a unique id from a process-wide counter, and compares ids by that number
 * only, so they can key the per-element maps in CacheSession.
 */
using System;
using System.Threading;

namespace Ranorex.Core
{
    /// <summary>
    /// Identifies an element's entries in a <see cref="CacheSession"/>.
    /// </summary>
    [Serializable]
    internal sealed class CacheId : IEquatable<CacheId>
    {
        private static long lastId;
        private readonly long id;

        private CacheId(long id)
        {
            this.id = id;
        }

        public static CacheId Create()
        {
            // Interlocked.Increment keeps ids distinct across threads; the first id handed out is
            // 1.
            return new CacheId(Interlocked.Increment(ref lastId));
        }

        public bool Equals(CacheId other)
        {
            return other != null && other.id == id;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CacheId);
        }

        public override int GetHashCode()
        {
            return id.GetHashCode();
        }

        public override string ToString()
        {
            return id.ToString();
        }
    }
}
