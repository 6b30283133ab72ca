/*
 * Tracks a connection by a string id and the time of its last heartbeat. Equality and hashing use
 * only the id, so updating the heartbeat changes neither of them. The legacy subclass adds a
 * reference count, and every write to that count refreshes the heartbeat.
 */
using System;

namespace Ranorex.Tools.LicenseService
{
    /// <summary> Information about a connection. </summary>
    internal class LegacyConnection : Connection
    {
        private int refCount = 0;

        public int RefCount
        {
            get => refCount;
            // Any assignment, including setting the same value again, counts as a heartbeat.
            set
            {
                refCount = value;
                LastHeartbeatTime = DateTime.Now;
            }
        }
    }

    internal class Connection : IEquatable<Connection>
    {
        /// <summary>
        /// Builds the id from a new GUID in "N" format, which is 32 hex digits with no hyphens.
        /// </summary>
        public Connection()
            : this(Guid.NewGuid().ToString("N")) {}

        public Connection(string id)
        {
            Id = id;
            // The time is local, as it is in RefCount's setter.
            LastHeartbeatTime = DateTime.Now;
        }

        public string Id { get; private set; }
        public DateTime LastHeartbeatTime { get; set; }

        public static bool operator ==(Connection c1, Connection c2)
        {
            // check reference-only equality, since this is not our reference class		
            if (ReferenceEquals(c1, c2))
            {
                return true;
            }

            if (c1 is null)
            {
                return false;
            }

            return c1.Equals(c2);
        }

        public static bool operator !=(Connection c1, Connection c2) => !(c1 == c2);

        public bool Equals(Connection other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return Id == other.Id;
        }

        public override bool Equals(object obj) => Equals(obj as Connection);

        public override int GetHashCode() => Id.GetHashCode();

        public override string ToString() => Id;
    }
}
