/*
 * Declares the /usedrepoitems endpoint with RepoItemsResponse, adding no fields to its base
 * progress request.
 */
using OmniSharp.Mef;

namespace Ranorex.Rox.Shared.Protocol
{
	[OmniSharpEndpoint("/usedrepoitems", typeof(GetUsedRepoItemsRequest), typeof(RepoItemsResponse))]
	public class GetUsedRepoItemsRequest : FileRequestWithProgress
    {
		public GetUsedRepoItemsRequest()
        {
        }
    }
}
