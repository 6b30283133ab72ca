/*
 * Progress-reporting request for the repository code file at the given path. It also lists
 * dependent code files and already-ignored ids per document, in the same shape DocId.ToRequestDict
 * produces. Both collections start empty, not null.
 */
using System;
using System.Collections.Generic;

namespace Ranorex.Rox.Shared.Protocol
{
    public class GetUnusedRepoItemsRequest : FileRequestWithProgress
    {
        public List<string> DependentRepoCodeFiles { get; set; } = new List<string>();
        public Dictionary<string, IEnumerable<Guid>> Ignored { get; set; } = new Dictionary<string, IEnumerable<Guid>>();

        public GetUnusedRepoItemsRequest(string repoCodeFilePath, IProgress<RequestProgress> progress)
            : base(repoCodeFilePath, progress)
        { }
    }
}
