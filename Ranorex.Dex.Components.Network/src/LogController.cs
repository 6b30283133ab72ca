/*
 * Serves the current agent's activity log over Web API, either all of it or only the entries
 * strictly newer than a given UTC time. Each call is wrapped in a timing and logging context.
 */
using Ranorex.Dex.Common.Dto;
using System;
using Ranorex.Dex.Common.Extensions;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Validation;
using System.Web.Http;

namespace Ranorex.Dex.Components.Network
{
    public sealed class LogController : DexApiController
    {
        private readonly Func<IAgentControllerApi> getAgent;

        public LogController(Func<IAgentControllerApi> getAgent)
        {
            this.getAgent = getAgent.CheckNotNull("getAgent");
        }

        public IList<IRemoteLogEntry> Get(DateTime newerThanUtc)
        {
            var newerThan = ToDateTimeOffset(newerThanUtc);
            using (NewCtx("Get", "NewerThan = " + newerThan))
            {
                return getAgent().ActivityLog.Where(e => e.Timestamp > newerThan).ToList();
            }
        }

        public IList<IRemoteLogEntry> Get()
        {
            using (NewCtx("Get"))
            {
                return getAgent().ActivityLog.ToList();
            }
        }

        private DateTimeOffset ToDateTimeOffset(DateTime newerThanUtc)
        {
            // The value is taken as UTC with zero offset. If its Kind is Local and the machine's
            // offset is not zero, the DateTimeOffset constructor throws.
            return new DateTimeOffset(newerThanUtc, TimeSpan.FromHours(0)/*we already have UTC*/);
        }
    }
}
