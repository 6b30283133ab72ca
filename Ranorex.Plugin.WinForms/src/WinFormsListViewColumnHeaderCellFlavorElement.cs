using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Ranorex.Core;
using static Ranorex.Plugin.WinForms.RemotelyInvokedMethods;
using Ranorex.Plugin.WinForms;

using ListViewMethods = Ranorex.Plugin.WinForms.RemotelyInvokedMethods.ListView;

namespace Ranorex.Plugin
{
	/// <summary>WinForms ListView column header cell flavor element.</summary>
	public class WinFormsListViewColumnHeaderCellFlavorElement : FlavorElement
	{
		private readonly WinFormsFlavorElement listView;
		private readonly int index;
		/// <summary>
		/// Native header cell gives bounds, visibility and scrolling for this header.
		/// </summary>
		private readonly Win32ListViewCellElement win32Cell;

		/// <summary>Construct WinFormsListViewColumnHeaderCellFlavorElement.</summary>
		/// <param name="listView">ListView for the column header cell.</param>
		/// <param name="index">The index of the column header cell.</param>
		public WinFormsListViewColumnHeaderCellFlavorElement(WinFormsFlavorElement listView, int index)
			: this(listView, index, WinFormsFlavor.name)
		{
		}

		/// <summary>Construct WinFormsListViewColumnHeaderCellFlavorElement.</summary>
		/// <param name="listView">ListView for the column header cell.</param>
		/// <param name="index">The index of the column header cell.</param>
		/// <param name="flavorName">The name of the flavor.</param>
		public WinFormsListViewColumnHeaderCellFlavorElement(WinFormsFlavorElement listView, int index, string flavorName)
			: base(flavorName)
		{
			this.listView = listView;
			this.index = index;
			TechnologyLimitation limit;
			// The true flag and row -1 select the header row of the native control; the limitation
			// is discarded.
			this.win32Cell = new Win32ListViewCellElement(listView.Handle, true, -1, index, out limit);
		}

		/// <summary>ListView for the column header cell.</summary>
		public WinFormsFlavorElement ListView { get { return this.listView; } }

		/// <summary>The index of the column header cell.</summary>
		public int Index { get { return this.index; } }

		/// <see cref="FlavorElement.ElementRectangle"/>
		public override Rectangle ElementRectangle
		{
			get { return this.win32Cell.ElementRectangle; }
		}

		/// <see cref="FlavorElement.IsClientRectangle"/>
		public override bool IsClientRectangle
		{
			get { return win32Cell.IsClientRectangle; }
		}

		/// <see cref="FlavorElement.Enabled"/>
		public override bool Enabled
		{
			get { return this.listView.Enabled; }
		}

		/// <see cref="FlavorElement.HasFocus"/>
		public override bool HasFocus
		{
			// Header cells never take focus; Focus does nothing.
			get { return false; }
		}

		/// <see cref="FlavorElement.Valid"/>
		public override bool Valid
		{
			get
			{
				int columnsCount = this.SafeInvokeRemotely<int>(ListViewMethods.ListViewGetColumnsCount, null);
				// Valid while the column index is below the column count.
				return index < columnsCount;
			}
		}
		
		/// <see cref="FlavorElement.Visible"/>
		public override bool Visible
		{
			get { return this.win32Cell.Visible; }
		}

		/// <see cref="FlavorElement.EnsureVisible"/>
		public override bool EnsureVisible()
		{
			return this.win32Cell.EnsureVisible();
		}

		/// <see cref="FlavorElement.Focus"/>
		public override void Focus()
		{
		}

		/// <see cref="FlavorElement.GetChildLineageFromPoint"/>
		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
		{
			refineMode = default(FindRefineMode);
			return new LinkedList<FlavorElement>();
		}

		/// <see cref="FlavorElement.GetElementCapabilities"/>
		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			// Role is cell, so a header fits in a column's cells next to the data cells.
			role = Role.Cell;
			capabilities = new string[0];
			preferredCap = null;
		}

		/// <see cref="FlavorElement.GetAttributeValue"/>
		public override object GetAttributeValue(Element element, string name)
		{
			if(name == "text")
			{
				return this.InvokeRemotely<string>(ListViewMethods.GetColumnText, this.index);
			}

			if(name == "image")
			{
				return this.InvokeRemotely<Image>(ListViewMethods.GetColumnImage, this.index);
			}

			if(name == "columnindex")
			{
				// Display position, matching the "columnindex" of the data cells in this column.
				return this.InvokeRemotely<int>(ListViewMethods.GetColumnDisplayIndex, this.index);
			}
			
			if(name == "rowindex")
			{
				// -1 marks the header row, outside the item indices of data cells, which start at
				// 0.
				return -1;
			}
			
			if(name == "isheader")
			{
				// Data cells report false for the same name, so this tells a header from a data
				// cell.
				return true;
			}

			// Names other than these give null.
			return null;
		}
		
		/// <see cref="FlavorElement.SetAttributeValue"/>
		public override void SetAttributeValue(Element element, string name, object value)
		{
			// Header cells are read-only here; setters and actions throw.
			throw new NotSupportedException("The operation is not supported.");
		}

		/// <see cref="FlavorElement.InvokeAction"/>
		public override object InvokeAction(Element element, string name, object[] args)
		{
			throw new NotSupportedException("The operation is not supported.");
		}

		/// <see cref="FlavorElement.GetRuntimeTokenValues"/>
		protected override object[] GetRuntimeTokenValues()
		{
			// Same layout as the column token but with its own tag, so the two are told apart.
			object[] result = this.listView.GetRuntimeTokenValuesInternal();
			Array.Resize(ref result, result.Length + 2);
			result[result.Length - 2] = this.index;
			result[result.Length - 1] = "ListViewColumnHeaderCell";
			return result;
		}

		/// <summary>Calls RemotelyInvokedMethod.</summary>
		/// <typeparam name="T">Return value type.</typeparam>
		/// <param name="deleg">The method we want to remotely invoke.</param>
		/// <param name="inputData">Parameter we want to pass.</param>
		/// <returns>The return value of the method we remotely invoked.</returns>
		protected T InvokeRemotely<T>(RemotelyInvokedDelegate deleg, object inputData)
		{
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
	}
}
