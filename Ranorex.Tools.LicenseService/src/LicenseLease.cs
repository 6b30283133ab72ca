using System;
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Tools.LicenseService
{
    /// <summary>
    /// Represents a single lease on a license that can be shared accross multiple connections from the same client.
    /// Typically, a new lease starts with a connection after having leased a license from the server. 
    /// </summary>
    [Serializable]
    public class LicenseLease
    {
        /// <summary>
        /// Represents a legacy connection for clients that aren't capable of distinguishing individual connections.
        /// </summary>
        [NonSerialized]
        private readonly LegacyConnection legacyConnection = new LegacyConnection();

        /// <summary>
        /// List of all non-legacy connections held by this lease.
        /// </summary>
        [NonSerialized] 
        private readonly List<Connection> connections = new List<Connection>();

        /// <summary>
        /// Shares the manager's dictionaries, so this lease updates the client and connection maps
        /// directly and keeps them consistent with its own state.
        /// </summary>
        [NonSerialized]
        private readonly LicenseManagerInternalAccess lma;

        /// <summary>
        /// Set to null by SetFree, so a freed lease must not be used again.
        /// </summary>
        private LicenseInfo licenseInfo;
        private bool isLocked;

        /// <summary>
        /// LicenseLease constructor.
        /// </summary>
        /// <param name="lma">License manager maps for internal use.</param>
        /// <param name="li">The license being leased.</param>
        /// <param name="client">The client the lease is issued for.</param>
        /// <param name="connectionId">Optional string representing the global unique id of this lease.</param>
        internal LicenseLease(LicenseManagerInternalAccess lma, LicenseInfo li, Client client, out string connectionId)
        {
            // Fields are assigned before Lease(client) runs, because Lease checks Client and
            // AddConnection writes through lma.
            this.lma = lma;
            this.licenseInfo = li;
            Client = client;
            LockStartTime = DateTime.MinValue;

            // create lease
            connectionId = Lease(client);
            // The client map now points to this lease, replacing any earlier entry for the same
            // client.
            lma.ClientsToLeases[client] = this;
        }

        /// <summary>
        /// Gets/sets the locked state of this license lease.
        ///
        /// Changing the locked state will add a lease log entry in case there has been any change.
        /// </summary>
        public bool IsLocked
        {
            get { return isLocked; }
            private set
            {
                // A log entry is written only on an actual change, so setting the same value again
                // leaves the log untouched.
                if (isLocked != value)
                {
                    LicensingDataStore.CreateLeaseLogEntry(value ? "Locked" : "Unlocked",
                                                           Client,
                                                           licenseInfo.ProductName,
                                                           licenseInfo);
                }

                isLocked = value;
            }
        }

        /// <summary>
        /// Gets the client of the lease.
        /// </summary>
        public Client Client { get; private set; }

        /// <summary>
        /// Gets the start time when this license lease has set its IsLocked to true. Returns DateTime.Min if false.
        /// </summary>
        public DateTime LockStartTime { get; private set; }

        /// <summary>
        /// Gets the last time something happened on this license lease.
        /// </summary>
        public DateTime LastActivityTime { get; private set; }

        /// <summary>
        /// Gets the referenced LicenseInfo.
        /// </summary>
        internal LicenseInfo LicenseInfo => licenseInfo;

        /// <summary>
        /// Checks if this license lease belongs to a given client.
        /// </summary>
        /// <param name="client">The client to check.</param>
        /// <returns>True if this client has a lease on this license.</returns>
        internal bool HasLease(Client client)
        {
            return Client == client;
        }
        
        /// <summary>
        /// Creates a new connection for this lease.
        /// </summary>
        /// <param name="client">The client that tries to start a connection.</param>
        /// <returns>The global unique id of this connection. Null in case this lease isn't issued for the given client.</returns>
        internal string Lease(Client client)
        {
            // Only the client that owns this lease may open connections on it.
            if (Client != client)
            {
                return null;
            }

            // A new connection clears the lock, so a client that reconnects before
            // lockResetTimeout gets its lease back.
            IsLocked = false;
            LastActivityTime = DateTime.Now;
            return AddConnection(client).Id;
        }

        /// <summary>
        /// Releases the connection of the the given client.
        /// If the client is a legacy client, it usually means the client was switching to another license.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <returns>True if this lease was updated.</returns>
        internal bool Release(Client client)
        {
            // The new LegacyConnection only marks the type; RemoveConnection decrements the shared
            // counter rather than looking for this instance.
            return HasLease(client) && Release(new LegacyConnection());
        }

        /// <summary>
        /// Releases the given connection from this lease.
        /// If all connections are released, the lease must be removed from the LicensingSystem.
        /// </summary>
        /// <param name="conn">The connection to release.</param>
        /// <returns>True if the connection was updated.</returns>
        internal bool Release(Connection conn)
        {
            var ret = RemoveConnection(conn);
            if (ret)
            {
                // The lease is freed only when both the legacy counter and the connection list are
                // empty; otherwise only the activity time is refreshed.
                if (legacyConnection.RefCount <= 0 && connections.Count <= 0)
                {
                    SetFree();
                }
                else
                {
                    LastActivityTime = DateTime.Now;
                }
            }

            return ret;
        }

        /// <summary>
        /// Sets the lease to its "free" state. Used for housekeeping.
        /// </summary>
        internal void SetFree()
        {
            // Connections are removed before the map and license entries, and the log entry is
            // written before licenseInfo is cleared because it reads ProductName.
            IsLocked = false;
            legacyConnection.RefCount = 0;
            // The list is copied because RemoveConnection changes connections while it is being
            // walked.
            connections.ToList().ForEach(c => RemoveConnection(c));

            lma.ClientsToLeases.Remove(Client);
            licenseInfo.Leases.Remove(this);
            LicensingDataStore.CreateLeaseLogEntry("Release", Client, licenseInfo.ProductName, licenseInfo);
            licenseInfo = null;
        }

        /// <summary>
        /// Receives a heartbeat from a client. Must be an existing lease holder.
        /// It is important that leases give a heartbeat from time to time to keep the available licenses up to date.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <returns>True if the client had a lease and the lease was updated.</returns>
        internal bool HeartBeat(Client client)
        {
            // The new LegacyConnection only marks the type; HeartBeat then updates the shared
            // legacy connection.
            return HasLease(client) && HeartBeat(new LegacyConnection());
        }

        /// <summary>
        /// Receives a heartbeat from a connection. Must be an existing lease connection.
        /// It is important that leases give a global heartbeat from time to time to keep the available licenses up to date.
        /// </summary>
        /// <param name="conn">The connection.</param>
        /// <returns>True if this lease was updated.</returns>
        internal bool HeartBeat(Connection conn)
        {
            // Legacy heartbeats always go to the single shared legacy connection, even when its
            // RefCount is zero.
            if (conn is LegacyConnection)
            {
                conn = legacyConnection;
            }
            else
            {
                // Finds the stored instance equal to the given one, so the stored connection's
                // time is updated rather than the caller's object.
                var i = connections.IndexOf(conn);
                conn = i > -1 ? connections[i] : null;
            }

            if (conn != null)
            {
                var now = DateTime.Now;
                LastActivityTime = now;
                conn.LastHeartbeatTime = now;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Switches this license lease to another license.
        /// </summary>
        /// <param name="licToUse">The license use for this lease.</param>
        internal void SwitchTo(LicenseInfo licToUse)
        {
            // The lease object is moved rather than recreated, so its connections, lock state and
            // client map entry carry over; only a Release entry is logged for the old license.
            licenseInfo.Leases.Remove(this);
            LicensingDataStore.CreateLeaseLogEntry("Release", Client, licenseInfo.ProductName, licenseInfo);

            licenseInfo = licToUse;
            licenseInfo.Leases.Add(this);
        }

        /// <summary>
        /// Checks the state and frees outdated leases and connections.
        /// </summary>
        /// <param name="clientHeartbeatTimeout">The heartbeat timeout.</param>
        /// <param name="lockResetTimeout">The lockstate timeout</param>
        internal void CheckLockState(TimeSpan clientHeartbeatTimeout, TimeSpan lockResetTimeout)
        {
            // One timestamp is used for every comparison in this pass.
            var now = DateTime.Now;
            if (!IsLocked)
            {
                var hadNoOutdatedLegacyConnection = false;

                if (legacyConnection.RefCount > 0)
                {
                    // strictly speaking it is a bug if more than one legacy connection is open
                    hadNoOutdatedLegacyConnection = now - legacyConnection.LastHeartbeatTime <= clientHeartbeatTimeout;
                    if (!hadNoOutdatedLegacyConnection)
                    {
                        // reset legacy connection
                        legacyConnection.RefCount = 0;
                    }
                }

                // remove outdated connections
                connections.Where(c => now - c.LastHeartbeatTime > clientHeartbeatTimeout)
                           .ToList()
                           .ForEach(c => RemoveConnection(c));

                // hadNoOutdatedLegacyConnection is true only when a legacy connection is open and
                // recent, so this block runs only when no live connection remains.
                if (connections.Count <= 0 && !hadNoOutdatedLegacyConnection)
                {
                    if (now - LastActivityTime > clientHeartbeatTimeout)
                    {
                        // set lock so the client has time to re-connect (e.g. after connection issues)
                        IsLocked = true;
                        // Starts the lockResetTimeout countdown; for example, with a 10 minute
                        // reset timeout the lease is freed on the first check more than 10 minutes
                        // after this point.
                        LockStartTime = now;
                    }
                    else
                    {
                        // the client did not give any heartbeat for a while, so we can assume it has closed all connections without reporting
                        SetFree();
                    }
                }
            }
            else if (now - LockStartTime > lockResetTimeout)
            {
                // set free after being locked for too long
                SetFree();
            }
        }

        /// <summary>
        /// Adds a new connection to this lease, based on the type of client.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <returns>The connection that has been added.</returns>
        private Connection AddConnection(Client client)
        {
            // Legacy clients share one counted connection, while other clients get a new
            // Connection with its own Id.
            var conn = client.IsLegacy ? (Connection) legacyConnection : new Connection();
            AddConnection(conn);
            return conn;
        }

        /// <summary>
        /// Adds a the given connection to this lease.
        /// </summary>
        /// <param name="conn">The connection bo add.</param>
        private void AddConnection(Connection conn)
        {
            if (conn is LegacyConnection)
            {
                legacyConnection.RefCount++;
            }
            else
            {
                // add connection to connection/client manager
                connections.Add(conn);
                // Registering the id lets the id-based release and heartbeat in the manager find
                // this lease.
                lma.ConnectionsToLeases[conn.Id] = this;
            }
        }

        /// <summary>
        /// Removes the given connection from this lease.
        /// </summary>
        /// <param name="conn">The connection to remove.</param>
        /// <returns>True if the connection was removed successfully.</returns>
        private bool RemoveConnection(Connection conn)
        {
            // reference counter 
            if (conn is LegacyConnection)
            {
                // The counter never goes below zero; false means no legacy connection was open.
                if (legacyConnection.RefCount > 0)
                {
                    legacyConnection.RefCount--;
                    return true;
                }

                return false;
            }

            // remove connection from connection/client manager
            lma.ConnectionsToLeases.Remove(conn.Id);
            // The map entry is removed even if the connection is not in the list.
            return connections.Remove(conn);
        }
    }
}
