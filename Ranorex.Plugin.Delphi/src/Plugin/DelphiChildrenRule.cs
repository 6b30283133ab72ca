/*
 * Glue rule that asks the injector proxy for a Delphi element's children and adds one Delphi
 * flavor element per child, each created with the parent's invoke window and proxy and linked to
 * the parent.
 */
using Ranorex.Core;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Creates the child elements of Delphi elements from the children the injector reports.
    /// </summary>
    public class DelphiChildrenRule : LineageGlueRule
    {
        internal const string RuleName = "delphi_children";

        public DelphiChildrenRule()
            : base(RuleName, "Creates the child elements of Delphi elements.",
                   DelphiFlavor.Instance.Name, DelphiFlavor.Instance.Name, Action.Create)
        {
        }

        public override void Execute(GlueRuleExecutionState state)
        {
            var parent = state.SourceFlavorElement as DelphiFlavorElement;
            if (parent == null)
                return;

            var options = FetchOptionsFactory.Get(parent, parent.DelphiElement);
            var children = parent.Proxy.GetChildren(parent.InvokeHwnd, parent.RemoteObjPtr, options);
            // A failed call or a null list adds no children, so the element just appears
            // childless.
            if (children.HasError || children.Value == null)
                return;

            foreach (var child in children.Value)
            {
                // Children inherit the parent's invoke window and proxy, so nested children are
                // fetched through the same channel.
                state.AddElement(DelphiFlavorElement.CreateFlavorElement(parent.InvokeHwnd, child, parent.Proxy, parent));
            }
        }
    }
}
