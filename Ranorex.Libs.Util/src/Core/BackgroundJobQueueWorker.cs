using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;

namespace Ranorex.Core
{
    /// <summary>
    /// Represents a worker that runs <see cref="BackgroundJob"/>s in a worker thread.
    /// </summary>
    internal sealed class BackgroundJobQueueWorker : IDisposable
    {
        /// <summary>
        /// Incremented before use, so the first worker gets id 0.
        /// </summary>
        private static int previousWorkerId = -1;
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        private readonly Queue<JobQueueWorkItem> jobs = new Queue<JobQueueWorkItem>();
        private readonly Thread workerThread;
        /// <summary>
        /// Milliseconds the constructor waits for the worker thread to capture its synchronization
        /// context.
        /// </summary>
        private const int WaitTimeout = 10 * 1000;
        private SynchronizationContext synchContext;
        private WorkerForm workerForm;
        private ApplicationContext appContext;
        private volatile bool disposing;
        private BackgroundJobContext activeJobContext;
        private volatile bool cancelAll;
        private volatile bool disposed;

        /// <summary>
        /// Represents a delegate for a method that runs a background job.
        /// </summary>
        /// <param name="context">A context object.</param>
        public delegate void BackgroundJob(BackgroundJobContext context);

        /// <summary>
        /// Represents a delegate for a method called by Ranorex as part of the job processing.
        /// </summary>
        /// <param name="context">A context object.</param>
        public delegate void JobCallback(BackgroundJobContext context);

        /// <summary>
        /// Initializes an instance of the <see cref="BackgroundJobQueueWorker"/> class. The new constructor starts a new thread and waits till it is ready to process jobs.
        /// </summary>
        internal BackgroundJobQueueWorker() : this(ApartmentState.MTA)
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="BackgroundJobQueueWorker"/> class with a given apartment state. The new constructor starts a new thread and waits till it is ready to process jobs.
        /// </summary>
        internal BackgroundJobQueueWorker(ApartmentState apartmentState) : this(apartmentState, null)
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="BackgroundJobQueueWorker"/> class with a given name.
        /// </summary>
        internal BackgroundJobQueueWorker(string name) : this(ApartmentState.MTA, name)
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="BackgroundJobQueueWorker"/> class and waits till it is ready to process jobs.
        /// </summary>
        /// <param name="name">An optional name for the worker.</param>
        internal BackgroundJobQueueWorker(ApartmentState apartmentState, string name)
        {
            var id = Interlocked.Increment(ref previousWorkerId);

            workerThread = new Thread(Run);
            workerThread.SetApartmentState(apartmentState);
            workerThread.IsBackground = true;
            workerThread.Name = $"Ranorex.{nameof(BackgroundJobQueueWorker)}-{id} - {name ?? ""}";
            // The lock is taken before Start so the pulse in OnHandleCreated cannot fire before
            // this thread is waiting on it.
            lock (jobs)
            {
                workerThread.Start();
                // On timeout the constructor only logs and returns; synchContext may still be
                // null, which Enqueue then reports as a logged NullReferenceException.
                if (!Monitor.Wait(jobs, WaitTimeout))
                {
                    logger.Warn(() => "Ranorex.BackgroundJobQueueWorker thread did not start in the expected amount of time.");
                }
            }
        }

        /// <summary>
        /// Gets a value that indicates whether the worker has been disposed.
        /// </summary>
        public bool Disposed
        {
            get { return disposed; }
        }

        /// <summary>
        /// Gets a value that indicates whether the background worker is running a job or has more jobs queued.
        /// </summary>
        internal bool IsBusy
        {
            // Throws if the worker thread is no longer running, unless the worker is already
            // disposed.
            get
            {
                if (!disposed)
                    CheckWorker(workerThread);

                lock (jobs)
                {
                    return jobs.Count > 0 || activeJobContext != null;
                }
            }
        }

        /// <summary>
        /// Gets a value that indicates whether all background jobs should be cancelled.
        /// </summary>
        internal bool CancellationPending
        {
            // True only while a cancel or dispose is in progress; it reads false again once
            // disposal is complete.
            get { return (cancelAll || disposing) && !disposed; }
        }

        /// <summary>
        /// Called from any thread, and again on the worker thread through the posted callback and
        /// the ThreadExit handler; the disposed flag makes repeat calls return early.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
                return;

            try
            {
                // Pending jobs are cancelled and completed before the form closes, so no waiter is
                // left blocked on an unrun job.
                CancelAsync(true);

                // If dispose is called from a different thread, ensure that ExitAppContext is executed from the worker thread.
                if (Thread.CurrentThread.ManagedThreadId != workerThread.ManagedThreadId)
                {
                    try
                    {
                        lock (jobs)
                        {
                            // SynchronizationContext.Send handles exceptions happening during execution by itself,
                            // hence used Post instead.
                            synchContext.Post(o =>
                            {
                                Dispose();
                            }, null);
                        }
                        // The actual teardown happens when the posted Dispose runs on the worker
                        // thread; this call returns without setting disposed.
                        return;
                    }
                    catch
                    {
                        // ignoring if synchronization context already disposed or disposed by the use while called.
                    }
                }

                // Set before closing the form, so the ThreadExit handler that calls Dispose again
                // returns at once.
                disposed = true;

                // Exit the form
                workerForm.Close();
                workerForm.Dispose();
            }
            catch (Exception ex)
            {
                logger.Warn(() => "Unhandled error in JobQueueApplicationContext.Dispose. " + ex);
                // If closing the form fails, the message loop is stopped directly so the thread
                // can still end.
                ExitAppContext();
            }
        }

        /// <summary>
        /// Enqueues a given <see cref="BackgroundJob"/>.
        /// </summary>
        internal BackgroundJobContext Enqueue(BackgroundJob job)
        {
            return Enqueue(job, null, null, null);
        }

        /// <summary>
        /// Enqueues a given <see cref="BackgroundJob"/>, specifying a job complete callback.
        /// </summary>
        internal BackgroundJobContext Enqueue(BackgroundJob job, JobCallback jobComplete, JobCallback jobCanceled)
        {
            return Enqueue(job, null, jobComplete, jobCanceled);
        }

        /// <summary>
        /// Enqueues a given <see cref="BackgroundJob"/>, specifying user state and job complete callback.
        /// </summary>
        internal BackgroundJobContext Enqueue(BackgroundJob job, object state, JobCallback jobComplete, JobCallback jobCanceled)
        {
            // Checked outside the lock, so a dispose that starts right after this check can still
            // let the job be queued.
            if (disposed || disposing)
            {
                throw new ObjectDisposedException(workerThread.Name);
            }

            JobQueueWorkItem jobItem;
            lock (jobs)
            {
                CheckWorker(workerThread);
                // The context is created here so the caller gets a handle to wait on or cancel
                // even before the job runs.
                jobItem = new JobQueueWorkItem(job, new BackgroundJobContext(this, state, jobComplete, jobCanceled));
                jobs.Enqueue(jobItem);

                try
                {
                    // One post is made per job, but each RunNextJob drains the whole queue, so
                    // later posts may find it empty.
                    synchContext.Post(RunNextJob, null);
                }
                catch (Exception ex) when (ex is NullReferenceException)
                {
                    logger.Warn(() => "Failed to run the job on the Ranorex.BackgroundJobQueueWorker thread. " + ex);
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException("Failed to run the job on the Ranorex.BackgroundJobQueueWorker thread", ex);
                }
            }

            return jobItem.Context;
        }

        internal void CancelAsync()
        {
            CancelAsync(false);
        }

        /// <summary>
        /// Throws unless the thread is running, background or waiting; Unstarted also counts as
        /// invalid.
        /// </summary>
        private static void CheckWorker(Thread worker)
        {
            if (worker == null)
                throw new ArgumentNullException(nameof(worker));
            if ((worker.ThreadState & ThreadState.StopRequested) == ThreadState.StopRequested ||
                (worker.ThreadState & ThreadState.SuspendRequested) == ThreadState.SuspendRequested ||
                (worker.ThreadState & ThreadState.Unstarted) == ThreadState.Unstarted ||
                (worker.ThreadState & ThreadState.Stopped) == ThreadState.Stopped ||
                (worker.ThreadState & ThreadState.Suspended) == ThreadState.Suspended ||
                (worker.ThreadState & ThreadState.Aborted) == ThreadState.Aborted)
            {
                throw new InvalidOperationException($"Thread '{worker.Name}' is in an invalid state.");
            }
        }

        /// <summary>
        /// Cancels every queued job and the running one; queued jobs are also marked complete
        /// because they will never run.
        /// </summary>
        private void CancelAsync(bool disposing)
        {
            if (disposed)
                return;

            cancelAll = true;
            if (disposing)
                this.disposing = true;

            BackgroundJobContext ctx = null;
            var canceledJobs = new Queue<JobQueueWorkItem>();
            // Pending jobs are moved out under the lock, but their callbacks run outside it so a
            // callback can call back into the worker without deadlock.
            lock (jobs)
            {
                // Remove pending jobs
                while (jobs.Count > 0)
                    canceledJobs.Enqueue(jobs.Dequeue());
                ctx = activeJobContext;
            }

            while (canceledJobs.Count > 0)
            {
                var job = canceledJobs.Dequeue();
                job.Context.Cancel();
                job.Context.SetJobComplete();
            }

            // The active job is only flagged; it stays responsible for checking
            // CancellationPending and finishing on its own.
            if (ctx != null)
                ctx.Cancel();

            // The flag is reset, so jobs enqueued after this call run normally.
            cancelAll = false;
        }

        /// <summary>
        /// Thread body: creates the hidden form, whose handle creation captures the synchronization
        /// context, then runs a message loop until the context exits.
        /// </summary>
        private void Run()
        {
            // ReSharper disable FunctionNeverReturns
            workerForm = WorkerForm.Create(this);
            appContext = new ApplicationContext(workerForm);
            appContext.ThreadExit += (a, b) =>
            {
                Dispose();
            };

            AppDomain.CurrentDomain.DomainUnload += (a, b) =>
            {
                ExitAppContext();
            };

            // Blocks for the life of the worker; every job runs inside this message loop.
            Application.Run(appContext);
            // ReSharper restore FunctionNeverReturns
        }

        private void ExitAppContext()
        {
            // When removing this dependency, make sure that Form.Dispose is still called, otherwise it's called from GC.Collect,
            // which means that the 'main' thread has already been closed and the call to Dispose results in a hang.
            appContext.ExitThread();
            appContext.Dispose();
        }

        /// <summary>
        /// Runs on the worker thread and keeps running jobs until the queue is empty, so jobs run
        /// one at a time in the order they were enqueued.
        /// </summary>
        private void RunNextJob(object o)
        {
            while (true)
            {
                JobQueueWorkItem job = null;
                try
                {
                    lock (jobs)
                    {
                        if (jobs.Count > 0)
                        {
                            job = jobs.Dequeue();
                        }

                        if (job == null)
                        {
                            break;
                        }

                        activeJobContext = job.Context;
                    }

                    // Covers a job enqueued while a cancel was in progress; it is cancelled
                    // without being run but is still marked complete in finally.
                    if (job.Context.CancellationPending)
                    {
                        job.Context.Cancel();
                    }
                    else
                    {
                        job.Job(job.Context);
                    }
                }
                catch (Exception ex)
                {
                    if (job != null)
                    {
                        job.Context.Cancel();
                    }

                    // Stops an abort from ending the worker thread, so the jobs after this one
                    // still run.
                    if (ex is ThreadAbortException)
                    {
                        Thread.ResetAbort();
                        logger.Debug("Reset attempt to abort worker thread.");
                    }
                    else if (!(ex is JobQueueCanceledException))
                    {
                        logger.Info("Job failed with: " + ex);
                    }

                    // The finally block still runs before the loop continues, so the failed job is
                    // marked complete.
                    continue;
                }
                finally
                {
                    if (job != null)
                    {
                        job.Context.SetJobComplete();
                    }

                    // Cleared after SetJobComplete, so IsBusy stays true until the completion
                    // callback has returned.
                    lock (jobs)
                    {
                        activeJobContext = null;
                    }
                }
            }
        }

        /// <summary>
        /// Hidden form that exists only to give the worker thread a window handle and a Windows
        /// Forms synchronization context.
        /// </summary>
        private class WorkerForm : Form
        {
            private readonly BackgroundJobQueueWorker ownerWorker;
            private static readonly NLog.Logger logging = NLog.LogManager.GetCurrentClassLogger();

            private WorkerForm(BackgroundJobQueueWorker ownerWorker)
            {
                this.ownerWorker = ownerWorker;

                if (TopLevel)
                    TopLevel = false;
            }

            //add this as parent
            protected override CreateParams CreateParams
            {
                get
                {
                    // Hide the form by making it a child of the 'top-level invisible window'
                    var basecp = base.CreateParams;
                    // -3 is HWND_MESSAGE, which makes the form a message-only window that is never
                    // shown.
                    basecp.Parent = new IntPtr(-3);
                    return basecp;
                }
            }

            internal static WorkerForm Create(BackgroundJobQueueWorker ownerWorker)
            {
                var workerForm = new WorkerForm(ownerWorker);
                workerForm.CreateHandle();
                workerForm.CreateControl();
                return workerForm;
            }

            protected override void OnHandleCreated(EventArgs e)
            {
                base.OnHandleCreated(e);

                // Remember the synchronization context.
                lock (ownerWorker.jobs)
                {
                    ownerWorker.synchContext = SynchronizationContext.Current;

                    // In case someone called Enqueue before the synchronization context was captured,
                    // queue a dummy job, otherwise the default job runner thread could be blocked by
                    // an outstanding job.

                    if (ownerWorker.jobs.Count > 0)
                    {
                        ownerWorker.Enqueue(c =>
                        {
                            logging.Warn(() => "Job queued before worker finished initializing");
                        });
                    }

                    // Releases the constructor, which is waiting on this lock.
                    Monitor.PulseAll(ownerWorker.jobs);
                }
            }

            protected override void SetVisibleCore(bool value)
            {
                // Forces the form to stay invisible whatever visibility is requested.
                base.SetVisibleCore(false);
            }
        }

        private class JobQueueWorkItem
        {
            internal JobQueueWorkItem(BackgroundJob job, BackgroundJobContext context)
            {
                this.job = job;
                this.context = context;
            }

            private readonly BackgroundJob job;
            private readonly BackgroundJobContext context;

            public BackgroundJob Job
            {
                get { return job; }
            }

            public BackgroundJobContext Context
            {
                get { return context; }
            }
        }
    }

    /// <summary>
    /// Per-job handle: carries cancellation, completion callbacks and a wait handle that is set
    /// once the job is finished.
    /// </summary>
    internal sealed class BackgroundJobContext
    {
        private readonly BackgroundJobQueueWorker worker;
        private readonly object state;
        private readonly ManualResetEvent jobComplete = new ManualResetEvent(false);
        private volatile bool canceled;
        private BackgroundJobQueueWorker.JobCallback completeCallback;
        private BackgroundJobQueueWorker.JobCallback canceledCallback;
        private readonly object stateLock = new object();

        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        internal BackgroundJobContext(BackgroundJobQueueWorker worker, object state, BackgroundJobQueueWorker.JobCallback jobComplete, BackgroundJobQueueWorker.JobCallback jobCanceled)
        {
            this.worker = worker;
            this.state = state;
            this.completeCallback = jobComplete;
            this.canceledCallback = jobCanceled;
        }

        public BackgroundJobQueueWorker Worker
        {
            get { return worker; }
        }

        public object State
        {
            get { return state; }
        }

        public WaitHandle WaitHandle
        {
            get { return jobComplete; }
        }

        /// <summary>
        /// Polls the event with a zero timeout, so this never blocks.
        /// </summary>
        public bool CompletionPending
        {
            get { return !jobComplete.WaitOne(0); }
        }

        public bool CancellationPending
        {
            // Also true while the owning worker is cancelling all jobs, even if this job itself
            // was not cancelled.
            get { return canceled || worker.CancellationPending; }
        }

        public bool Canceled
        {
            get { return canceled; }
        }

        public void Cancel()
        {
            // Not atomic: two threads can both pass this check, but the callback is swapped out
            // under the lock so it runs at most once.
            if (Canceled)
                return;

            canceled = true;
            try
            {
                BackgroundJobQueueWorker.JobCallback callback = null;
                lock (stateLock)
                {
                    if (canceledCallback != null)
                    {
                        callback = canceledCallback;
                        canceledCallback = null;
                    }
                }

                // Invoked outside the lock so the callback can call back into this context.
                callback?.Invoke(this);
            }
            catch (Exception ex)
            {
                logger.Warn(() => "Unhandled error in canceledCallback. " + ex);
            }
        }

        internal static bool IsCanceled(BackgroundJobContext context)
        {
            return context != null && context.Canceled;
        }

        /// <summary>
        /// Runs the completion callback at most once, then sets the event, so waiters wake only
        /// after the callback has returned.
        /// </summary>
        internal void SetJobComplete()
        {
            try
            {
                BackgroundJobQueueWorker.JobCallback callback = null;
                lock (stateLock)
                {
                    if (completeCallback != null)
                    {
                        callback = completeCallback;
                        completeCallback = null;
                    }
                }

                callback?.Invoke(this);
            }
            catch (Exception ex)
            {
                logger.Warn(() => "Unhandled error in completeCallback. " + ex);
            }

            // Reached even if the callback throws, so waiters are never left blocked.
            jobComplete.Set();
        }
    }

    [Serializable]
    internal sealed class JobQueueCanceledException : Exception
    {
        public JobQueueCanceledException() : base("Job queue has been canceled.")
        {
        }

        public JobQueueCanceledException(string message) : base(message)
        {
        }

        public JobQueueCanceledException(string message, Exception innerException) : base(message, innerException)
        {
        }

        private JobQueueCanceledException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
