/*
 * Collects the outcome of one reporting category: it holds a list of exceptions, and an empty list
 * counts as success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Contracts.Integrations;
using Ranorex.Contracts.Integrations.Studio.Types;
using Ranorex.Integrations.TestRail.Core.RestApi.Model;
using Ranorex.Integrations.TestRail.Core.RestApi;
using Ranorex.Integrations.TestRail.Core.Synchronization;
using Ranorex.Integrations.TestRail.Core.Synchronization.Metadata;
using Ranorex.Integrations.TestRail.Core.Extensions;
using Ranorex.Integrations.TestRail.Core.Resources;

namespace Ranorex.Integrations.TestRail.Service
{
    internal class ReportingResult : IReportingResult
    {
        public ReportingResult(string category, IEnumerable<Exception> resultMessages)
        {
            Category = category;
            // Copied once with ToList so Success and ExResults read the same fixed list; a null
            // sequence makes ToList throw.
            ExResults = resultMessages.ToList();
        }
        public bool Success
        {
            // True exactly when no exception was collected, so an empty input gives true.
            get { return !ExResults.Any(); }
        }

        public string Category { get; }

        public IEnumerable<Exception> ExResults { get; }
    }
}
