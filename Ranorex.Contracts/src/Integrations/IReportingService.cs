/*
 * Collects results for one integration through QueueResults. End then finishes the run and returns
 * its outcome.
 */
using System.Collections.Generic;

using Ranorex.Contracts.Integrations.Studio.Types;

namespace Ranorex.Contracts.Integrations
{
    internal interface IReportingService
    {
        string IntegrationName { get; }

        void QueueResults(IEnumerable<IResult> results);

        IReportingResult End();
    }
}
