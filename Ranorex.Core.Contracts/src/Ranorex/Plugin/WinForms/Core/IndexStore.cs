using System;

namespace Ranorex.Plugin.WinForms.Core
{
	/// <summary>
	/// Addresses a list view item and one of its sub-items; -1 means no sub-item, the whole item.
	/// </summary>
	[Serializable]
	public sealed class IndexStore
	{
		public int ItemIndex, SubItemIndex;

		public IndexStore(int itemIndex, int subItemIndex)
		{
			ItemIndex = itemIndex;
			SubItemIndex = subItemIndex;
		}
	}
}
