using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Flavor element of tree cells.
	/// </summary>
	public class SwtTreeHeaderCellFlavorElement : FlavorElement
	{
		private readonly int colIndex;
		private readonly SwtFlavorElement treeParent;

		internal SwtTreeHeaderCellFlavorElement(JavaObjectWrapper jow, SwtFlavorElement treeParent, int colIndex) : base("java")
		{
			this.colIndex = colIndex;
			this.treeParent = treeParent;
		}

		/// <summary>
		/// Rectangle of the element.
		/// </summary>
		public override Rectangle ElementRectangle
		{
			get
			{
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
				try
				{
					// Validity follows the owning tree, since a header cell has no Java object of
					// its own.
					return (bool) treeParent.jow.InvokeGetSpecialProperty("valid")[0];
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
					// Like the table header, a zero height makes this invisible.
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
			get { return treeParent; }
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
				return treeParent.jow.Invoke<JavaObjectWrapper>("getColumn", colIndex).Invoke<string>("getText");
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

			// Unknown names yield null without consulting a base implementation.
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
			return new object[]{"cell", treeParent.jow.ObjectId, colIndex};
		}
		
		private Rectangle CalcItemRect()
		{
			// Same layout walk as for table headers. The cell X is the client X plus the widths of
			// all earlier columns, and its height is the tree's header height.
			Rectangle rect = SwtUtil.ParseRect(treeParent.jow.Invoke<JavaObjectWrapper>("getClientArea").ToString());
			rect.Offset(treeParent.ClientScreenRectangle.Location);

			for (int i = 0; i < colIndex; i++)
			{
				JavaObjectWrapper colItem = treeParent.jow.Invoke<JavaObjectWrapper>("getColumn", i);
				rect.Offset(colItem.Invoke<int>("getWidth"), 0);
			}

			JavaObjectWrapper item = treeParent.jow.Invoke<JavaObjectWrapper>("getColumn", colIndex);
			rect.Width = item.Invoke<int>("getWidth");
			rect.Height = treeParent.jow.Invoke<int>("getHeaderHeight");

			return rect;
		}
	}
}
