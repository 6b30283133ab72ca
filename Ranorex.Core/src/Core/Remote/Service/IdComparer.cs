/*
 * Defines equality by id alone for both the in-memory and the stored endpoint info, so any
 * collection or LINQ operator given this comparer matches entries whose ids are equal.
 */
using System.Collections.Generic;

namespace Ranorex.Core.Remote.Service
{
    /// <summary>
    /// Compares endpoint infos (stored and in-memory form) by their id.
    /// </summary>
    internal sealed class IdComparer : IEqualityComparer<IEndpointInfo>, IEqualityComparer<SerializableEndpointInfo>
    {
        public bool Equals(IEndpointInfo x, IEndpointInfo y)
        {
            // The same reference, including both null, is equal before any member is read.
            if (ReferenceEquals(x, y)) return true;
            if (x == null || y == null) return false;
            return x.Id == y.Id;
        }

        public int GetHashCode(IEndpointInfo obj)
        {
            // A null item hashes to 0, which fits Equals, where null equals only null; equal ids
            // give equal hashes.
            return obj == null ? 0 : obj.Id.GetHashCode();
        }

        public bool Equals(SerializableEndpointInfo x, SerializableEndpointInfo y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (x == null || y == null) return false;
            return x.Id == y.Id;
        }

        public int GetHashCode(SerializableEndpointInfo obj)
        {
            // Kept in step with the overload above so both forms hash alike.
            return obj == null ? 0 : obj.Id.GetHashCode();
        }
    }
}
