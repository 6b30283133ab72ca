/*
 * Holds an item index and a sub-item index as one serializable pair. The parameterless constructor
 * sets both to -1.
 */
using System;

namespace Ranorex.Plugin.WinForms
{
    [Serializable]
    internal sealed class IndexStore
    {
        public int ItemIndex, SubItemIndex;

        public IndexStore() : this(-1, -1)
        {
            // Empty
        }

        public IndexStore(int itemIndex, int subItemIndex)
        {
            ItemIndex = itemIndex;
            SubItemIndex = subItemIndex;
        }
    }
}
