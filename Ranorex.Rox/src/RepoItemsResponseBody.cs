/*
 * Settable lists of repository item ids and screenshot ids, both null until assigned.
 */
using System;
using System.Collections.Generic;

namespace Ranorex.Rox
{
    public sealed class RepoItemsResponseBody
    {
        public List<Guid> RepoItems { get; set; }
        public List<Guid> Screenshots { get; set; }
    }
}
