using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;
using Ranorex.Core.WinApi;

namespace Ranorex.Plugin
{
	/// <summary>
	/// A column of a native list view in details mode: the width of its header item over the height of the list.
	/// </summary>
	public class Win32ListViewColumnFlavorElement : FlavorElement
	{
		private readonly IntPtr listViewHandle;
		private readonly int index;
		private readonly Win32ListViewCellElement header;

		/// <summary>
		/// Creates the element of a list view column.
		/// </summary>
		/// <param name="listViewHandle">The list view window.</param>
		/// <param name="index">The column index.</param>
		/// <param name="limitation">Set when the list view's process cannot be read.</param>
		public Win32ListViewColumnFlavorElement(IntPtr listViewHandle, int index, out TechnologyLimitation limitation)
			: base(Win32Flavor.name)
		{
			this.listViewHandle = listViewHandle;
			this.index = index;
			this.header = new Win32ListViewCellElement(listViewHandle, true, -1, index, out limitation);
		}

		/// <inheritdoc/>
		public override bool Valid
		{
			get { return header.Valid; }
		}

		/// <inheritdoc/>
		public override Rectangle ElementRectangle
		{
			get
			{
				var headerRect = header.ElementRectangle;
				if (headerRect.IsEmpty)
				{
					return Rectangle.Empty;
				}
				var client = Win32.GetClientScreenRectangle(listViewHandle);
				return Rectangle.FromLTRB(headerRect.Left, headerRect.Top, headerRect.Right, client.Bottom);
			}
		}

		/// <inheritdoc/>
		public override bool IsClientRectangle
		{
			get { return false; }
		}

		/// <inheritdoc/>
		public override bool Visible
		{
			get { return header.Visible; }
		}

		/// <inheritdoc/>
		public override bool HasFocus
		{
			get { return false; }
		}

		/// <inheritdoc/>
		public override bool Enabled
		{
			get { return header.Enabled; }
		}

		/// <inheritdoc/>
		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
		{
			refineMode = FindRefineMode.None;
			return new LinkedList<FlavorElement>();
		}

		/// <inheritdoc/>
		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			role = Role.Column;
			capabilities = new string[0];
			preferredCap = null;
		}

		/// <inheritdoc/>
		public override void Focus()
		{
			header.Focus();
		}

		/// <inheritdoc/>
		public override object GetAttributeValue(Element element, string name)
		{
			return name == "index" ? (object)index : null;
		}

		/// <inheritdoc/>
		public override object InvokeAction(Element element, string name, object[] args)
		{
			throw new NotSupportedException("Action '" + name + "' is not supported by list view columns.");
		}

		/// <inheritdoc/>
		public override void SetAttributeValue(Element element, string name, object value)
		{
			throw new NotSupportedException("Attribute '" + name + "' cannot be set on list view columns.");
		}

		/// <summary>
		/// Scrolls the list view until the column is in view.
		/// </summary>
		public override bool EnsureVisible()
		{
			return header.EnsureVisible();
		}

		/// <inheritdoc/>
		protected override object[] GetRuntimeTokenValues()
		{
			return new object[] { listViewHandle, index, "column" };
		}
	}
}
