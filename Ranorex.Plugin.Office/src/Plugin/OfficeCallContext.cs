/*
 * Scopes a COM message filter around Office calls. Constructing it registers this object as the
 * calling thread's filter and keeps the previous one. Disposing it puts the previous filter back
 * and then runs the base culture-context disposal. While it is registered, incoming calls are
 * accepted, pending messages get default processing, and calls rejected with retry-later are
 * retried up to three times over the object's life. COM message filters are registered per thread,
 * so create and dispose it on the same thread.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Excel = Microsoft.Office.Interop.Excel;
using Office = Microsoft.Office.Core;
using NLog;
using static Ranorex.Core.Util;
namespace Ranorex.Plugin
{
    [Obfuscation]
    internal sealed class OfficeCallContext : EnUsCultureContext, IOleMessageFilter
    {
        #region private implementation code for register call retry/reject handler

        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        [DllImport("Ole32.dll")]
        private static extern int CoRegisterMessageFilter(
                IOleMessageFilter newFilter, out IOleMessageFilter oldFilter);

        private const int SERVERCALL_ISHANDLED  = 0;
        private const int SERVERCALL_RETRYLATER = 2;

        private const int PENDINGMSG_WAITDEFPROCESS = 2;

        private IOleMessageFilter oldFilter;
        private int retryCount = 0;
        private bool disposed = false;

        #endregion

        internal OfficeCallContext()
        {
            try
            {
                // The returned HRESULT is ignored and only thrown exceptions are logged; when one
                // is thrown, oldFilter stays null.
                CoRegisterMessageFilter(this, out this.oldFilter);
            }
            catch (Exception ex)
            {
                logger.Warn(() => ex.ToString());
            }
        }

        int IOleMessageFilter.HandleInComingCall(int dwCallType, IntPtr hTaskCaller, int dwTickCount, IntPtr lpInterfaceInfo)
        {
            return SERVERCALL_ISHANDLED;
        }

        int IOleMessageFilter.RetryRejectedCall(IntPtr hTaskCallee, int dwTickCount, int dwRejectType)
        {
            // retryCount is never reset, so at most three retry-later rejections are retried
            // across the whole life of this context, and every other reject type fails at once.
            if (dwRejectType == SERVERCALL_RETRYLATER && retryCount < 3)
            {
                ++retryCount;

                logger.Debug(() => "RetryRejectedCall called during an office method call. Retrying call.");
                // Returning a value from 0 to 99 tells COM to retry the call immediately.
                return 99;
            }

            logger.Warn(() => "RetryRejectedCall called during an office method call. Retry call failed. Rejecting call.");
            // Returning -1 tells COM to cancel the call, so the caller receives the rejection as
            // an error.
            return -1;
        }

        int IOleMessageFilter.MessagePending(IntPtr hTaskCallee, int dwTickCount, int dwPendingType)
        {
            return PENDINGMSG_WAITDEFPROCESS;
        }

        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                try
                {
                    IOleMessageFilter prvFilter;
                    // This restores whatever filter was active at construction. If that was null,
                    // or registration failed, it removes any filter from the thread. The disposed
                    // flag stops a second Dispose from restoring again, though base.Dispose still
                    // runs.
                    CoRegisterMessageFilter(this.oldFilter, out prvFilter);
                }
                catch (Exception ex)
                {
                    logger.Debug(() => ex.ToString());
                }
                disposed = true;
                this.oldFilter = null;
            }

            base.Dispose(disposing);
        }
    }
} // end namespace
