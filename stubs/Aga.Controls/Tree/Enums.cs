// Stands in for the TreeViewAdv library (not served): option values of the tree view.
using System;

namespace Aga.Controls.Tree
{
    [Flags]
    public enum GridLineStyle
    {
        None = 0,
        Horizontal = 1,
        Vertical = 2,
        HorizontalAndVertical = 3
    }

    public enum TreeSelectionMode
    {
        Single,
        Multi,
        MultiSameParent
    }

    public enum ImageScaleMode
    {
        Clip,
        Fit,
        ScaleDown,
        ScaleUp,
        AlwaysScale
    }

    public enum NodePosition
    {
        Inside,
        Before,
        After
    }

    public enum DrawSelectionMode
    {
        None,
        Active,
        Inactive,
        FullRowSelect
    }
}
