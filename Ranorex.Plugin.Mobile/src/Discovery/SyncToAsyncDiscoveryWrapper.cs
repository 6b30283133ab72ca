/*
 * Turns a blocking device listing, supplied by subclasses through DiscoverInternal, into a
 * discovery service with a blocking Discover and an event-driven BeginDiscover. Each run starts a
 * background thread and a one-shot timer that interrupts that thread when the timeout elapses. The
 * thread stores its list and raises one DeviceDiscoveredEvent per device. It then always clears
 * the busy state under discoverLock and raises DiscoverFinished. When a SynchronizationContext
 * existed at construction, events are raised through it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using NLog;
using Ranorex.Core.Remoting;

namespace Ranorex.Plugin.Mobile.Discovery
{
    internal abstract class SyncToAsyncDiscoveryWrapper : IDeviceDiscoveryService
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        public event EventHandler<DeviceDiscoveredEventArgs> DeviceDiscoveredEvent = (a, b) => { };
        public event EventHandler DiscoverFinished = (a, b) => { };

        protected abstract IList<IRemoteEndpointInformation> DiscoverInternal();

        /// <summary>
        /// Captures the context of the constructing thread; without one, events are raised directly
        /// on the discovery thread.
        /// </summary>
        public SyncToAsyncDiscoveryWrapper()
        {
            this.syncContext = SynchronizationContext.Current;
        }

        public bool IsDiscovering { get; private set; }

        /// <summary>
        /// Waits at most the timeout; if it elapses first, the returned list is whatever the thread
        /// has stored so far, normally the empty list created at start. A failure inside
        /// DiscoverInternal is logged, not thrown.
        /// </summary>
        public IList<IRemoteEndpointInformation> Discover(TimeSpan timeout)
        {
            var autoResetEvent = new AutoResetEvent(false);
            StartDiscoveryThread(timeout, autoResetEvent);
            autoResetEvent.WaitOne(timeout);

            if (this.threadException != null && !(this.threadException is ThreadAbortException))
                logger.Warn(this.threadException, "Device discovery failed.");

            return this.discovered;
        }

        /// <summary>
        /// Returns at once; results arrive only through the events.
        /// </summary>
        public void BeginDiscover(TimeSpan timeout)
        {
            StartDiscoveryThread(timeout, null);
        }

        /// <summary>
        /// Interrupt takes effect only when the discovery thread blocks, sleeps or waits, where it
        /// surfaces as ThreadInterruptedException and ends the run without an error.
        /// </summary>
        public void Abort()
        {
            lock (this.discoverLock)
            {
                if (IsDiscovering)
                {
                    this.discoverThread.Interrupt();
                }
            }
        }

        #region helpers

        protected void FireDeviceDiscoveredEvents(IEnumerable<IRemoteEndpointInformation> devices)
        {
            foreach (var device in devices)
            {
                FireDeviceDiscoveredEvent(device);
            }
        }

        /// <summary>
        /// Rejects overlapping runs. IsDiscovering is set after Start but still inside the lock,
        /// and the thread needs the same lock to reset it, so this assignment can never overwrite
        /// the reset.
        /// </summary>
        private void StartDiscoveryThread(TimeSpan timeout, EventWaitHandle waiter)
        {
            lock (this.discoverLock)
            {
                if (IsDiscovering)
                    throw new InvalidOperationException(MobileResources.ExcDiscoveryAlreadyInProgress);

                discoverThread = new Thread(DiscoverInternalThreadStart);
                discoverThread.Name = "Local device discovery (usb/emu)";
                discoverThread.IsBackground = true;

                SetupAbortTimer(timeout);

                this.discovered = new List<IRemoteEndpointInformation>();
                discoverThread.Start(waiter);
                IsDiscovering = true;
            }
        }

        private void DiscoverInternalThreadStart(object waiter)
        {
            try
            {
                this.threadException = null;
                this.discovered = DiscoverInternal();
                // Events are raised only after DiscoverInternal has returned the whole list, not
                // as each device is found.
                FireDeviceDiscoveredEvents(discovered);
            }
            catch (System.Threading.ThreadInterruptedException)
            {
                // Ok, discovery canceled
            }
            catch (Exception ex)
            {
                this.threadException = ex;
            }
            finally
            {
                // Runs on success, cancellation and failure alike, so the busy flag, timer and
                // waiter are always released.
                DiscoverOperationFinished(waiter);
            }
        }

        private void SetupAbortTimer(TimeSpan timeout)
        {
            // Due time is the timeout and a period of -1 ms disables repeating, so the timer fires
            // once and calls Abort.
            abortTimer = new Timer(ForceDiscoverOperationFinish, null, timeout, TimeSpan.FromMilliseconds(-1));
        }

        private void FireDeviceDiscoveredEvent(IRemoteEndpointInformation epi)
        {
            if (syncContext != null)
            {
                // Send runs the handler synchronously on the captured context and blocks the
                // discovery thread until it returns.
                syncContext.Send(s => DeviceDiscoveredEvent(this, s as DeviceDiscoveredEventArgs), new DeviceDiscoveredEventArgs(epi));
            }
            else
            {
                DeviceDiscoveredEvent(this, new DeviceDiscoveredEventArgs(epi));
            }
        }

        private void FireDiscoverFinishedEvent()
        {
            if (syncContext != null)
            {
                syncContext.Send(s => DiscoverFinished(this, s as EventArgs), EventArgs.Empty);
            }
            else
            {
                DiscoverFinished(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Order matters: state is cleared before DiscoverFinished so a handler may start the next
        /// run, and the wait handle is set last so Discover returns only after finish handlers have
        /// run.
        /// </summary>
        private void DiscoverOperationFinished(object waiter)
        {
            var finished = false;
            // An Abort arriving now can interrupt the wait for the lock; the loop retries until
            // cleanup completes.
            while (!finished)
            {
                try
                {
                    lock (this.discoverLock)
                    {
                        this.abortTimer.Dispose();
                        this.abortTimer = null;

                        IsDiscovering = false;
                        this.discoverThread = null;
                    }
                    finished = true;
                }
                catch (ThreadInterruptedException)
                {
                    // Interrupted while waiting for the lock, try again
                }
            }

            try
            {
                // Sleep(0) is an interruption point, so a pending interrupt from a late Abort is
                // consumed here instead of striking inside an event handler.
                Thread.Sleep(0);
            }
            catch (ThreadInterruptedException)
            {
                // Pending interrupt from an abort that came too late, ignore
            }

            var waitHandle = waiter as EventWaitHandle;

            FireDiscoverFinishedEvent();

            if (waitHandle != null)
                waitHandle.Set();
        }

        private void ForceDiscoverOperationFinish(object state)
        {
            Abort();
        }

        #endregion helpers

        /// <summary>
        /// Guards IsDiscovering, discoverThread and abortTimer across the caller, timer and
        /// discovery threads.
        /// </summary>
        private readonly object discoverLock = new object();
        private readonly SynchronizationContext syncContext;

        private Thread discoverThread;
        private IList<IRemoteEndpointInformation> discovered = new List<IRemoteEndpointInformation>();
        private Timer abortTimer;
        private Exception threadException;
    }
}
