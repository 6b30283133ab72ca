/*
 * Serves GET requests with a plain copy of the current agent's info. It resolves the agent through
 * the injected factory on each request and wraps the call in a timing context.
 */
using System;
using Ranorex.Common.Validation;
using Ranorex.Dex.Common.Dto;
using System.Net.NetworkInformation;
using System.Web.Http;
using Ranorex.Dex.Infrastructure;
using Ranorex.Dex.Common.Types;
using NetworkCommsDotNet.Tools;
using Ranorex.Dex.Common.Extensions;

namespace Ranorex.Dex.Components.Network
{
    public sealed class InfoController : DexApiController
    {
        private readonly Func<IAgentControllerApi> getAgent;

        public InfoController(Func<IAgentControllerApi> getAgent)
        {
            this.getAgent = getAgent.CheckNotNull("getAgent");
        }

        [HttpGet]
        public PlainAgentData Get()
        {
            using (NewCtx("Get"))
            {
                return getAgent().Info.ToPlain();
            }
        }
    }
}
