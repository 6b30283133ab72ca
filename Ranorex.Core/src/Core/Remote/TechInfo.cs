/*
 * Identifies a remote technology by its Name: two instances are equal when their names are equal,
 * null is never equal, and the same reference is always equal.
 */
using Ranorex.Common.Types;
using System;

namespace Ranorex.Core.Remote
{
    sealed class TechInfo : IEquatable<TechInfo>
    {
        public Name Name { get; set; }

        public override bool Equals(object obj)
        {
            return Equals(obj as TechInfo);
        }

        public bool Equals(TechInfo other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }
            
            return other.Name == this.Name;
        }

        public override int GetHashCode()
        {
            // Hashes the same Name that Equals compares, so equal instances hash alike.
            return this.Name.GetHashCode();
        }
    }
}
