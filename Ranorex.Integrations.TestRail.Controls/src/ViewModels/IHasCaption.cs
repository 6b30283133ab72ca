/*
 * Declares a read-only caption text, which IHaveChildren extends for tree nodes.
 */
namespace Ranorex.Integrations.TestRail.Controls.ViewModels
{
    internal interface IHasCaption
    {
        string Caption { get; }
    }
}
