/*
 * Builds an equality key from one Flavor object and a non-empty array of values. Two tokens are
 * equal only when they hold the very same Flavor instance and their values match pairwise by
 * object.Equals. GetHashCode and ToString both mix the flavor hash with the hashes of the non-null
 * values.
 */
using System;

namespace Ranorex.Core
{
    [Serializable]
    internal sealed class RuntimeToken : IEquatable<RuntimeToken>
    {
        /// <summary>
        /// Not serialized, so a deserialized token has a null flavor; the null-tolerant hash and
        /// ToString code covers that case.
        /// </summary>
        [NonSerialized]
        private readonly Flavor flavor;
        private readonly object[] vals;

        internal System.Collections.Generic.IEnumerable<object> Values => vals;

        public RuntimeToken(Flavor flavor, object[] args)
        {
            if(flavor == null) throw new ArgumentNullException(nameof(flavor));
            if(args == null) throw new ArgumentNullException(nameof(args));
            // The args array is stored as passed, so later changes to it alter this token's
            // equality and hash.
            if(args.Length < 1) throw new ArgumentException("args must not be empty.");
            this.flavor = flavor;
            vals = args;
        }

        public static bool operator ==(RuntimeToken a, RuntimeToken b)
        {
            if(ReferenceEquals(a, b)) return true;
            if(a is null) return false;
            return a.Equals(b);
        }

        public static bool operator !=(RuntimeToken a, RuntimeToken b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            RuntimeToken other = obj as RuntimeToken;
            return Equals(other);
        }
        
        public bool Equals(RuntimeToken other)
        {
            if(other is null) return false;
            // Flavor is compared by reference, so distinct but equal-looking Flavor objects make
            // the tokens unequal.
            if(!ReferenceEquals(flavor, other.flavor)) return false;
            if(vals.Length != other.vals.Length) return false;
            
            for(int i = 0; i < vals.Length; i++)
            {
                object a = vals[i];
                object b = other.vals[i];
                if(!Equals(a, b))
                {
                    return false;
                }
            }
            return true;
        }

        public override int GetHashCode()
        {
            int result = flavor?.GetHashCode() ?? 0;
            foreach(object item in vals)
            {
                if(item != null)
                {
                    // Null values are skipped, and XOR cancels repeats, so values (x, x) hash the
                    // same as a token with no values.
                    result ^= item.GetHashCode();
                }
            }
            return result;
        }

        public override string ToString()
        {
            ulong result = (ulong)(flavor?.GetHashCode() ?? 0);
            foreach(object item in vals)
            {
                if(item != null)
                {
                    result += 15165033791033766113ul * (ulong)item.GetHashCode() + 9067421023855330469ul;
                }
            }
            // Formats the mixed 64-bit sum as 16 uppercase hex digits, zero-padded.
            return result.ToString("X016");
        }
    }
}
