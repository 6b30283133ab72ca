/*
 * Lets callers send several requests under one command. The requests are wrapped in a
 * MultiRequest, which copies them into a list, and go out as a single body through the server's
 * own SendRequestAsync. The overload without a token passes CancellationToken.None. The result
 * type must derive from Response.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ranorex.Rox.Shared.Protocol;

namespace Ranorex.Rox.Client
{
    public static class OmniServerExtensions
    {
        public static Task<T> SendRequestAsync<T>(this IOmniServer server, string command, IEnumerable<Shared.Protocol.Request> request)
            where T : Response
        {
            return SendRequestAsync<T>(server, command, request, CancellationToken.None);
        }

        public static Task<T> SendRequestAsync<T>(this IOmniServer server, string command,
            IEnumerable<Shared.Protocol.Request> requests, CancellationToken cancellation)
            where T : Response
        {
            var multiRequest = new Shared.Protocol.MultiRequest(requests);
            return server.SendRequestAsync<T>(command, multiRequest, cancellation);
        }
    }
}
