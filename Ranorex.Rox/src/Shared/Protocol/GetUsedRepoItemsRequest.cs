/*
 * Progress-reporting request for the repository code file at the given path, adding no further
 * options.
 */
using System;

namespace Ranorex.Rox.Shared.Protocol
{
    public class GetUsedRepoItemsRequest : FileRequestWithProgress
    {
        public GetUsedRepoItemsRequest(string repoCodeFilePath, IProgress<RequestProgress> progress)
            : base(repoCodeFilePath, progress)
        { }
    }
}
