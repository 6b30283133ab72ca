/*
 * Creates the synchronization service and the TestRail data access object, each built from the
 * Credentials passed to that call.
 */
using Ranorex.Contracts.Credential;

namespace Ranorex.Integrations.TestRail.Core.Synchronization
{
    internal interface ISynchronizationLogicFactory
    {
        ISynchronizationService CreateSynchronization(Credentials credentials);
        ITestRailDataAccess CreateTestRailDataAccess(Credentials credentials);
    }
}
