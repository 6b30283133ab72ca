/*
 * Pulls TestRail changes into a Ranorex solution model. Both trees are flattened breadth-first and
 * paired with stored sync info in one normalized SyncInput table. A snapshot of the table's rows
 * is then walked, and each row is imported, unlinked, given refreshed sync info, or left alone.
 * Imports can insert rows into the table and recursively import missing parents, so the table is
 * the state that every step shares and mutates. The results carry the table's recorded Studio and
 * TestRail changes, plus a new SyncData built from the updated sync infos and the incoming case
 * fields, result fields and suite mappings.
 */
using Ranorex.Common;
using Ranorex.Common.Extensions;
using Ranorex.Contracts.Integrations.Studio.Types;
using Ranorex.Integrations.Services;
using Ranorex.Integrations.TestRail.Core.RestApi.Model;
using Ranorex.Integrations.TestRail.Core.Synchronization.Metadata;
using Ranorex.Integrations.TestRail.Core.Synchronization.Results;
using Ranorex.Integrations.TestRail.Core.Synchronization.Utils;
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Integrations.TestRail.Core.Synchronization
{
    internal static class SyncToRanorexLogic
    {
        public static SyncResults SyncToRanorex(TestRailProject testRailProject, RxSolution studioSolution,
            SyncData syncData)
        {
            List<RxBaseType> rxItems = studioSolution.TraverseBreadthFirst<RxBaseType>().ToList();
            List<TestRailItem> testRailItems = testRailProject.TraverseBreadthFirst<TestRailItem>().ToList();

            SyncInput dataTable = SyncInput.CreateNormalized(syncData.All, rxItems, testRailItems);

            SyncToRanorex(dataTable);

            return new SyncResults(dataTable.StudioChanges, dataTable.TestRailChanges,
                new SyncData(dataTable.SyncInfos, testRailProject, syncData.CaseFields, syncData.ResultFields,
                    syncData.TestCaseToSuiteMappings));
        }

        private static void SyncToRanorex(SyncInput dataTable)
        {
            // The loop runs over a copy because suite imports insert rows into dataTable.Rows
            // during the loop; rows inserted this way are not visited in this pass.
            foreach (SyncInput.Row row in dataTable.Rows.ToList())
            {
                SyncTestRailItemToRanorex(row, dataTable);
            }
        }

        private static bool IsInitialImport(SyncInput.Row row)
        {
            // Only automated TestRail items that have neither a Ranorex counterpart nor a sync
            // record are imported; items that are not automated stay on the TestRail side only.
            return row.Ranorex == null && row.SyncInfo == null && row.TestRail is { IsAutomated: true };
        }

        private static bool TestrailItemDeleted(SyncInput.Row row)
        {
            // A complete sync record is required, so a Ranorex item whose link was never fully
            // recorded is not unlinked when the TestRail side is missing.
            return row.Ranorex != null && row.SyncInfo != null && row.SyncInfo.HasAllInfos &&
                   row.TestRail == null;
        }

        private static bool TestrailCaseMarkedNotAutomated(SyncInput.Row row)
        {
            if (row.Ranorex == null || row.SyncInfo == null)
            {
                return false;
            }
            if (row.SyncInfo.TestRail is not TestRailCase syncTestRailCase) return false;
            if (row.TestRail is not TestRailCase testRailCase) return false;
            // This matches only the change from automated, as recorded at the last sync, to not
            // automated now; the Ranorex item is kept and only the sync info is refreshed.
            return syncTestRailCase.IsAutomated && !testRailCase.IsAutomated;
        }

        private static bool TestRailCaseAutomationReenabled(SyncInput.Row row)
        {
            if (!row.IsTestCaseRow())
            {
                return false;
            }

            // This mirrors the check above: the case was recorded as not automated and is
            // automated now, with all three sides present, and only for test case rows.
            return row is { Ranorex: not null, TestRail: not null, SyncInfo: not null, SyncInfo.HasAllInfos: true } &&
                   row.TestRail.IsAutomated && !row.SyncInfo.TestRail!.IsAutomated;
        }

        private static void SyncTestRailItemToRanorex(SyncInput.Row row, SyncInput dataTable)
        {
            bool DoNotSyncToRanorex()
            {
                return row.TestRail is TestRailProject;
            }

            // TestRail project rows never produce a Ranorex item; imported suites are placed
            // directly under the solution instead.
            if (DoNotSyncToRanorex())
            {
                return;
            }

            // The checks run in order and the first match returns, so a row gets at most one
            // action; a row that matches none is left unchanged.
            if (IsInitialImport(row))
            {
                ImportTestRaiIItem(row, dataTable);
                return;
            }

            if (TestrailItemDeleted(row))
            {
                row.UnlinkFromTestrail();
                return;
            }

            if (TestrailCaseMarkedNotAutomated(row))
            {
                row.UpdateSyncInfo();
                return;
            }

            // Establish link between Ranorex and TestRail case when case becomes automated
            if (TestRailCaseAutomationReenabled(row))
            {
                row.UpdateSyncInfo();
            }
        }

        private static void ImportTestRaiIItem(SyncInput.Row row, SyncInput dataTable)
        {
            TestRailItem testRailItem = row.TestRail;

            // Items that are neither suites nor suite items fall through the switch and nothing is
            // created.
            switch (testRailItem)
            {
                case TestRailSuite suite:
                    ImportTestRailTestSuite(suite, row, dataTable);
                    return;
                case TestRailTestSuiteItem item:
                    ImportTestRailTestSuiteItem(item, row, dataTable);
                    return;
            }
        }

        private static void ImportTestRailTestSuite(TestRailSuite suite, SyncInput.Row row, SyncInput dataTable)
        {
            RxSolution rxSolution = dataTable.RxSolution;

            // The suite becomes a new Ranorex project with a fresh identifier, parented to the
            // solution, and its test suite list starts empty.
            RxProject rxProject = new RxProject
            {
                Name = suite.Name,
                StudioIdentifier = SuperId.NewId(),
                ParentIdentifier = rxSolution.StudioIdentifier,
                TestSuites = new List<RxTestSuite>(),
            };
            SyncInput.Row rxProjectRow = SyncInput.Row.CreateRowWithStudioChange(rxProject, rxSolution);

            // The project row is inserted at the suite row's current position, so it lands
            // directly before its child. For example, a suite row at index 4 moves to 5 and the
            // project row takes 4.
            int index = dataTable.Rows.ToList().IndexOf(row);
            dataTable.InsertRow(index, rxProjectRow);


            //Because ranorex does not have the concept of a suite, it needs to be mapped to a ranorex project. 
            RxTestSuite rxTestSuite = (RxTestSuite)suite.ToNewRxItem();
            // The parent identifier is set before the item is attached, so the suite hangs under
            // the new project rather than under the solution.
            rxTestSuite.ParentIdentifier = rxProject.StudioIdentifier;
            row.CreateRanorexItem(rxTestSuite, rxProject);
        }

        private static void ImportTestRailTestSuiteItem(TestRailTestSuiteItem item, SyncInput.Row row,
            SyncInput dataTable)
        {
            RxBaseType rxItem = item.ToNewRxItem();

            // The parent returned here may be the grandparent when a section is skipped.
            SyncInput.Row parentRow = SkipDefaultSectionOnRanorexSide(item, dataTable);

            // The parent row can lack a Ranorex item, for example when it comes later in the
            // snapshot or was not imported itself. The recursion then climbs until it reaches an
            // ancestor that already has a Ranorex item, or a suite that creates one.
            if (parentRow.Ranorex == null)
            {
                // Only restore parent if it exists in TestRail (has TestRail side)
                if (parentRow.TestRail != null)
                {
                    // Parent exists in TestRail but not in Ranorex - import it recursively first
                    ImportTestRaiIItem(parentRow, dataTable);

                    // After import, parentRow.Ranorex should be populated
                    if (parentRow.Ranorex == null)
                    {
                        throw new System.InvalidOperationException(
                            $"Failed to create parent Ranorex item for TestRail item '{item.Name}'. Parent row: {parentRow}");
                    }
                }
                else
                {
                    // Parent doesn't exist in TestRail at all - this is an error
                    throw new System.InvalidOperationException(
                        $"Cannot import TestRail item '{item.Name}' because parent row has no TestRail or Ranorex item. Parent row: {parentRow}");
                }
            }

            // The null-forgiving operators depend on the branches above: reaching this line means
            // parentRow.Ranorex has been set.
            row.CreateRanorexItem(rxItem, parentRow!.Ranorex!);
        }

        private static SyncInput.Row SkipDefaultSectionOnRanorexSide(TestRailTestSuiteItem item, SyncInput dataTable)
        {
            // An item with no parent row in the table stops the whole sync with an exception.
            SyncInput.Row? parentRow = dataTable.GetParentRow(item);
            if (parentRow == null)
            {
                throw new System.InvalidOperationException($"Parent row not found for item: {item?.Name ?? "null"}");
            }

            // The grandparent is looked up only when the parent has a TestRail item to resolve it
            // from.
            SyncInput.Row? grandparentRow = parentRow.TestRail != null
                ? dataTable.GetParentRow(parentRow.TestRail)
                : (SyncInput.Row?)null;

            // Check if this is a case or section
            if (item is TestRailCase || item is TestRailSection)
            {
                // If parent is a section without Ranorex mapping, skip it and use the grandparent instead
                if (parentRow.TestRail is TestRailSection && parentRow.Ranorex == null && grandparentRow != null)
                {
                    // For example, a case under section S that has no Ranorex item, where S sits
                    // under a suite, attaches directly to the suite's Ranorex item. Only one level
                    // is skipped; if the grandparent also lacks a Ranorex item, the caller imports
                    // it.
                    parentRow = grandparentRow;
                }
            }

            return parentRow;
        }
    }
}
