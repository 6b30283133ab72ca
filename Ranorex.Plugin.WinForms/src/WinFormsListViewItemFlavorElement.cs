/*
 * Represents one item of a WinForms ListView, identified only by its position, and answers each
 * query by forwarding a remote call through the owning ListView element. Geometry, focus and
 * validity go through SafeInvokeRemotely, while attribute reads, writes and the Select action use
 * InvokeRemotely, which casts the raw result to the requested type. Bounds, visibility, text,
 * image and group calls send an IndexStore built by ToIndexStore, so a subitem instance is sent
 * with its subitem index instead of -1. Selection, checking, focus and Select send only the item
 * index.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;


using Ranorex.Core;
using Ranorex.Plugin.WinForms;
using Ranorex.Plugin.WinForms.ControlTypes;
using static Ranorex.Plugin.WinForms.RemotelyInvokedMethods;

using ListViewMethods = Ranorex.Plugin.WinForms.RemotelyInvokedMethods.ListView;

namespace Ranorex.Plugin
{
	/// <summary>WinForms ListView item flavor element.</summary>
	public class WinFormsListViewItemFlavorElement : FlavorElement
	{
		/// <summary>
		/// Only the position is stored, so each call refers to whatever item sits at that index at
		/// the time of the call.
		/// </summary>
		private readonly WinFormsFlavorElement listView;
		private readonly int itemIndex;

		/// <summary>Construct WinFormsListViewItemFlavorElement.</summary>
		/// <param name="listView">ListView for this item.</param>
		/// <param name="itemIndex">Index of this item.</param>
		public WinFormsListViewItemFlavorElement(WinFormsFlavorElement listView, int itemIndex)
			: this (listView, itemIndex, WinFormsFlavor.name)
		{
		}

		/// <summary>Construct WinFormsListViewItemFlavorElement.</summary>
		/// <param name="listView">ListView for this item.</param>
		/// <param name="itemIndex">Index of this item.</param>
		/// <param name="flavorName">The name of the flavor.</param>
		public WinFormsListViewItemFlavorElement(WinFormsFlavorElement listView, int itemIndex, string flavorName)
			: base(flavorName)
		{
			this.listView = listView;
			this.itemIndex = itemIndex;
		}

		/// <summary>ListView for winformslistviewitem.</summary>
		public WinFormsFlavorElement ListView { get { return this.listView; } }

		/// <summary>Index of this item.</summary>
		public int ItemIndex { get { return this.itemIndex; } }

		/// <see cref="FlavorElement.ElementRectangle"/>
		public override Rectangle ElementRectangle
		{
			get { return this.SafeInvokeRemotely<Rectangle>(ListViewMethods.GetBounds, this.ToIndexStore(this)); }
		}

		/// <see cref="FlavorElement.Enabled"/>
		public override bool Enabled
		{
			get { return listView.Enabled; }
		}

		/// <see cref="FlavorElement.HasFocus"/>
		public override bool HasFocus
		{
			get { return this.SafeInvokeRemotely<bool>(ListViewMethods.HasFocus, this.itemIndex); }
		}

		/// <see cref="FlavorElement.IsClientRectangle"/>
		public override bool IsClientRectangle
		{
			get { return false; }
		}

		/// <see cref="FlavorElement.Valid"/>
		public override bool Valid
		{
			get
			{
				int itemsCount = this.SafeInvokeRemotely<int>(ListViewMethods.ListViewGetItemsCount, null);
				// Only the upper bound is checked: with 3 items, index 2 is valid and index 3 is
				// not.
				return itemIndex < itemsCount;
			}
		}

		/// <see cref="FlavorElement.Visible"/>
		public override bool Visible
		{
			get { return this.SafeInvokeRemotely<bool>(ListViewMethods.IsVisible, this.ToIndexStore(this)); }
		}

		/// <see cref="FlavorElement.Focus"/>
		public override void Focus()
		{
			this.SafeInvokeRemotely<bool>(ListViewMethods.Focus, this.itemIndex);
		}

		/// <see cref="FlavorElement.EnsureVisible"/>
		public override bool EnsureVisible()
		{
			return this.SafeInvokeRemotely<bool>(ListViewMethods.EnsureVisible, this.ToIndexStore(this));
		}

        /// <see cref="FlavorElement.GetElementCapabilities"/>
        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
            // Under a Table parent the item is a Row, which is the role the details rule needs
            // before it adds cells for it; elsewhere it is a ListItem.
            role = (parent.Role == Role.Table) ? Role.Row : Role.ListItem;
			capabilities = new string[]{"checkable"};
			preferredCap = null;
		}

		/// <see cref="FlavorElement.GetDynamicDescriptors"/>
		public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes, out IList<ActionDescriptor> actions)
		{
			// Starts from the base descriptors and appends the two group attributes, whose values
			// GetAttributeValue reads below.
			base.GetDynamicDescriptors(out attributes, out actions);
			attributes.Add(new AttributeDescriptor("GroupName", "The name of the group a list item belongs to.", typeof(string), 0));
			attributes.Add(new AttributeDescriptor("GroupHeader", "The header of the group a list item belongs to.", typeof(string), 0));
		}

		/// <see cref="FlavorElement.GetChildLineageFromPoint"/>
		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
		{
			refineMode = default(FindRefineMode);
			// An empty lineage means a point lookup finds no children below this item.
			return new LinkedList<FlavorElement>();
		}

		/// <see cref="FlavorElement.GetAttributeValue"/>
		public override object GetAttributeValue(Element element, string name)
		{
            Role role = element.Role;
			// "selected" is answered only for ListItem or Row roles; for any other role, such as
			// the Cell role a subitem reports, the name matches nothing below and null is
			// returned.
			if(role == Role.ListItem || role == Role.Row)
			{
				if(name == "selected")
				{
					return this.InvokeRemotely<bool>(ListViewMethods.GetSelected, this.itemIndex);
				}
			}
			
			// "checked" also needs the "checkable" capability, which GetElementCapabilities gives
			// items but the subitem override does not.
			if(name == "checked" && element.HasCapability("checkable"))
			{
				return this.InvokeRemotely<bool>(ListViewMethods.GetChecked, this.itemIndex);
			}

			// Both names return the stored index without a remote call.
			if(name == "index" || name == "rowindex")
			{
				return (object)itemIndex;
			}

			if(name == "text")
			{
				return this.InvokeRemotely<string>(ListViewMethods.GetText, this.ToIndexStore(this));
			}

			if(name == "image")
			{
				return this.InvokeRemotely<Image>(ListViewMethods.GetImage, this.ToIndexStore(this));
			}

			if(name == "groupname")
			{
				return this.InvokeRemotely<string>(ListViewMethods.GetGroupName, this.ToIndexStore(this));
			}

			if(name == "groupheader")
			{
				return this.InvokeRemotely<string>(ListViewMethods.GetGroupHeader, this.ToIndexStore(this));
			}

			return null;
		}
		
		/// <see cref="FlavorElement.SetAttributeValue"/>
		public override void SetAttributeValue(Element element, string name, object value)
		{
			if(name == "selected")
			{
				AssertArgumentType(typeof(bool), value);
				// Selection and check state are sent as a pair of item index and new value rather
				// than as an IndexStore.
				this.InvokeRemotely<bool>(ListViewMethods.SetSelected, new KeyValuePair<int, bool>(itemIndex, (bool)value));
				return;
			}

			if(name == "checked")
			{
				AssertArgumentType(typeof(bool), value);
				this.InvokeRemotely<bool>(ListViewMethods.SetChecked, new KeyValuePair<int, bool>(itemIndex, (bool)value));
				return;
			}

			if(name == "text")
			{
				AssertArgumentType(typeof(string), value);
				// Text is addressed by IndexStore, so on a subitem instance this targets that cell
				// rather than the item.
				this.InvokeRemotely<object>(ListViewMethods.SetText, new KeyValuePair<IndexStore, string>(this.ToIndexStore(this), (string)value));
				return;
			}

			// Any other attribute name is rejected.
			throw new NotSupportedException("The operation is not supported.");
		}

		/// <see cref="FlavorElement.InvokeAction"/>
		public override object InvokeAction(Element element, string name, object[] args)
		{
			if(name == "select")
			{
				// Select takes no arguments, so an empty type array is passed to the argument
				// check.
				AssertArgumentTypes(new Type[0], args);
				this.InvokeRemotely<bool>(ListViewMethods.Select, this.itemIndex);
				return null;
			}
			
			throw new NotSupportedException("The operation is not supported.");
		}

		/// <see cref="FlavorElement.GetRuntimeTokenValues"/>
		protected override object[] GetRuntimeTokenValues()
		{
			object[] result = this.listView.GetRuntimeTokenValuesInternal();
			Array.Resize(ref result, result.Length + 2);
			// Extends the ListView's tokens with the item index and a type marker; tokens [a, b]
			// for item 3 become [a, b, 3, "ListViewItem"], and the subitem subclass appends its
			// subitem index after these.
			result[result.Length - 2] = this.itemIndex;
			result[result.Length - 1] = "ListViewItem";
			return result;
		}

		/// <summary>Calls RemotelyInvokedMethod.</summary>
		/// <typeparam name="T">Return value type.</typeparam>
		/// <param name="deleg">The method we want to remotely invoke.</param>
		/// <param name="inputData">Parameter we want to pass.</param>
		/// <returns>The return value of the method we remotely invoked.</returns>
		protected T InvokeRemotely<T>(RemotelyInvokedDelegate deleg, object inputData)
		{
			// The result is cast to T, so a result of another type throws, and a null result cast
			// to a value type throws too.
			return (T)this.listView.InvokeRemotely(deleg, inputData);
		}

		/// <summary>Calls RemotelyInvokedMethod.</summary>
		/// <typeparam name="T">Return value type.</typeparam>
		/// <param name="deleg">The method we want to remotely invoke.</param>
		/// <param name="inputData">Parameter we want to pass.</param>
		/// <returns>The return value of the method we remotely invoked.</returns>
		protected T SafeInvokeRemotely<T>(RemotelyInvokedDelegate deleg, object inputData)
		{
			return this.listView.SafeInvokeRemotely<T>(deleg, inputData);
		}

		private IndexStore ToIndexStore(WinFormsListViewItemFlavorElement itemFe)
		{
			int item = itemFe.itemIndex;
			// Packs the item index with the subitem index, or -1 for a plain item: item 4 gives
			// (4, -1), while a subitem at item 4, column 2 gives (4, 2).
			int subitem = ((itemFe as WinFormsListViewSubItemFlavorElement) != null) ? ((WinFormsListViewSubItemFlavorElement)itemFe).SubItemIndex : -1;
			return new IndexStore(item, subitem);
		}
	}
}
