using System;

namespace Ranorex.Plugin.Wpf.Core.Collections
{
    /// <summary>
    /// What a tree walk does with a node, by the number of its children: take it, descend to its children, or both.
    /// </summary>
    [Flags]
    internal enum NodeOperations
    {
        None = 0,
        TakeIfNoChild = 1,
        TakeIfSingleChild = 2,
        TakeIfMultipleChildren = 4,
        DescendIfSingleChild = 8,
        DescendIfMultipleChildren = 16,
        TakeAndDescend = TakeIfNoChild | TakeIfSingleChild | TakeIfMultipleChildren | DescendIfSingleChild | DescendIfMultipleChildren
    }
}
