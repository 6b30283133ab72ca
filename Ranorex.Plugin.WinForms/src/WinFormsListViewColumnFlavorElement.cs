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
	/// <summary>WinForms ListView column flavor element.</summary>
	public class WinFormsListViewColumnFlavorElement : FlavorElement
	{
		/// <summary>
		/// The column index is in collection order; display position is read remotely when asked
		/// for.
		/// </summary>
		private readonly WinFormsFlavorElement listView;
		private readonly int index;
		private readonly Win32ListViewColumnFlavorElement win32Column;

		/// <summary>Construct WinFormsListViewColumnFlavorElement.</summary>
		/// <param name="listView">ListView for this column.</param>
		/// <param name="index">The index of the column.</param>
		public WinFormsListViewColumnFlavorElement(WinFormsFlavorElement listView, int index)
			: this(listView, index, WinFormsFlavor.name)
		{
		}

		/// <summary>Construct WinFormsListViewColumnFlavorElement.</summary>
		/// <param name="listView">ListView for this column.</param>
		/// <param name="index">The index of the column.</param>
		/// <param name="flavorName">The name of the flavor.</param>
		public WinFormsListViewColumnFlavorElement(WinFormsFlavorElement listView, int index, string flavorName)
			: base(flavorName)
		{
			this.listView = listView;
			this.index = index;
			TechnologyLimitation limit;
			// Bounds, visibility and scrolling come from the native column at the window handle;
			// the reported limitation is discarded.
			this.win32Column = new Win32ListViewColumnFlavorElement(listView.Handle, index, out limit);
		}

		/// <summary>The ListView associated with the column.</summary>
		public WinFormsFlavorElement ListView { get { return this.listView; } }

		/// <summary>The index of the column.</summary>
		public int Index { get { return this.index; } }

		/// <see cref="FlavorElement.ElementRectangle"/>
		public override Rectangle ElementRectangle
		{
			get { return this.win32Column.ElementRectangle; }
		}

		/// <see cref="FlavorElement.IsClientRectangle"/>
		public override bool IsClientRectangle
		{
			get { return win32Column.IsClientRectangle; }
		}

		/// <see cref="FlavorElement.Enabled"/>
		public override bool Enabled
		{
			get { return this.listView.Enabled; }
		}

		/// <see cref="FlavorElement.HasFocus"/>
		public override bool HasFocus
		{
			// Columns never take focus; Focus is left empty to match.
			get { return false; }
		}

		/// <see cref="FlavorElement.Valid"/>
		public override bool Valid
		{
			get
			{
				int columnsCount = this.SafeInvokeRemotely<int>(ListViewMethods.ListViewGetColumnsCount, null);
				// Only the upper bound is checked against the current column count.
				return index < columnsCount;
			}
		}
		
		/// <see cref="FlavorElement.Visible"/>
		public override bool Visible
		{
			get { return this.win32Column.Visible; }
		}

		/// <see cref="FlavorElement.EnsureVisible"/>
		public override bool EnsureVisible()
		{
			return this.win32Column.EnsureVisible();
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
			role = Role.Column;
			capabilities = new string[0];
			preferredCap = null;
		}

		/// <see cref="FlavorElement.GetAttributeValue"/>
		public override object GetAttributeValue(Element element, string name)
		{
			if(name == "index")
			{
				// "index" gives the display position, not the collection index this element is
				// built from.
				return this.InvokeRemotely<int>(ListViewMethods.GetColumnDisplayIndex, this.index);
			}

			if(name == "text")
			{
				return this.InvokeRemotely<string>(ListViewMethods.GetColumnText, this.index);
			}

			// Names other than index and text give null.
			return null;
		}
		
		/// <see cref="FlavorElement.SetAttributeValue"/>
		public override void SetAttributeValue(Element element, string name, object value)
		{
			// Columns are read-only here; every setter and action throws.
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
			// Token is the ListView's tokens plus the column index and a tag, so it differs from
			// the header cell at the same index.
			object[] result = this.listView.GetRuntimeTokenValuesInternal();
			Array.Resize(ref result, result.Length + 2);
			result[result.Length - 2] = this.index;
			result[result.Length - 1] = "ListViewColumn";
			return result;
		}

		/// <summary>Calls RemotelyInvokedMethod.</summary>
		/// <typeparam name="T">Return value type.</typeparam>
		/// <param name="deleg">The method we want to remotely invoke.</param>
		/// <param name="inputData">Parameter we want to pass.</param>
		/// <returns>The return value of the method we remotely invoked.</returns>
		protected T InvokeRemotely<T>(RemotelyInvokedDelegate deleg, object inputData)
		{
			// The plain cast throws if the remote result is not a T.
			return (T)this.listView.InvokeRemotely(deleg, inputData);
		}

		/// <summary>Calls RemotelyInvokedMethod.</summary>
		/// <typeparam name="T">Return value type.</typeparam>
		/// <param name="deleg">The method we want to remotely invoke.</param>
		/// <param name="inputData">Parameter we want to pass.</param>
		/// <returns>The return value of the method we remotely invoked.</returns>
		protected T SafeInvokeRemotely<T>(RemotelyInvokedDelegate deleg, object inputData)
		{
			// Goes through the ListView's safe call, like the item element.
			return this.listView.SafeInvokeRemotely<T>(deleg, inputData);
		}
	}
}
