using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Flavor element of table cells.
	/// </summary>
	public class SwtTableHeaderCellFlavorElement : FlavorElement
	{
		private readonly int colIndex;
		private readonly SwtFlavorElement tableParent;

		internal SwtTableHeaderCellFlavorElement(JavaObjectWrapper jow, SwtFlavorElement tableParent, int colIndex) : base("java")
		{
			this.colIndex = colIndex;
			this.tableParent = tableParent;
		}

		/// <summary>
		/// Rectangle of the element.
		/// </summary>
		public override Rectangle ElementRectangle
		{
			get
			{
				// Any failure of the remote calls, such as a disposed table or an out-of-range
				// column, yields an empty rectangle instead of an exception.
				try
				{
					return CalcItemRect();
				}
				catch (Exception)
				{
					return Rectangle.Empty;
				}
			}
		}

		/// <summary>
		/// Returns true, if <see cref="ElementRectangle"/> is relative
		/// to the client rectangle; false if it is a screen rectangle.
		/// </summary>
		public override bool IsClientRectangle { get { return false; } }

		/// <summary>
		/// Element enabled
		/// </summary>
		public override bool Enabled
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Element contains the input focus.
		/// </summary>
		public override bool HasFocus
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Indicates whether the element is still valid.
		/// It might have be removed or moved to another place.
		/// </summary>
		public override bool Valid
		{
			get
			{
				// A header cell has no object of its own, so its validity follows the owning
				// table.
				try
				{
					return (bool) tableParent.jow.InvokeGetSpecialProperty("valid")[0];
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Single element visibility check.
		/// </summary>
		public override bool Visible
		{
			get
			{
				try
				{
					Rectangle rectangle = CalcItemRect();
					// A zero header height counts as invisible, so tables with hidden headers
					// report no visible header cells.
					return !rectangle.IsEmpty && rectangle.Height > 0;
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Indicated whether the element wants to be filtered out, it's parent
		/// has to filter it out, or its children want to know their geometric
		/// relation to this object.
		/// </summary>
		public override bool ForceGeometricSearchAll { get { return false; } }

		internal SwtFlavorElement TreeParent
		{
			get { return tableParent; }
		}

		/// <summary>
		/// Returns the role and extra capabilities this element has.
		/// </summary>
		/// <param name="parent">The parent element.</param>
		/// <param name="role">The element's role.</param>
		/// <param name="capabilities">The element's extra capabilities array.</param>
		/// <param name="preferredCap">Define a preferred capability, that the
		/// generated XPath will use (make sure that all elements' flavor elements
		/// implement the capability, otherwise search will fail).</param>
		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities,
			out string preferredCap)
		{
			role = Role.Cell;
			capabilities = new string[0];
			preferredCap = null;
		}

		/// <summary>
		/// Ensures, that the current Ranorex <see cref="Element"/> is visible
		/// by scrolling its parent
		/// </summary>
		public override bool EnsureVisible()
		{
			return false;
		}

		/// <summary>
		/// Sets the focus on the Ranorex <see cref="Element"/>.
		/// </summary>
		public override void Focus()
		{
		}

		/// <summary>
		/// Gets an <see cref="Element"/>'s attribute value.
		/// </summary>
		/// <param name="element">The Ranorex <see cref="Element"/>.</param>
		/// <param name="name">The attribute's name.</param>
		public override object GetAttributeValue(Element element, string name)
		{
			if (name == "text")
			{
				// The text is read live from the column on each request. An invalid colIndex
				// throws from here to the caller.
				JavaObjectWrapper colItem = tableParent.jow.Invoke<JavaObjectWrapper>("getColumn", colIndex);
				return colItem.Invoke<string>("getText");
			}
			// A header has no row, so -1 marks it apart from data cells.
			if (name == "rowindex")
				return -1;
			if (name == "columnindex")
				return colIndex;
			if (name == "isheader")
				return true;
			if (name == "selected")
				return false;
			if (name == "image")
				return null;

			// Unknown names give null; this class does not fall back to a base implementation.
			return null;
		}

		public override void SetAttributeValue(Element element, string name, object value)
		{
			throw new NotSupportedException("The operation is not supported.");
		}

		public override object InvokeAction(Element element, string name, object[] args)
		{
			throw new NotSupportedException("The operation is not supported.");
		}

		/// <summary>
		/// Gets the child lineage of elements from the given point.
		/// </summary>
		/// <param name="screenLocation">The point in screen coordinates</param>
		/// <param name="refineMode">Indicates, whether the caller has to do some additional
		/// refinement work after this method has returned, or does not have to refine the
		/// found children because this <see cref="FlavorElement"/>'s implementation has done
		/// it already. Indicating that the caller must do further refinement work is
		/// necessary when flavors present children in their sub-nodes that are not actually
		/// child <see cref="Element"/>s. For example do HTML and SWT flavors present owner
		/// elements as sub-nodes.</param>
		/// <returns>
		/// An ordered list of <see cref="Element"/>s starting with the child found on index 0.<br/>
		/// This method can return <c>null</c> if <paramref name="refineMode"/> is set to
		/// <see cref="FindRefineMode.NoChildren"/>.
		/// </returns>
		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation,
			out FindRefineMode refineMode)
		{
			refineMode = FindRefineMode.None;
			return new LinkedList<FlavorElement>();
		}

		protected override object[] GetRuntimeTokenValues()
		{
			// The token is keyed by the table's object id and the column, because the header cell
			// has no Java object of its own.
			return new object[]{"cell", tableParent.jow.ObjectId, colIndex};
		}
		
		private Rectangle CalcItemRect()
		{
			// Starts from the table's client area in screen coordinates, then walks right across
			// every column before this one. Columns 0 and 1 at 80 and 120 wide put column 2 at
			// client X + 200.
			Rectangle rect = SwtUtil.ParseRect(tableParent.jow.Invoke<JavaObjectWrapper>("getClientArea").ToString());
			rect.Offset(tableParent.ClientScreenRectangle.Location);

			// Each earlier column costs one remote call, so the cost grows with the column index.
			// A colIndex of 0 skips the loop.
			for (int i = 0; i < colIndex; i++)
			{
				JavaObjectWrapper colItem = tableParent.jow.Invoke<JavaObjectWrapper>("getColumn", i);
				rect.Offset(colItem.Invoke<int>("getWidth"), 0);
			}

			// The width comes from the column itself and the height from the table's header
			// height. The cell's height is therefore the header strip, not a row.
			JavaObjectWrapper item = tableParent.jow.Invoke<JavaObjectWrapper>("getColumn", colIndex);
			rect.Width = item.Invoke<int>("getWidth");
			rect.Height = tableParent.jow.Invoke<int>("getHeaderHeight");

			return rect;
		}
	}
}
