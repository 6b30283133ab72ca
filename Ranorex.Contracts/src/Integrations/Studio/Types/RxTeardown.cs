/*
 * Teardown test suite node whose clone gets its own list holding the same child objects.
 */
namespace Ranorex.Contracts.Integrations.Studio.Types
{
    internal sealed class RxTeardown : RxTestSuiteItem
    {
        public override RxBaseType Clone() => base.CloneBaseTypeFieldsTo(new RxTeardown { ChildItems = ChildItems });
    }
}
