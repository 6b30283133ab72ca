/*
 * A lock that admits threads in the order of the tickets they draw in Enter, waiting on a Monitor
 * until their number comes up.
 */
using System.Threading;

namespace Ranorex.Plugin.Mobile.Utils
{
    internal sealed class QueuedLock
    {
        private readonly object innerLock;
        private volatile int ticketsCount;
        private volatile int ticketToRide;

        public QueuedLock()
        {
            innerLock = new object();
            ticketToRide = 1;
        }

        /// <summary>
        /// Tickets start at 1 to match ticketToRide, and a thread returns still holding the monitor
        /// once its number is called. A nested Enter on the same thread draws a ticket only its own
        /// pending Exit could call, so it waits forever.
        /// </summary>
        public void Enter()
        {
            int myTicket = Interlocked.Increment(ref ticketsCount);

            Monitor.Enter(innerLock);
            while (true)
            {
                if (myTicket == ticketToRide)
                {
                    return;
                }
                Monitor.Wait(innerLock);
            }
        }

        /// <summary>
        /// Must run on the entering thread, since Monitor.Exit requires ownership; PulseAll wakes
        /// every waiter so the next ticket holder can proceed.
        /// </summary>
        public void Exit()
        {
            Interlocked.Increment(ref ticketToRide);
            Monitor.PulseAll(innerLock);
            Monitor.Exit(innerLock);
        }
    }
}
