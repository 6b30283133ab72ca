/*
 * Runs code-generation jobs on a small pool of background threads that pull work from a supplied
 * callback. DoWork clears the shared cancel flag and starts the threads on its first call. Each
 * thread asks for the next worker and runs it with the shared token; when none is returned, the
 * thread blocks until the supplied work handle or the exit event is signalled. EndWork only sets
 * the cancel flag, so the threads keep looping until the workbench unloads, which sets the exit
 * event and cancels.
 */
using System;
using System.Threading;
using System.Linq;
using LoggingService = ICSharpCode.Core.LoggingService;
using WorkbenchSingleton = ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;

namespace Ranorex.Sharpdevelop
{
    public class CodeGenWorkRunner
    {
        /// <summary>
        /// Half the processor count minus one, clamped to 1..3: 2 cores gives max(0,1)=1, 4 cores
        /// gives 1, 8 cores gives 3, 16 cores gives 7 clamped to 3.
        /// </summary>
        static readonly int workerCount = Math.Min(Math.Max(Environment.ProcessorCount / 2 - 1, 1), 3);
        readonly Func<CodeGenWorker> getNextWorker;
        readonly WaitHandle hasWorkHandle;
        /// <summary>
        /// One shared token object; setting its Cancelled flag here is seen by every worker that
        /// was handed the same token in DoWork.
        /// </summary>
        readonly CancellationToken ct = CodeGenUtil.CodeGenCancelToken;
        /// <summary>
        /// Set only when the workbench unloads and never reset, so once set every worker thread
        /// leaves its loop for good.
        /// </summary>
        readonly ManualResetEventSlim exitEvent = new ManualResetEventSlim(false);
        Thread[] workerThreads;

        public CodeGenWorkRunner(Func<CodeGenWorker> getNextWorkerCallBack, WaitHandle hasWorkHandle)
        {
            this.getNextWorker = getNextWorkerCallBack;
            this.hasWorkHandle = hasWorkHandle;
            // Unloading the workbench is the only path that stops the threads.
            WorkbenchSingleton.WorkbenchUnloaded += WorkbenchSingleton_WorkbenchUnloaded;
        }

        public void DoWork()
        {
            // Resetting the flag lets work resume after an EndWork; threads that were already
            // started are reused, not recreated.
            ct.Cancelled = false;
            InitWorkerThread();
        }

        public void EndWork()
        {
            try
            {
                ct.Cancelled = true;
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
            }
        }

        void InitWorkerThread()
        {
            // Only the first call creates threads; later calls only clear the cancel flag above.
            if (workerThreads is null)
            {
                workerThreads = new Thread[workerCount];
                for (var i = 0; i < workerCount; i++)
                {
                    var thread = new Thread(WorkCallback);
                    thread.SetApartmentState(ApartmentState.STA);
                    // Background threads do not keep the process alive when it exits.
                    thread.IsBackground = true;
                    thread.Name = $"{nameof(CodeGenWorkRunner)}_{i + 1}";
                    thread.Start();
                    workerThreads[i] = thread;
                }
            }
        }

        void WorkCallback()
        {
            // Wait(0) only polls the exit event without blocking, so the check costs nothing
            // between jobs.
            while (!exitEvent.Wait(0))
            {
                // Declared outside the try so the catch can tell whether the failure came from
                // getNextWorker (worker still null) or from the worker itself.
                CodeGenWorker worker = null;
                try
                {
                    worker = getNextWorker.Invoke();
                    if (worker != null)
                    {
                        worker.DoWork(ct);
                        // After a job the thread asks for more work at once, so a backlog drains
                        // without waiting on the handle.
                        continue;
                    }
                    // Blocks until new work is signalled or the exit event is set, so an unload
                    // also wakes idle threads.
                    WaitHandle.WaitAny(new WaitHandle[] { hasWorkHandle, exitEvent.WaitHandle });
                }
                catch (Exception error)
                {
                    // An error is attached to a file in the task list only when a worker with info
                    // exists; it is always logged.
                    if (worker is not null && worker.CodeGenInfo is not null)
                        FileErrorTask.AddFileUpdateCodeError(worker.CodeGenInfo.PrimaryFileName, error);

                    LoggingService.Error(error);
                }
            }
        }

        void WorkbenchSingleton_WorkbenchUnloaded(object sender, EventArgs e)
        {
            // The exit event is set before cancelling, which wakes idle threads and stops the
            // loops, while the cancel flag stops workers that are mid-job.
            exitEvent.Set();
            EndWork();
        }
    }
}
