using System;
using System.Windows.Forms;

using Ranorex.Core;
using Ranorex.Plugin.WinForms;
using static Ranorex.Plugin.WinForms.RemotelyInvokedMethods;

using ListViewMethods = Ranorex.Plugin.WinForms.RemotelyInvokedMethods.ListView;

namespace Ranorex.Plugin
{
    /// <summary>WinForms ListView subitem flavor element.</summary>
    public class WinFormsListViewSubItemFlavorElement : WinFormsListViewItemFlavorElement
    {
        /// <summary>
        /// Index of the column in collection order, not display order.
        /// </summary>
        private readonly int subItemIndex;

        /// <summary>
        /// Construct WinFormsListViewSubItemFlavorElement.
        /// </summary>
        /// <param name="listView">ListView for this item.</param>
        /// <param name="itemIndex">Index of this item.</param>
        /// <param name="subItemIndex">Index of this subitem.</param>
        public WinFormsListViewSubItemFlavorElement(WinFormsFlavorElement listView, int itemIndex, int subItemIndex)
            : this(listView, itemIndex, subItemIndex, WinFormsFlavor.name)
        {
        }

        /// <summary>Construct WinFormsListViewSubItemFlavorElement.</summary>
        /// <param name="listView">ListView for this item.</param>
        /// <param name="itemIndex">Index of this item.</param>
        /// <param name="subItemIndex">Index of this subitem.</param>
        /// <param name="flavorName">The name of the flavor.</param>
        public WinFormsListViewSubItemFlavorElement(WinFormsFlavorElement listView, int itemIndex, int subItemIndex, string flavorName)
            : base(listView, itemIndex, flavorName)
        {
            this.subItemIndex = subItemIndex;
        }

        /// <summary>Index of this subitem.</summary>
        public int SubItemIndex { get { return this.subItemIndex; } }

        /// <see cref="FlavorElement.Valid"/>
        public override bool Valid
        {
            get
            {
                int subitemsCount = this.SafeInvokeRemotely<int>(ListViewMethods.ListViewGetColumnsCount, null);
                // Needs the column to exist and the row to be valid; the column count bounds the
                // subitem index.
                return this.subItemIndex < subitemsCount && base.Valid;
            }
        }

		/// <see cref="FlavorElement.GetElementCapabilities"/>
		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			// Cells are always in cell role and have no checkable capability, so the inherited
			// checked read gives null.
			role = Role.Cell;
			capabilities = new string[0];
			preferredCap = null;
		}

		/// <see cref="WinFormsListViewItemFlavorElement.GetAttributeValue"/>
		public override object GetAttributeValue(Element element, string name)
		{
			if(name == "columnindex")
			{
				// Converts the collection index to the display position, so the value matches what
				// the user sees after reordering.
				return this.InvokeRemotely<int>(ListViewMethods.GetColumnDisplayIndex, this.subItemIndex);
			}
			
			if(name == "rowindex")
			{
				// Stated here so "rowindex" is always the item index in a cell, before the base
				// lookup.
				return this.ItemIndex;
			}
			
			if(name == "isheader")
			{
				return false;
			}
			
			return base.GetAttributeValue(element, name);
		}
		
		/// <see cref="WinFormsListViewItemFlavorElement.GetRuntimeTokenValues"/>
		protected override object[] GetRuntimeTokenValues()
		{
			// Cell token extends the item token, e.g. [... , 4, "ListViewItem", 2] for row 4,
			// column 2.
			object[] result = base.GetRuntimeTokenValues();
			Array.Resize(ref result, result.Length + 1);
			result[result.Length - 1] = this.subItemIndex;
			return result;
		}
    }
}
