/*
 * Pairs a TestRail item with the kind of change made to it; the static factories are shorthands
 * for a create, update or delete of one item.
 */
using Ranorex.Contracts.Integrations;
using Ranorex.Integrations.TestRail.Core.RestApi.Model;
using static Ranorex.Contracts.Integrations.Change;

namespace Ranorex.Integrations.TestRail.Core.Synchronization {
    sealed class TestRailChange : Change<TestRailItem> {
        public TestRailChange(TestRailItem item, ChangeType op)
            : base(item, op) {}

        public static TestRailChange Create(TestRailItem item) => new(item, ChangeType.Create);
        public static TestRailChange Update(TestRailItem item) => new(item, ChangeType.Update);
        public static TestRailChange Delete(TestRailItem item) => new(item, ChangeType.Delete);
    }
}
