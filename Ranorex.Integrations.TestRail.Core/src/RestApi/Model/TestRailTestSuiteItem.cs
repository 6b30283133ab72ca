/*
 * Base for items nested in a suite, giving each a child list that starts empty and is not
 * serialized.
 */
using System.Collections.Generic;

namespace Ranorex.Integrations.TestRail.Core.RestApi.Model
{
    internal abstract class TestRailTestSuiteItem : TestRailItem
    {
        [Newtonsoft.Json.JsonIgnore]
        public IEnumerable<TestRailTestSuiteItem> ChildItems { get; set; } = new List<TestRailTestSuiteItem>();
    }
}
