using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Validation;
using Ranorex.Contracts.Integrations;
using Ranorex.Contracts.Integrations.Studio.Types;
using Ranorex.Integrations.TestRail.Core.Resources;
using Ranorex.Integrations.TestRail.Core.RestApi.Model;
using Ranorex.Integrations.TestRail.Core.Synchronization.Metadata;

namespace Ranorex.Integrations.TestRail.Core.Synchronization.Utils
{
    internal sealed class SyncInput
    {
        private readonly List<Row> rows;

        public IEnumerable<Row> Rows
        {
            get { return rows; }
        }

        #region Creation

        private SyncInput(IEnumerable<SyncInfo> syncInfos, IEnumerable<RxBaseType> ranorexItems, IEnumerable<TestRailItem> testRailItems)
        {
            rows = CreateNormalizedRows(syncInfos, ranorexItems, testRailItems);
        }

        /// <summary>
        /// Creates a set of <see cref="Row"/>s to be used as input for comparing ranorex items to testrail items.
        /// If any <see cref="SyncInfo"/> s are no longer found in the ranorex/TestRail items, they will be included in the set but with no ranorex/TestRail items
        /// Also, any ranorex/testRail items in the input collections that have no matching info will be included in the set, but with the info row set to null
        /// I.E. returns a "grid" of all paired information.
        /// </summary>
        public static SyncInput CreateNormalized(IEnumerable<SyncInfo> syncInfos, IEnumerable<RxBaseType> ranorexItems, IEnumerable<TestRailItem> testRailItems)
        {
            return new SyncInput(syncInfos, ranorexItems, testRailItems);
        }

        private List<Row> CreateNormalizedRows(IEnumerable<SyncInfo> syncInfos, IEnumerable<RxBaseType> ranorexItems, IEnumerable<TestRailItem> testRailItems)
        {
            var si = syncInfos.ToList();
            var rxList = ranorexItems.ToList();
            var trList = testRailItems.ToList();

            var rows = new List<Row>();

            // Build rows from sync info where we have all the corresponding ranorex/testrail items
            foreach (var syncInfo in si)
            {
                var rx = rxList.SingleOrDefault(rxs => RxBaseType.IdentityEqual(rxs, syncInfo.Ranorex));
                var testRail = syncInfo.TestRail == null ? null : trList.SingleOrDefault(trs => trs.Id == syncInfo.TestRail.Id);

                // Remove already matched items
                if (rx != null)
                {
                    rxList.Remove(rx);
                }

                if (testRail != null)
                {
                    trList.Remove(testRail);
                }

                // Add new row
                rows.Add(new Row(syncInfo, rx, testRail));
            }

            rows.AddRange(rxList.Select(rxs => new Row(null, rxs, null)));
            rows.AddRange(trList.Select(trs => new Row(null, null, trs)));

            return rows;
        }

        #endregion Creation

        #region Accessors

        public TestRailProject TestRailProject
        {
            get { return TestRailItems.OfType<TestRailProject>().SingleOrDefault(); }
        }

        public IEnumerable<SyncInfo> SyncInfos
        {
            get { return rows.Where(r => r.SyncInfo != null).Select(r => r.SyncInfo); }
        }

        public IEnumerable<RxBaseType> RanorexItems
        {
            get { return rows.Where(r => r.Ranorex != null).Select(r => r.Ranorex); }
        }

        public IEnumerable<TestRailItem> TestRailItems
        {
            get { return rows.Where(r => r.TestRail != null).Select(r => r.TestRail); }
        }

        public StudioChangeCollection StudioChanges
        {
            get { return new StudioChangeCollection(rows.Where(r => r.StudioChange != null).Select(r => r.StudioChange)); }
        }

        public TestRailChangeCollection TestRailChanges
        {
            get { return new TestRailChangeCollection(rows.Where(r => r.TestRailChange != null).Select(r => r.TestRailChange)); }
        }

        public RxSolution RxSolution
        {
            get { return RanorexItems.OfType<RxSolution>().Single(); }
        }

        public void InsertRow(int index, Row row)
        {
            rows.Insert(index, row);
        }

        public Row GetParentRow(TestRailItem trItem)
        {
            return rows.SingleOrDefault(r => trItem.ParentId == r.TestRail?.Id);
        }

        public Row GetParentRow(RxBaseType rxItem)
        {
            return rows.SingleOrDefault(r => rxItem.ParentIdentifier == r.Ranorex?.StudioIdentifier);
        }

        #endregion Accessors

        #region Row

        /// <summary>
        /// A row containing all info for a single "logical" entry between ranorex/testrail items
        /// Values can be null for any of the three fields of the row if the information is no longer present
        /// </summary>
        public class Row
        {
            public Row(SyncInfo syncInfo, RxBaseType ranorex, TestRailItem testRail)
            {
                SyncInfo = syncInfo;
                Ranorex = ranorex;
                TestRail = testRail;
            }

            public SyncInfo SyncInfo { get; set; }
            public RxBaseType Ranorex { get; set; }
            public TestRailItem TestRail { get; set; }

            public StudioChange StudioChange { get; private set; }
            public TestRailChange TestRailChange { get; private set; }

            #region Row Creation

            public static Row CreateRowWithStudioChange(RxBaseType item, RxBaseType parent)
            {
                var row = new Row(null, null, null);
                row.CreateRanorexItem(item, parent);
                return row;
            }

            public static Row CreateRowWithTestRailChange(TestRailItem item, TestRailItem parent)
            {
                var row = new Row(null, null, null);
                row.CreateTestRailItem(item, parent);
                return row;
            }

            public void CreateRanorexItem(RxBaseType item, RxBaseType parent)
            {
                Require.That(Ranorex == null, ExceptionLocalization.NewItemCannotBeCreated);

                item.ParentIdentifier = parent.StudioIdentifier;

                // Assign items
                Ranorex = item;
                SyncInfo = SyncInfo.Create(Ranorex, TestRail);
                StudioChange = StudioChange.Create(Ranorex);
            }

            public void CreateTestRailItem(TestRailItem item, TestRailItem parent)
            {
                Require.That(TestRail == null, ExceptionLocalization.NewItemCannotBeCreated);

                if (parent != null)
                {
                    item.ParentId = parent.Id;
                }

                //NOTE newly created items have this property set to false by default
                // and we don't want this difference to be detected and applied via direct sync
                item.IsAutomated = true;

                // Assign items
                TestRail = item;
                SyncInfo = SyncInfo.Create(Ranorex, TestRail);
                TestRailChange = TestRailChange.Create(TestRail);
            }

            #endregion Row Creation

            #region Row Update

            /// <summary>
            /// Removes the testrail item and updates sync info.
            /// </summary>
            public void UnlinkFromTestrail()
            {
                TestRail = null;
                SyncInfo = SyncInfo.Create(Ranorex, null);
            }

            /// <summary>
            /// Updates the contained TestRail item, causing a TestRail Change to be created for this row
            /// <see cref="TestRailItem"/> that creates a <see cref="TestRailChange"/>.
            /// The given action should use type variance for it's downcast parameter, i.e. "c => c.IsAutomated = false".
            /// </summary>
            /// <typeparam name="T">A <see cref="TestRailItem"/> subtype.</typeparam>
            /// <param name="updateAction">An action that explains how the TestRail item should be updated.</param>
            public void UpdateTestRailItem<T>(Action<T> updateAction) where T : TestRailItem
            {
                updateAction((T)TestRail);
                TestRailChange = TestRailChange.Update(TestRail);
            }

            /// <summary>
            /// Updates the contained SyncInfo be recreating it with the contained ranorex/testrail item. 
            /// </summary>
            public void UpdateSyncInfo()
            {
                SyncInfo = SyncInfo.Create(Ranorex, TestRail);
            }

            #endregion Row Update

            public bool IsTestCaseRow()
            {
                return Ranorex is RxTestCase || TestRail is TestRailCase;
            }

            public override string ToString()
            {
                return $"{SyncInfo} | {Ranorex} | {TestRail}";
            }

            /// <summary>
            /// Sets the IsAutomated field on the TestRail item to false.
            /// </summary>
            public void DisableTestrailAutomation()
            {
                var testRailCase = TestRail as TestRailCase;
                if (testRailCase != null)
                {
                    if (testRailCase.IsAutomated)
                    {
                        UpdateTestRailItem<TestRailCase>(c => c.IsAutomated = false);
                    }
                }
            }
        }

        #endregion
    }
}
