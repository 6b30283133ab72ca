using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Flavor element of tree cells.
	/// </summary>
	public class SwtTreeCellFlavorElement : JavaBaseFlavorElement
	{
		private readonly int colIndex;
		private readonly SwtFlavorElement treeParent;

		internal SwtTreeCellFlavorElement(JavaObjectWrapper jow, string[] clazzes,
			FlavorElement containerFlavorElement, FlavorElement rootContainerFlavorElement, SwtFlavorElement treeParent, int colIndex)
			: base(jow.WithLineage(clazzes), containerFlavorElement, rootContainerFlavorElement)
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
				try
				{
					return !jow.Invoke<bool>("getGrayed");
				}
				catch (Exception)
				{
					return true;
				}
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
					return (bool) jow.InvokeGetSpecialProperty("valid")[0];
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
					Rectangle clientRect = treeParent.ClientScreenRectangle;
					Rectangle rect = CalcItemRect();
					// Here the cell, not the client area, is shrunk by 4 pixels on each side
					// before the intersection. Cells narrower or shorter than 8 pixels are never
					// visible.
					rect.Inflate(-4, -4);
					rect.Intersect(clientRect);

					return !rect.IsEmpty;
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
			capabilities = new string[] { "javaelement" };
			preferredCap = null;
		}

		/// <summary>
		/// Ensures, that the current Ranorex <see cref="Element"/> is visible
		/// by scrolling its parent
		/// </summary>
		public override bool EnsureVisible()
		{
			try
			{
				treeParent.jow.InvokeVoid("showItem", jow);
				return true;
			}
			catch (Exception)
			{
			}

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
				return jow.Invoke<string>("getText", colIndex);
			// The row index is not tracked for tree cells, so -1 is reported.
			if (name == "rowindex")
				return -1;
			if (name == "columnindex")
				return colIndex;
			if (name == "isheader")
				return false;
			if (name == "selected")
			{
				JavaObjectWrapper selItem = treeParent.jow.Invoke<JavaObjectWrapper>("getSelection");
				return ((ICollection<JavaObjectWrapper>) selItem.GetArrayItems<JavaObjectWrapper>()).Contains(jow);
			}
			if (name == "image")
				return null;

			if (element.HasCapability("javaelement"))
			{
				if (name == "name")
				{
					string elName = jow.InvokeGetStringProperty("name");
					if (elName != null)
						return elName;
				}
			}

			return base.GetAttributeValue(element, name);
		}

		/// <summary>
		/// Sets an <see cref="Element"/>'s attribute value.
		/// </summary>
		/// <param name="element">The Ranorex <see cref="Element"/>.</param>
		/// <param name="name">The attribute's name.</param>
		/// <param name="value">The attribute's value.</param>
		public override void SetAttributeValue(Element element, string name, object value)
		{
			base.SetAttributeValue(element, name, value);
		}

		/// <summary>
		/// Invokes a generic action.
		/// </summary>
		/// <param name="element">The Ranorex <see cref="Element"/>.</param>
		/// <param name="name">The action's name.</param>
		/// <param name="args">A list of action parameters.</param>
		/// <returns>The action's result will be returned as this method's return value.</returns>
		public override object InvokeAction(Element element, string name, object[] args)
		{
			if (name == "select")
			{
				// Selection replaces the tree's selection with the item this cell belongs to. The
				// whole row is selected, not one cell.
				treeParent.jow.Invoke<object>("setSelection", jow);
				return null;
			}

			return base.InvokeAction(element, name, args);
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
			// The token pairs the item's object id with the column, so cells of one item stay
			// distinct.
			return new object[]{"cell", jow.ObjectId, colIndex};
		}
		
		private Rectangle CalcItemRect()
		{
			// The bounds are taken for this column of the item, then moved by the tree's client
			// origin into screen coordinates.
			Rectangle rect = SwtUtil.ParseRect(jow.Invoke<JavaObjectWrapper>("getBounds", colIndex).ToString());
			rect.Offset(treeParent.ClientScreenRectangle.Location);

			return rect;
		}
	}
}
