/*
 * Test-run node without children: cloning copies only the base fields, and each child query
 * returns a new empty list.
 */
using System.Collections.Generic;

namespace Ranorex.Contracts.Integrations.Studio.Types
{
    internal sealed class RxTestRun : RxBaseType
    {
        public override RxBaseType Clone()
        {
            return base.CloneBaseTypeFieldsTo(new RxTestRun { });
        }

        protected override void AddChildImpl(RxBaseType child) => throw new System.NotImplementedException("Not needed at the moment");

        protected override IEnumerable<RxBaseType> GetChildrenImpl() => new List<RxBaseType>();
    }
}
