namespace Ranorex.Integrations.TestRail.Controls.ViewModels
{
    using System.Collections.Generic;

    /// <summary>
    /// A node of the selection tree: its caption, its children and whether it is already in sync.
    /// </summary>
    internal interface IHaveChildren : IHasCaption
    {
        IList<IHaveChildren> Children { get; }

        bool IsInSync { get; }
    }
}
