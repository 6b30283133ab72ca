/*
 * Gives Web API controllers a common base: a profiling context obtained from ControllerLogMonitor
 * for this controller, and wrappers that run an action, record any exception in the Web API error
 * log and then let it propagate.
 */
using Ranorex.Dex.Common.Extensions;
using Ranorex.Dex.Common.Time;
using Ranorex.Dex.Infrastructure;
using System;
using System.Net.Http.Headers;
using System.Web;
using System.Web.Http;

namespace Ranorex.Dex.Components.Network
{
    public class DexApiController : ApiController
    {
        protected StopwatchContext NewCtx(string method, string msg = "")
        {
            return ControllerLogMonitor.NewCtx(this, method, msg);
        }

        /// <summary>
        /// Logging does not swallow the failure: the exception still reaches the caller, so no
        /// value is returned when the action throws.
        /// </summary>
        protected T LogException<T>(Func<T> action)
        {
            try
            {
                return action();
            }
            catch (Exception e)
            {
                Log(e);
                throw e;
            }
        }

        protected void LogException(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Log(e);
                throw e;
            }
        }

        private void Log(Exception e)
        {
            RanorexLog.WebApi.ControllerError(e);
        }

    }
}
