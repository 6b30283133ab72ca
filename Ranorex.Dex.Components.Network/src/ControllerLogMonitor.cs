/*
 * Produces a timing context for Web API controller actions. The context writes an entry log line
 * and an exit log line with the elapsed time t, each tagged with the controller's runtime type
 * name, the caller's ClientId cookie, the action name and an optional message.
 */
using Ranorex.Dex.Common.Extensions;
using Ranorex.Dex.Common.Time;
using Ranorex.Dex.Infrastructure;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http;

namespace Ranorex.Dex.Components.Network
{
    internal sealed class ControllerLogMonitor
    {
        public static StopwatchContext NewCtx(ApiController api, string method, string msg = "")
        {
            var ctx = new StopwatchContext(t =>
            {
                RanorexLog.WebApi.ControllerInvokedEnter(Name(api), ClientId(api), method, msg);
            });

            ctx.MessageTimeMs(t =>
            { 
                RanorexLog.WebApi.ControllerInvokedExit(Name(api), ClientId(api), t, method, msg);
            });
            return ctx;
        }

        private static string ClientId(ApiController api)
        {
            // Returns null when no Cookie header carries a ClientId, and SingleOrDefault throws
            // when more than one does.
            return api.Request.Headers.GetCookies("ClientId").SingleOrDefault()?["ClientId"].Value;
        }

        private static string Name(ApiController api)
        {
            return api.GetType().Name;
        }   
    }
}
