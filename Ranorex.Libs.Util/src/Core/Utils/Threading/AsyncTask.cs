/*
 * Runs one configured action on a background thread. Fluent setters supply the action, a failure
 * handler, a success handler and a condition that is checked before the action runs. Start creates
 * the thread that runs Execute. Execute clears taskThread when it finishes, so IsRunning turns
 * false and Start may be called again. Cancel only sets a flag, which is checked before Task and
 * before OnSuccess. Exceptions set HasFailed and are passed to OnFailed.
 */
using System;
using System.Threading;

namespace Ranorex.Core.Utils.Threading
{
    internal class AsyncTask
    {
        protected readonly string threadName;
        private Thread taskThread;
        private bool canceled;
        private bool failed;

        protected static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        protected AsyncTask(string name = "AsyncTask")
        {
            // The no-op defaults and an always-true condition let a task run with nothing
            // configured except Do.
            Task = () => { };
            OnFailed = _ => { };
            OnSuccess = () => { };
            Condition = () => true;

            threadName = name;
        }

        public Action Task { get; set; }
        public Action<Exception> OnFailed { get; set; }
        public Action OnSuccess { get; set; }
        public Func<bool> Condition { get; set; }
        public bool WasCanceled => canceled;
        public bool HasFailed => failed;
        public bool IsRunning => taskThread != null;

        public static AsyncTask Create()
        {
            return new AsyncTask();
        }

        public AsyncTask Do(Action task)
        {
            Task = task;
            return this;
        }

        public AsyncTask Failed(Action<Exception> onFailed)
        {
            OnFailed = onFailed;
            return this;
        }

        public AsyncTask Succeeded(Action onSucceeded)
        {
            OnSuccess = onSucceeded;
            return this;
        }

        public void Start()
        {
            // Start throws only while a previous run is still active.
            if (taskThread == null)
            {
                taskThread = new Thread(Execute)
                {
                    Name = threadName,
                    IsBackground = true
                };
                taskThread.Start();
            }
            else
            {
                throw new InvalidOperationException("Task already running.");
            }
        }

        public void Cancel()
        {
            // This does not interrupt a Task that is already running.
            canceled = true;
        }

        protected virtual void Execute()
        {
            try
            {
                // If the condition is false or the task was canceled first, nothing runs and
                // neither handler is called.
                if (Task != null && !canceled && Condition())
                {
                    Task();

                    // A cancel that arrives during Task suppresses OnSuccess, but the work Task
                    // has done stays done.
                    if (!canceled)
                    {
                        OnSuccess();
                    }
                }
            }
            catch (ThreadAbortException e)
            {
                logger.Warn(e, $"{threadName} failed.");

                // Without ResetAbort the abort would be raised again at the end of this catch, and
                // OnFailed would not be reached.
                Thread.ResetAbort();
                failed = true;
                OnFailed(e);
            }
            catch (Exception e)
            {
                logger.Warn(e, $"{threadName} failed.");

                failed = true;
                OnFailed(e);
            }
            finally
            {
                taskThread = null;
            }
        }
    }
}
