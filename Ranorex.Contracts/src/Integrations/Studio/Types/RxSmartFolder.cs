/*
 * Smart-folder test suite node whose clone gets its own list holding the same child objects.
 */
namespace Ranorex.Contracts.Integrations.Studio.Types
{
    internal sealed class RxSmartFolder : RxTestSuiteItem
    {
        public override RxBaseType Clone()
        {
            return base.CloneBaseTypeFieldsTo(new RxSmartFolder { ChildItems = ChildItems });
        }
    }
}
