/*
 * Wraps a single string so endpoint groups compare and hash by that string's value, using ordinal
 * string equality through the == operator.
 */
using System;

namespace Ranorex.Core.Remote
{
    internal struct EndpointGroup : IEquatable<EndpointGroup>
    {
        public string Value;
        
        public override bool Equals(object obj)
        {
            return this.Equals((EndpointGroup)obj);
        }
        
        public override int GetHashCode()
        {
            return this.Value.GetHashCode();
        }

        public bool Equals(EndpointGroup other)
        {
            return Value == other.Value;
        }
    }
}
