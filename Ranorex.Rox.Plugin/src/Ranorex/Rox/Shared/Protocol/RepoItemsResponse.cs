/*
 * Carries repository item and screenshot GUIDs; the constructor copies both inputs into sets,
 * dropping duplicates and throwing on a null input.
 */
using System;
using System.Collections.Generic;

namespace Ranorex.Rox.Shared.Protocol;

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
