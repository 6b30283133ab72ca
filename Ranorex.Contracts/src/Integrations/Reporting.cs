/*
 * Holds a link paired with its description, and a reporting result that always reports success
 * under a fixed category with no exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Contracts.Integrations
{
    internal sealed class NavLink
    {
        public NavLink(Uri uri, string description)
        {
            Uri = uri;
            Description = description;
        }

        public Uri Uri { get; }

        public string Description { get; }
    }

    internal class NoReportingResult : IReportingResult
    {
        public bool Success => true;

        public string Category => "RanorexDefault";

        public IEnumerable<Exception> ExResults => Enumerable.Empty<Exception>();
    }
}
