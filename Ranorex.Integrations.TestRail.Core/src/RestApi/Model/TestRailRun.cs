/*
 * Model of a TestRail test run, converted from and to the native TestRun proxy and into a new
 * Ranorex test run item. A run's parent is its plan when it belongs to one, otherwise its project.
 * Runs have no children in the item tree.
 */
using Ranorex.Contracts.Integrations.Studio.Types;
using System.Collections.Generic;

namespace Ranorex.Integrations.TestRail.Core.RestApi.Model
{
    internal sealed class TestRailRun : TestRailItem
    {
        [Newtonsoft.Json.JsonIgnore]
        public new TestRailRunId Id
        {
            get { return base.Id.ToTestRailRunId(); }
            set { base.Id = value; }
        }

        public static TestRailRun FromProxy(TestRun run)
        {
            // Starts as an invalid id so a run with neither a plan nor a project id still gets a
            // non-null parent.
            TestRailId parentId = new TestRailInvalidId();
            // The plan is checked first, so a run carrying both a plan id and a project id is
            // parented to the plan.
            if (run.Plan_id.HasValue)
            {
                parentId = new TestRailPlanId(run.Plan_id.Value);
            }
            else if (run.Project_id.HasValue)
            {
                parentId = new TestRailProjectId(run.Project_id.Value);
            }

            return new TestRailRun()
            {
                Id = new TestRailRunId(run.Id.GetValueOrDefault(-1)),
                Name = run.Name,
                ParentId = parentId
            };
        }

        public TestRun ToNativeTrRun()
        {
            // Id must be set, since its Value is read.
            var proxy = new TestRun
            {
                Id = Id.Value,
                Name = Name
            };

            // Mirrors FromProxy: only the field matching the parent's type is set, and an invalid
            // parent leaves both Plan_id and Project_id unset.
            if (ParentId is TestRailPlanId plan)
            {
                proxy.Plan_id = plan.Value;
            }
            else if (ParentId is TestRailProjectId project)
            {
                proxy.Project_id = project.Value;
            }

            return proxy;
        }

        public override RxBaseType ToNewRxItem()
        {
            // TestRailData holds a reference to this model, not a copy.
            return new RxTestRun()
            {
                Name = Name,
                TestRailData = this
            };
        }

        public override TestRailItem Clone()
        {
            return new TestRailRun()
            {
                IsAutomated = IsAutomated,
                Id = Id,
                Name = Name,
                ParentId = ParentId,
            };
        }

        protected override IEnumerable<TestRailItem> GetChildrenImpl()
        {
            // A new empty list is returned on each call.
            return new List<TestRailItem>();
        }
    }
}
