/*
 * Represents a license client as an IP address, computer id and session id, plus a user name held
 * in a nested info object. Equality, hashing and both operators all go through Equals(Client), and
 * they compare only those three identity values. The comparer in this file sorts by a chain of
 * comparisons.
 */
using System;
using System.Collections.Generic;

namespace Ranorex.Tools.LicenseService
{
    /// <summary> <see cref="Client"/> identifies a license client by its ip address, computer id and session id. </summary>
    [Serializable]
    public sealed class Client : IEquatable<Client>
    {
        /// <summary>
        /// Sentinels for a client with no session or computer id; the one-argument constructor sets
        /// both of them.
        /// </summary>
        public static readonly int NO_SESSION_ID = -1;
        public static readonly string NO_COMPUTER_ID = string.Empty;

        public Client(string ipAddress)
            : this(ipAddress, NO_COMPUTER_ID, NO_SESSION_ID) {}

        public Client(string ipAddress, string computerId, int sessionId)
        {
            IpAddress = ipAddress;
            ComputerId = computerId;
            SessionId = sessionId;
            Info = new AdditionalInfo();
        }

        public string IpAddress { get; private set; }
        public string ComputerId { get; private set; }
        public int SessionId { get; private set; }
        public AdditionalInfo Info { get; private set; }
        /// <summary>
        /// True if either sentinel is present, so a client that has a computer id but session -1
        /// still counts as legacy.
        /// </summary>
        public bool IsLegacy => ComputerId == NO_COMPUTER_ID || SessionId == NO_SESSION_ID;

        /// <summary>
        /// A null left side with a non-null right side is unequal. Otherwise Equals handles a null
        /// right side.
        /// </summary>
        public static bool operator ==(Client h1, Client h2)
        {
            // check reference-only equality, since this is not our reference class		
            if (ReferenceEquals(h1, h2))
            {
                return true;
            }

            if (h1 is null)
            {
                return false;
            }

            return h1.Equals(h2);
        }

        public static bool operator !=(Client h1, Client h2) => !(h1 == h2);

        public bool Equals(Client other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Info is not compared, so two clients that differ only in user name are equal.
            return IpAddress == other.IpAddress
                   && ComputerId == other.ComputerId
                   && SessionId == other.SessionId;
        }

        public override bool Equals(object obj) => Equals(obj as Client);

        /// <summary>
        /// Hashing on the IP alone agrees with Equals, because equal clients always share an IP.
        /// </summary>
        public override int GetHashCode() => IpAddress.GetHashCode();

        public override string ToString()
        {
            // For example, computer id "PC7" with user "ann" gives "PC7 (ann)". Without a computer
            // id the IP is shown instead.
            var result = ComputerId != NO_COMPUTER_ID ? ComputerId : IpAddress;
            if (!string.IsNullOrEmpty(Info.UserName))
            {
                result += $" ({Info.UserName})";
            }

            return result;
        }

        [Serializable]
        public class AdditionalInfo
        {
            private string userName;

            public AdditionalInfo() => userName = string.Empty;

            public string UserName
            {
                get => userName;
                // A null value is stored as empty, so ToString needs only its emptiness check.
                set => userName = value ?? string.Empty;
            }
        }
    }

    internal class CompoundComparer<T> : Comparer<T>
    {
        private const int AreEqual = 0;
        private const int XLessThanY = -1;
        private const int XGreaterThanY = 1;

        public CompoundComparer() => Comparisons = new List<Comparison<T>>();

        public IList<Comparison<T>> Comparisons { get; private set; }

        /// <summary>
        /// For reference types, null sorts first: null versus an object gives -1, and an object
        /// versus null gives 1. Value types skip these checks.
        /// </summary>
        public override int Compare(T x, T y)
        {
            if (!typeof(T).IsValueType)
            {
                if (ReferenceEquals(x, y))
                {
                    return AreEqual;
                }

                if (x is null)
                {
                    return XLessThanY;
                }

                if (y is null)
                {
                    return XGreaterThanY;
                }
            }

            // Comparisons run in list order, and the first non-zero result wins. An empty list
            // makes every pair equal.
            foreach (var comparison in Comparisons)
            {
                var result = comparison(x, y);
                if (result != AreEqual)
                {
                    return result;
                }
            }

            return AreEqual;
        }
    }
}
