using System;
using System.Threading;
using NLog;
using Ranorex.Core;
using System.Windows.Forms;

namespace Ranorex.Controls
{
    /// <summary>
    /// helper class for marshalled events (safe due to Invoke)
    /// </summary>
    public class GuiWorker : IDisposable
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// There is one shared instance. GetInstance only retargets which control events are
        /// marshalled to.
        /// </summary>
        private static GuiWorker instance = null;

        private Control invokerControl;
        private Thread runner;
        private bool running;
        private bool disposed;
        private Exception workerException;
        private object currentTask;

        // Bounds worker thread weight: idle threads fire no overhead events.
        private readonly AutoResetEvent workerSignal = new AutoResetEvent(false);

        // Guards (dispatchGeneration, currentTask) so a late Completed from a
        // prior Run cannot wipe a newer task set by the caller thread.
        private readonly object taskSync = new object();
        private long dispatchGeneration; // monotonic, caller-thread writes only
        /// <summary>
        /// This is true only while DoWork runs, and Abort interrupts only in that window.
        /// </summary>
        private bool inWork;
        private volatile bool inMarshaledInvoke;
        private volatile bool interruptPending;

        public GuiWorker (Control control)
        {
            invokerControl = control;
        }

        /// <summary>
        /// Event which is fired when the GuiWorker is started.
        /// </summary>
        public event EventHandler Started;

        /// <summary>
        /// Event which is fired when the work of the GuiWorker is done.
        /// </summary>
        public event EventHandler Completed;
        
        /// <summary>
        /// Event which is fired when the GuiWorker is aborted.
        /// </summary>
        public event EventHandler Aborted;
        
        /// <summary>
        /// Event which is fired when work should be done.
        /// </summary>
        public event EventHandler DoWork;

        /// <summary>
        /// Returns wether the GuiWorker is currently running
        /// or not
        /// </summary>
        public bool Running
        {
            get { return running; }
        }
        
        /// <summary>
        /// Returns an exception or null if no error occured during the last run.
        /// </summary>
        public Exception WorkerException
        {
            get { return workerException; }
        }

        /// <summary>
        /// Returns the current task.
        /// </summary>
        public object CurrentTask
        {
            get { return currentTask; }
        }

        /// <summary>
        /// Returns the GuiWorker instance.
        /// </summary>
        /// <param name="control">Control to be used for event invocation</param>
        /// <returns>GuiWorker instance</returns>
        public static GuiWorker GetInstance(Control control)
        {
            // The first call creates the worker and starts its thread. Later calls only swap the
            // invoker control.
            if(instance == null)
            {
                instance = new GuiWorker(control);
                instance.UpdateWorkerThread();
            }
            else
            {
                instance.invokerControl = control;
            }
            // FireSafe skips marshalled events while the control has no handle, so creation of one
            // is requested here.
            control.CreateControl();
            return instance;
        }

        /// <summary>
        /// Starts the GuiWorker.
        /// </summary>
        public void Run()
        {
            Run(false, null);
        }

        /// <summary>
        /// Starts the GuiWorker.
        /// </summary>
        /// <param name="task">
        /// Associates a custom object to the Run-Method which can be obtained later by using TaskObject
        /// </param>
        public void Run(object task)
        {
            Run(false, task);
        }
        
        /// <summary>
        /// Starts the GuiWorker
        /// </summary>
        /// <param name="abortIfRunning">
        /// Sets a parameter whether the guiworker should abort if it is already running
        /// and starts a new Run if it has been aborted
        /// </param>
        public void Run(bool abortIfRunning)
        {
            Run(abortIfRunning, null);
        }

        /// <summary>
        /// Starts the GuiWorker.
        /// </summary>
        /// <param name="abortIfRunning">
        /// Sets a parameter whether the guiworker should abort if it is already running
        /// and starts a new Run if it has been aborted, default is to ignore Run
        /// while the GuiWorker is still running.
        /// </param>
        /// <param name="task">
        /// Associates a custom object to the Run-Method which can be obtained later by using TaskObject
        /// </param>
        public void Run(bool abortIfRunning, object task)
        {
            // Without abortIfRunning, a Run during a run is dropped, task included. With it, Abort
            // only requests an interrupt and does not wait. The signal set below is latched, so
            // the new run starts as soon as the interrupted one unwinds.
            if (running)
            {
                if (abortIfRunning)
                    Abort();
                else
                    return;
            }
            // Publish task and bump generation with the worker quiescent.
            lock (taskSync)
            {
                currentTask = task;
                // The generation is bumped under the lock, so a run ending afterwards sees a
                // mismatch and leaves this task in place.
                dispatchGeneration++;
            }
            workerException = null;
            
            UpdateWorkerThread ();
            // running is set here as well as by the worker, so a second Run issued right away sees
            // it before the worker wakes.
            running = true;
            // AutoResetEvent keeps one signal, so the worker passes WaitOne immediately even if it
            // was not waiting yet.
            workerSignal.Set();
        }
        
        /// <summary>
        /// Aborts the GuiWorker.
        /// </summary>
        public void Abort()
        {
            // Outside DoWork, nothing is interrupted and running is left untouched.
            if (runner != null && inWork)
            {
                RequestInterrupt();
            }
            // Idle worker: nothing to interrupt, do NOT Set the signal either, that
            // would make the next Run() fail its running==false precondition.
        }

        /// <summary>
        /// Disposes the GuiWorker.
        /// </summary>
        public void Dispose()
        {
            if (!disposed)
            {
                disposed = true;
                // Interrupt also wakes a worker waiting in WaitOne. Its catch block sees disposed
                // and leaves the loop without raising Aborted.
                if (runner != null)
                {
                    RequestInterrupt();
                }
            }
            // no signal – worker is parked in WaitOne and sees disposed on next check
        }
        
        /// <summary>
        /// Interrupt the worker thread safely. A worker parked inside Control.Invoke
        /// is deferred via interruptPending and re-delivered in RunInternal.
        /// </summary>
        private void RequestInterrupt()
        {
            // Interrupting during Control.Invoke would throw inside the marshalled wait. The
            // interrupt is stored instead, and FireSafe raises it after Invoke returns.
            if (inMarshaledInvoke)
            {
                interruptPending = true; // re-delivered after Invoke returns
                return;
            }
            runner.Interrupt();
        }
        
        /// <summary>
        /// Updates the worker thread.
        /// </summary>
        private void UpdateWorkerThread()
        {
            if(runner == null)
            {
                runner = new Thread(RunInternal);
                // DoWork handlers run in a single-threaded apartment. IsBackground lets the
                // process exit without waiting for this thread.
                runner.SetApartmentState(ApartmentState.STA);
                runner.IsBackground = true;
                runner.Name = "Ranorex GuiWorker";
                runner.Start();
            }
        }

        /// <summary>
        /// Runs the internal.
        /// </summary>
        private void RunInternal()
        {
            while(!disposed)
            {
                long pendingGeneration = -1;
                try
                {
                    try
                    {
                        inWork = false;
                        running = false;

                        // Block until Run()/Dispose()/Abort() signals; no CPU while idle.
                        workerSignal.WaitOne();
                        running = true;

                        // Capture generation for coalescing late Completed dispatch.
                        lock (taskSync)
                        {
                            pendingGeneration = dispatchGeneration;
                        }

                        // Started and Completed run on the control's thread through Invoke. DoWork
                        // runs directly on the worker thread.
                        FireSafe(Started, true);
                        inWork = true;
                        FireSafe(DoWork, false);
                        inWork = false;
                        FireSafe(Completed, true);
                    }
                    catch (ThreadInterruptedException)
                    {
                        // Abort/Dispose interrupted us; loop re-checks disposed.
                        // Aborted is only emitted for an interrupted run, never on Dispose.
                        inWork = false;
                        if (!disposed)
                        {
                            // running is still true here, so Aborted fires for the interrupted
                            // run. continue skips clearing currentTask.
                            if (running)
                                FireSafe(Aborted, true);
                            continue;
                        }
                        break;
                    }
                    catch (Exception ex)
                    {
                        // The exception stays in WorkerException until the next Run clears it.
                        workerException = ex;
                        // Still publish Completed so pollers terminate.
                        FireSafe(Completed, true);
                    }
                }
                catch (Exception ex)
                {
                    // Outer safety net: never let the runner thread die with an exception
                    // other than ThreadInterruptedException (which is used to stop it).
                    logger.Warn(() => "Exception caught in GuiWorker.RunInternal: " + ex);
                }

                // Only clear task if no newer Run() bumped the generation.
                lock (taskSync)
                {
                    // Example: a run captures generation 1, then the caller's Run makes it 2
                    // before this point. currentTask then already holds the newer task and is
                    // kept.
                    if (dispatchGeneration == pendingGeneration)
                    {
                        currentTask = null;
                    }
                }
            }
        }

        /// <summary>
        /// Wraps Control.Invoke/call so closure exceptions from callers
        /// do not unwind the worker thread as "interrupted".
        /// </summary>
        private void FireSafe(EventHandler handler, bool useInvoke)
        {
            if (handler == null)
                return;
            try
            {
                if (useInvoke)
                {
                    inMarshaledInvoke = true;
                    try
                    {
                        // Guard disposed control; swallowed by the catch below.
                        if (invokerControl != null
                            && invokerControl.IsHandleCreated
                            && !invokerControl.IsDisposed)
                        {
                            // Invoke blocks the worker until the handler returns on the control's
                            // thread. Without a handle, or once the control is disposed, the event
                            // is dropped.
                            invokerControl.Invoke(handler, this, EventArgs.Empty);
                        }
                    }
                    finally
                    {
                        inMarshaledInvoke = false;
                    }

                    // Abort() during marshal was deferred; deliver now that Invoke returned.
                    if (interruptPending)
                    {
                        interruptPending = false;
                        // Raising a real ThreadInterruptedException sends the deferred abort
                        // through RunInternal's interrupt path.
                        throw new ThreadInterruptedException();
                    }
                }
                else
                {
                    handler(this, EventArgs.Empty);
                }
            }
            catch (ThreadInterruptedException)
            {
                throw;   // interrupt must propagate; worker loop owns it
            }
            catch (Exception ex)
            {
                // Handler exceptions are logged and swallowed, and the run continues. A throwing
                // DoWork ends up here and is kept in WorkerException.
                logger.Warn(() => $"GuiWorker event handler ({handler.Method.Name}) exception: {ex}");
                if (!useInvoke)
                    workerException = ex;
            }
        }
    }
}
