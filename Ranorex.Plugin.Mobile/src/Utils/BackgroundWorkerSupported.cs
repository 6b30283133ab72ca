/*
 * Runs a caller-supplied delegate with zero to five typed arguments as one step of a
 * BackgroundWorker job, checking for cancellation before and after the call and reporting a fixed
 * progress value when the call finishes. Subclasses call an ExecuteBgwCode overload from their
 * worker code. Each overload passes its arguments through unchanged and shares the same checks
 * before and after the call. A null worker turns those checks into no-ops, so the same code also
 * runs without a worker.
 */
namespace Ranorex.Plugin.Mobile.Utils
{
    using System.ComponentModel;

    public class BackgroundWorkerSupported
    {
        /// <summary>
        /// Delegate shapes for the ExecuteBgwCode overloads; the contravariant type parameters let
        /// a method taking a base type be passed where a derived argument is supplied.
        /// </summary>
        protected delegate void BgwDelegate();

        protected delegate void BgwDelegate<in TArg>(TArg arg);

        protected delegate void BgwDelegate<in TArg0, in TArg1>(TArg0 arg0, TArg1 arg1);

        protected delegate void BgwDelegate<in TArg0, in TArg1, in TArg2>(TArg0 arg0, TArg1 arg1, TArg2 arg2);

        protected delegate void BgwDelegate<in TArg0, in TArg1, in TArg2, in TArg3>(TArg0 arg0, TArg1 arg1, TArg2 arg2, TArg3 arg3);

        protected delegate void BgwDelegate<in TArg0, in TArg1, in TArg2, in TArg3, in TArg4>(TArg0 arg0, TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4);

        /// <summary>
        /// The step order is fixed: cancellation check, then the delegate, then the progress
        /// report. An exception from the delegate propagates and skips the report; for example,
        /// with doneProgress 40 and no cancellation, the worker reports 40 once the delegate
        /// returns.
        /// </summary>
        protected static void ExecuteBgwCode(BgwDelegate methodDelegate, int doneProgress, string progressText, BackgroundWorker bgw)
        {
            ExecutePreMethodOperations(bgw, progressText);
            methodDelegate();
            ExecutePostMethodOperations(bgw, doneProgress);
        }

        protected static void ExecuteBgwCode<TArg>(BgwDelegate<TArg> methodDelegate, int doneProgress, string progressText, TArg arg, BackgroundWorker bgw)
        {
            ExecutePreMethodOperations(bgw, progressText);
            methodDelegate(arg);
            ExecutePostMethodOperations(bgw, doneProgress);
        }

        protected static void ExecuteBgwCode<TArg0, TArg1>(BgwDelegate<TArg0, TArg1> methodDelegate, int doneProgress, string progressText, TArg0 arg0, TArg1 arg1, BackgroundWorker bgw)
        {
            ExecutePreMethodOperations(bgw, progressText);
            methodDelegate(arg0, arg1);
            ExecutePostMethodOperations(bgw, doneProgress);
        }

        protected static void ExecuteBgwCode<TArg0, TArg1, TArg2>(BgwDelegate<TArg0, TArg1, TArg2> methodDelegate, int doneProgress, string progressText, TArg0 arg0, TArg1 arg1, TArg2 arg2, BackgroundWorker bgw)
        {
            ExecutePreMethodOperations(bgw, progressText);
            methodDelegate(arg0, arg1, arg2);
            ExecutePostMethodOperations(bgw, doneProgress);
        }

        protected static void ExecuteBgwCode<TArg0, TArg1, TArg2, TArg3>(BgwDelegate<TArg0, TArg1, TArg2, TArg3> methodDelegate, int doneProgress, string progressText, TArg0 arg0, TArg1 arg1, TArg2 arg2, TArg3 arg3, BackgroundWorker bgw)
        {
            ExecutePreMethodOperations(bgw, progressText);
            methodDelegate(arg0, arg1, arg2, arg3);
            ExecutePostMethodOperations(bgw, doneProgress);
        }

        protected static void ExecuteBgwCode<TArg0, TArg1, TArg2, TArg3, TArg4>(BgwDelegate<TArg0, TArg1, TArg2, TArg3, TArg4> methodDelegate, int doneProgress, string progressText, TArg0 arg0, TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4, BackgroundWorker bgw)
        {
            ExecutePreMethodOperations(bgw, progressText);
            methodDelegate(arg0, arg1, arg2, arg3, arg4);
            ExecutePostMethodOperations(bgw, doneProgress);
        }

        /// <summary>
        /// Throws the canceled-by-user RanorexException when cancellation was already requested, so
        /// the delegate never starts.
        /// </summary>
        private static void ExecutePreMethodOperations(BackgroundWorker bgw, string proegressText)
        {
            if (bgw != null && bgw.CancellationPending)
            {
                throw new RanorexException(MobileResources.ExcOperationCanceledByUser);
            }
        }

        /// <summary>
        /// Progress is reported only when no cancellation is pending. If cancellation arrived while
        /// the delegate ran, its work is done but the RanorexException is still thrown.
        /// ReportProgress throws InvalidOperationException when the worker does not have
        /// WorkerReportsProgress set.
        /// </summary>
        private static void ExecutePostMethodOperations(BackgroundWorker bgw, int progress)
        {
            if (bgw != null && !bgw.CancellationPending)
            {
                bgw.ReportProgress(progress);
            }
            else if (bgw != null && bgw.CancellationPending)
            {
                throw new RanorexException(MobileResources.ExcOperationCanceledByUser);
            }
        }
    }
}
