/*
 * Builds telemetry GenericEvent objects for TestRail actions. ImportExport puts "Import" or
 * "Export" in Param1, and Synchronization stores both counts as decimal strings, so
 * Synchronization(4, 2) yields Param1 "4" and Param2 "2". The events are only built here; nothing
 * in this class sends them.
 */
using Ranorex.Contracts.Core.Telemetry;
using Ranorex.Contracts.Integrations.Studio;
using Ranorex.Libs;
using Ranorex.Integrations.TestRail.Core.Synchronization;
using Ranorex.Integrations.TestRail.Core.Synchronization.Metadata;
using Ranorex.Integrations.TestRail.Core.Utils;

namespace Ranorex.Integrations.TestRail.Core.Telemetry
{
    internal static class TestRailTelemetry
    {
        private const string ImportExportEventName = "TestRailImportExport";
        private const string SynchronizationEventName = "TestRailSynchronization";

        public static GenericEvent ImportExport(bool isImport)
        {
            return new GenericEvent(ImportExportEventName)
            {
                Param1 = isImport ? "Import" : "Export"
            };
        }

        public static GenericEvent Synchronization(int testCasesImported, int testCasesExported)
        {
            return new GenericEvent(SynchronizationEventName)
            {
                Param1 = testCasesImported.ToString(),
                Param2 = testCasesExported.ToString()
            };
        }
    }
}
