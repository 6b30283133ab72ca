/*
 * Keeps a bounded, thread-safe log of the most recent agent activity entries, dropping the oldest
 * once the capacity is exceeded and handing out snapshots for reading.
 */
using Ranorex.Dex.Common.Dto;
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Dex.Components.Domain {
    internal sealed class AgentActivityLog : IAgentActivityLog {
        readonly int capacity;

        public IEnumerable<IRemoteLogEntry> Entries {
            get {
                // Locks the same queue as Add, so a snapshot never sees a half-applied
                // add-and-trim; callers get a copy they can enumerate without holding the lock.
                lock (entires) {
                    return new List<IRemoteLogEntry>(entires.ToList());
                }
            }
        }

        readonly Queue<IRemoteLogEntry> entires = new Queue<IRemoteLogEntry>();

        public AgentActivityLog(int capacity) {
            this.capacity = capacity;
        }

        public void Add(ActivityCategory category, string message) {
            Add(category.ToString(), message);
        }
        public void Add(string category, string message) {
            lock (entires) {
                var e = RemoteLogEntry.Create(category, message);
                entires.Enqueue(e);
                // Trims one entry per add. With capacity 3, the fourth Add dequeues the first
                // entry. With capacity 0, each new entry is dropped at once.
                if (entires.Count > capacity)
                    entires.Dequeue();
            }
        }
    }

}
