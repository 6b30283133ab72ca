/*
 * Response that copies both id sequences into hash sets, dropping duplicate guids. A null argument
 * makes the HashSet constructor throw ArgumentNullException.
 */
using System;
using System.Collections.Generic;

namespace Ranorex.Rox.Shared.Protocol
{
    public class RepoItemsResponse : Response
    {
        public IEnumerable<Guid> RepoItems { get; set; }
        public IEnumerable<Guid> Screenshots { get; set; }

        public RepoItemsResponse(IEnumerable<Guid> repoItems, IEnumerable<Guid> screenshots)
        {
            RepoItems = new HashSet<Guid>(repoItems);
            Screenshots = new HashSet<Guid>(screenshots);
        }
    }
}
