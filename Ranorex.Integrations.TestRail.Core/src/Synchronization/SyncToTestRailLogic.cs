/*
 * Works out which TestRail items to create, link or unlink for a Ranorex Studio solution, and
 * returns those changes with updated sync metadata. Both trees are flattened breadth-first and
 * merged with the stored sync infos into one SyncInput table. Each row pairs a Ranorex item, its
 * TestRail counterpart and their sync info. Rows are classified one by one in table order.
 * Handlers change the shared table in place: they create TestRail items, set sync infos and insert
 * section rows. New items take ids from a counter that lives for the whole process.
 */
using LinqExtensions = System.Linq.Enumerable;
using System.Collections.Generic;
using System.Linq;
using System;
using NLog;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Contracts.Integrations;
using Ranorex.Contracts.Integrations.Studio.Types;
using Ranorex.Integrations.TestRail.Core.RestApi;
using Ranorex.Integrations.TestRail.Core.RestApi.Model;
using Ranorex.Integrations.TestRail.Core.Resources;
using static System.StringComparison;
using static Ranorex.Common.Extensions.TreeOperationExtensions;
using static Ranorex.Contracts.Integrations.Change;
using static Ranorex.Contracts.Integrations.Extensions.RxTypeExtensions;
using static Ranorex.Integrations.TestRail.Core.Synchronization.Enums.TestRailProjectSuiteMode;
using static Ranorex.Integrations.TestRail.Core.Synchronization.Metadata.SyncInfo;
using CollectionExtensions = Ranorex.Common.Extensions.CollectionExtensions;

namespace Ranorex.Integrations.TestRail.Core.Synchronization {

    static class SyncToTestRailLogic {
        static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Throws before any work if the stored sync data belongs to another TestRail project. An
        /// absent project gives an empty TestRail list, so no Ranorex row has a TestRail
        /// counterpart. The returned SyncData takes only the sync infos and the project from the
        /// processed table. Case fields, result fields and suite mappings are passed on unchanged.
        /// </summary>
        public static Results.SyncResults SyncToTestRail(Opt<TestRailProject> trProject, RxSolution studioSolution,
            Metadata.SyncData syncData) {
            CheckIfProjectIsCorrect(syncData, trProject);

            var ranorexItems = studioSolution.TraverseBreadthFirst().ToList();
            var testRailItems = trProject.HasValue ? trProject.Value.TraverseBreadthFirst().ToList() : [];
            var syncInput = Utils.SyncInput.CreateNormalized(syncData.All, ranorexItems, testRailItems);
            SyncToTestRail(syncInput);
            return new Results.SyncResults(syncInput.StudioChanges, syncInput.TestRailChanges,
                new Metadata.SyncData(
                    syncInput.SyncInfos,
                    syncInput.TestRailItems.OfType<TestRailProject>().SingleOrDefault(),
                    syncData.CaseFields,
                    syncData.ResultFields,
                    syncData.TestCaseToSuiteMappings));
        }

        static void SyncToTestRail(Utils.SyncInput dataTable) {
            // The rows are copied to a list first because export handlers insert new root-section
            // rows into the table while it is walked; those inserted rows are not visited by this
            // loop.
            var allRows = dataTable.Rows.ToList();
            foreach (var row in allRows) {
                    SyncStudioItemToTestRail(row, dataTable);
            }
        }

        static bool IsInitialExport(Utils.SyncInput.Row row) =>
            row.Ranorex is not null && row.SyncInfo is null && row.TestRail is null;

        static bool TestrailItemWasDeleted(Utils.SyncInput.Row row) =>
            row.Ranorex is not null && row.SyncInfo is {HasAllInfos: true} && row.TestRail is null;

        static bool RanorexItemWasDeleted(Utils.SyncInput.Row row) =>
                row.Ranorex == null && row.TestRail != null && row.SyncInfo is {HasAllInfos: true};

        static bool ShouldMarkSyncDataTestRailCaseNotAutomated(Utils.SyncInput.Row row) =>
            row.IsTestCaseRow()
            && row.Ranorex is not null
            && row.SyncInfo is {HasAllInfos: true}
            && row.TestRail is not null
            && row.TestRail is {IsAutomated: false};

        /// <summary>
        /// The checks are tried in order and only the first match acts. No action is taken for a
        /// row whose sync info exists but lacks some infos, or for a linked pair whose TestRail
        /// case is automated. Any exception is logged as a warning and the loop goes on with the
        /// next row, so one failing item does not stop the sync, though the row may be left partly
        /// updated.
        /// </summary>
        static void SyncStudioItemToTestRail(Utils.SyncInput.Row row, Utils.SyncInput dataTable) {
            try {
                // The solution row is exported only while the table holds no TestRail project yet.
                if(row.Ranorex is RxSolution && dataTable.TestRailProject != null) return;
                
                if (IsInitialExport(row))
                    Export(row, dataTable);
                else if (TestrailItemWasDeleted(row))
                    row.UnlinkFromTestrail();
                else if (RanorexItemWasDeleted(row)) {
                    // The Ranorex item is gone but the pair is still linked: the sync info is
                    // refreshed and then the TestRail counterpart's automation is disabled.
                    row.UpdateSyncInfo();
                    row.DisableTestrailAutomation();
                } else if (ShouldMarkSyncDataTestRailCaseNotAutomated(row))
                    row.UpdateSyncInfo();
            }
            catch (Exception ex) {
                logger.Warn(ex, $"Skipped sync for item '{row.Ranorex?.Name ?? "unknown"}' due to mapping or processing issue");
            }
        }

        static void Export(Utils.SyncInput.Row row, Utils.SyncInput dataTable) {
            // Dispatches on the Ranorex item's type; an item of any other type is left unexported.
            switch (row.Ranorex) {
                case RxSolution project:
                    ExportProject(row, dataTable);
                    break;
                case RxProject:
                    HandleRxProject(row);
                    break;
                case RxTestSuite ts:
                    ExportSuite(row, dataTable);
                    break;
                case RxSmartFolder sf:
                    ExportSmartFolder(row, dataTable);
                    break;
                case RxTestCase tc:
                    ExportCase(row, dataTable);
                    break;
            }
        }

        /// <summary>
        /// Ranorex projects get no TestRail item, only a sync info recording them.
        /// </summary>
        static void HandleRxProject(Utils.SyncInput.Row row) =>
            row.SyncInfo = new Metadata.ProjectSyncInfo((RxProject) row.Ranorex);

        //When exported this will be the root object of the tree.
        static void ExportProject(Utils.SyncInput.Row row, Utils.SyncInput syncInput) {
            // At most one TestRail project is created per table; if one is already present nothing
            // happens. SingleOrDefault throws if the table holds more than one, and the row-level
            // catch logs that.
            if ((syncInput.TestRailItems.OfType<TestRailProject>().SingleOrDefault()) != null) return;

            var trProject = new TestRailProject {
                Id = new TestRailProjectId(IntIdGenerator.GetId()),
                Name = row.Ranorex.Name,
                ProjectSuiteMode = Enums.TestRailProjectSuiteMode.MultipleTestSuites
            };
            // The project is the root of the TestRail tree, so it is created with no parent.
            row.CreateTestRailItem(trProject, null);
        }

        /// <summary>
        /// If no project exists yet, one is first created from this same row, named after the
        /// suite, and then looked up again; if there is still none, the suite is skipped. The
        /// project's suite mode decides whether the suite maps onto the one existing TestRail suite
        /// or becomes a new suite.
        /// </summary>
        static void ExportSuite(Utils.SyncInput.Row row, Utils.SyncInput dataTable) {
            var trProject = dataTable.TestRailItems.OfType<TestRailProject>().SingleOrDefault();
            if (trProject == null) {
                ExportProject(row, dataTable);
                trProject = dataTable.TestRailItems.OfType<TestRailProject>().SingleOrDefault();
            }
            if (trProject == null)
                return;

            if (trProject.ProjectSuiteMode == SingleRepository || trProject.ProjectSuiteMode == SingleRepositoryWithBaseline) {
                ExportToExistingSuite(trProject, row, dataTable);
            } else {
                ExportToNewSuite(trProject, row, dataTable);
            }
        }
        
        /// <summary>
        /// In single-repository modes the Ranorex suite is linked to the first TestRail suite in
        /// the table instead of getting a new one. A missing suite throws, which the row-level
        /// catch logs before moving on. A root section is added only if that suite has no section
        /// yet.
        /// </summary>
        static void ExportToExistingSuite(TestRailProject trProject, Utils.SyncInput.Row row, Utils.SyncInput dataTable) {
            var trSuite = dataTable.TestRailItems.OfType<TestRailSuite>().FirstOrDefault();
            if (trSuite == null)
                throw new InvalidOperationException($"Expected project mode {trProject.ProjectSuiteMode} to have one existing {nameof(TestRailSuite)}!");

            row.TestRail = trSuite;
            row.SyncInfo = Create(row.Ranorex, row.TestRail);
            if (trSuite.ChildItems.OfType<TestRailSection>().FirstOrDefault() == null) {
                ExportRootSection(trSuite, row, dataTable);
            }
        }

        /// <summary>
        /// Creates a suite under the project, named like the Ranorex suite, and then a root section
        /// to hold its cases.
        /// </summary>
        static void ExportToNewSuite(TestRailProject trProject, Utils.SyncInput.Row row, Utils.SyncInput dataTable) {
            var trSuite = new TestRailSuite {
                Id = new TestRailSuiteId(IntIdGenerator.GetId()),
                Name = row.Ranorex.Name,
            };
            row.CreateTestRailItem(trSuite, trProject);
            ExportRootSection(trSuite, row, dataTable);
        }

        /// <summary>
        /// The section's ParentId is the suite id, which FindDefaultSection later matches on. Its
        /// row is inserted right after the row whose Ranorex item has the same StudioIdentifier as
        /// the given row. If no row matches, FindIndex gives -1 and the section row goes to index
        /// 0. The new row is returned so a caller can use it as a test case's parent.
        /// </summary>
        static Utils.SyncInput.Row ExportRootSection(TestRailSuite suite, Utils.SyncInput.Row row, Utils.SyncInput dataTable) {
            // We need to create a new section to insert all cases in.
            // This section will have the same name as the TestSuite it belongs to.
            var rootSection = new TestRailSection {
                Id = new TestRailSectionId(IntIdGenerator.GetId()),
                Name = suite.Name,
                ParentId = suite.Id
            };
            var newRow = Utils.SyncInput.Row.CreateRowWithTestRailChange(rootSection, suite);
            dataTable.InsertRow(dataTable.Rows.ToList().FindIndex(ri =>
                ri.Ranorex != null && ri.Ranorex.StudioIdentifier == row.Ranorex.StudioIdentifier) + 1, newRow);
            return newRow;
        }

        /// <summary>
        /// Single requires exactly one solution among the Ranorex items, else it throws. If the
        /// resolved parent row has no TestRail item, the case is skipped without error.
        /// </summary>
        static void ExportCase(Utils.SyncInput.Row row, Utils.SyncInput dataTable) {
            //In TR TestCases are called cases. Each Case also has a field containing the entire case data as a string.
            var rxSolution = dataTable.RanorexItems.OfType<RxSolution>().Single();
            var trCaseContent = ConvertTestCaseContentToString((RxTestCase) row.Ranorex, rxSolution);
            var trCase = new TestRailCase {
                Id = new TestRailCaseId(IntIdGenerator.GetId()),
                Name = row.Ranorex.Name,
                Content = trCaseContent
            };

            // A test case directly under a suite is placed into the suite's root section rather
            // than into the suite itself.
            var parentRow = GetTsItemParentRow((RxTestCase) row.Ranorex, dataTable);
            if (parentRow?.TestRail == null)
                return;

            row.CreateTestRailItem(trCase, parentRow.TestRail);
        }

        static void ExportSmartFolder(Utils.SyncInput.Row row, Utils.SyncInput dataTable) {
            // Import Exception - If the smart folder is used as a parameter for other test cases then it is not relevant for
            // Ranorex Studio so we don't sync it.
            if (IsSmatFolderInTestCase(dataTable, (RxSmartFolder) row.Ranorex)) return;

            //In TR smart folders equal a Section.
            var trSection = new TestRailSection {
                Id = new TestRailSectionId(IntIdGenerator.GetId()),
                Name = row.Ranorex.Name
            };

            // A smart folder's section is attached to its parent row's TestRail item. Unlike a
            // test case, a folder directly under a suite is not redirected to the root section.
            var parentRow = GetTsItemParentRow((RxSmartFolder) row.Ranorex, dataTable);
            if (parentRow?.TestRail == null)
                return;

            row.CreateTestRailItem(trSection, parentRow.TestRail);
        }

        /// <summary>
        /// Returns null when the item has no parent row; otherwise the parent may be redirected for
        /// test cases.
        /// </summary>
        static Utils.SyncInput.Row GetTsItemParentRow(RxTestSuiteItem item, Utils.SyncInput dataTable) {
            var parentRow = dataTable.GetParentRow(item);
            if (parentRow == null)
                return null;
            parentRow = HandleSpecialParentCases(item, parentRow, dataTable);
            return parentRow;
        }

        /// <summary>
        /// Only a test case whose parent maps to a TestRail suite is redirected. It goes to the
        /// suite's existing root section if one is found, else to a newly created and inserted one.
        /// A parent without a TestRail item is returned as is, and the caller then skips the item.
        /// </summary>
        static Utils.SyncInput.Row HandleSpecialParentCases(RxTestSuiteItem item, Utils.SyncInput.Row currentParent, Utils.SyncInput dataTable) {
            if (currentParent?.TestRail is null) {
                return currentParent;
            }

            if (item is RxTestCase && currentParent.TestRail is TestRailSuite suite) {
                return FindDefaultSection(suite, currentParent, dataTable)
                       ?? ExportRootSection(suite, currentParent, dataTable);
            }

            return currentParent;
        }

        // Search for the section in a given suite that was the initial root section.
        // This is needed if a new test case is added to a suite.
        static Utils.SyncInput.Row FindDefaultSection(TestRailSuite suite, Utils.SyncInput.Row parent, Utils.SyncInput dataTable) {
            if (parent?.TestRail is null || suite is null)
                return null;

            // Returns the first row whose TestRail item is a section with the parent's TestRail id
            // as ParentId and a name equal to the suite's, ignoring case. For a suite "Login" with
            // child sections "Extra" and "login", the "login" row is returned.
            return dataTable.Rows
                .FirstOrDefault(r => r.TestRail != null
                    && r.TestRail.ParentId == parent.TestRail.Id
                    && r.TestRail is TestRailSection { Name: var name }
                    && name.Equals(suite.Name, OrdinalIgnoreCase));
        }


        /// <summary>
        /// Throws only when a stored project and a given project both exist and their ids differ;
        /// if either is absent the check passes.
        /// </summary>
        static void CheckIfProjectIsCorrect(Metadata.SyncData syncData, Opt<TestRailProject> project) {
            if (syncData.TestRailProject is not null
                && project.HasValue
                && project.Value.Id != syncData.TestRailProject.Id) {
                throw new ArgumentException(string.Format(ExceptionLocalization.SolutionAlreadyInSyncWithDifProject1A,
                    syncData.TestRailProject, nameof(project)));
            }
        }

        /// <summary>
        /// Wraps the case's own tree in the setup and teardown blocks of its ancestors: all setups
        /// first, then the case, then all teardowns. Ancestor blocks are rendered with the "| - - "
        /// prefix, the case itself without it. For a suite with setup S and teardown T that holds
        /// case C, the text is S's tree, then C's tree, then T's tree. If the result is blank, the
        /// case name is used instead.
        /// </summary>
        static string ConvertTestCaseContentToString(RxTestCase testCase, RxSolution solution) {
            var sb = new System.Text.StringBuilder();
            var setupItemsSb = new System.Text.StringBuilder();
            var teardownItemsSb = new System.Text.StringBuilder();
            foreach (var current in solution.GetAllParentsOfChild<RxBaseType>(testCase)) {
                var children = ((IGetChildren<RxBaseType>) current).GetChildren().ToList();
                var list = children.OfType<RxSetup>().Select(s => s.ConvertTreeToString<RxBaseType>(child => child.GetStringForRxType(), true, "| - - ")).ToList();
                var list2 = children.OfType<RxTeardown>().Select(s => s.ConvertTreeToString<RxBaseType>(child => child.GetStringForRxType(), true, "| - - ")).ToList();
                setupItemsSb.Append(string.Concat(list));
                teardownItemsSb.Append(string.Concat(list2));
            }
            sb.Append(setupItemsSb);
            sb.Append(testCase.ConvertTreeToString<RxBaseType>(child => child.GetStringForRxType()));
            sb.Append(teardownItemsSb);
            var result = sb.ToString();
            if (string.IsNullOrWhiteSpace(result)) {
                result = testCase.Name;
            }
            return result;
        }

        /// <summary>
        /// Walks up the parent rows from the smart folder. It returns true on reaching a test case,
        /// and false as soon as a parent row is missing or its Ranorex item is not a test suite
        /// item.
        /// </summary>
        static bool IsSmatFolderInTestCase(Utils.SyncInput syncInput, RxSmartFolder smartFolder) {
            var currentItem = (RxTestSuiteItem) smartFolder;
            while (currentItem is not RxTestCase) {
                var parent = syncInput.GetParentRow(currentItem);
                if (parent?.Ranorex is not RxTestSuiteItem testSuiteItem) {
                    return false;
                }

                currentItem = testSuiteItem;
            }
            return true;
        }

        /// <summary>
        /// Ids come from a static counter that starts at 1 and is never reset, so they keep rising
        /// across sync runs within one process.
        /// </summary>
        static class IntIdGenerator {
            static int id = 0;

            public static int GetId() => ++id;
        }
    }
}
