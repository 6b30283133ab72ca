/*
 * Declares the /unusedrepoitems endpoint, which is answered with a RepoItemsResponse. It carries
 * dependent repo code files and ignored items in DocId's path-to-GUIDs shape, and both collections
 * start out empty rather than null.
 */
using System;
using System.Collections.Generic;
using OmniSharp.Mef;

namespace Ranorex.Rox.Shared.Protocol
{
	[OmniSharpEndpoint("/unusedrepoitems", typeof(GetUnusedRepoItemsRequest), typeof(RepoItemsResponse))]
	public class GetUnusedRepoItemsRequest : FileRequestWithProgress
    {
		public List<string> DependentRepoCodeFiles { get; set; } = new List<string>();
		public Dictionary<string, IEnumerable<Guid>> Ignored { get; set; } = new();
		
        public GetUnusedRepoItemsRequest()
        {
        }
        
        /// <summary>
        /// Sets FileName from the path; the base constructor throws ArgumentNullException for a
        /// null progress.
        /// </summary>
        public GetUnusedRepoItemsRequest(string repoCodeFilePath, IProgress<RequestProgress> progress) : base(repoCodeFilePath, progress)
        {
        }
    }
}
