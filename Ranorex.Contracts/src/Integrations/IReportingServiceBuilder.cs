/*
 * Gives a reporting service for an existing run id, or for a new run built from a suite, chosen
 * cases and a name.
 */
using System.Collections.Generic;

using Ranorex.Contracts.Integrations.Studio.Types;

namespace Ranorex.Contracts.Integrations
{
    internal interface IReportingServiceBuilder
    {
        IReportingService UseExisting(string runId);

        IReportingService CreateNew(RxTestSuite rxSuite, IEnumerable<RxTestCase> selectedCases, string runName);
    }
}
