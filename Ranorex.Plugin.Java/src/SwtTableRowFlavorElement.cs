using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Flavor element of table rows.
	/// </summary>
	public class SwtTableRowFlavorElement : JavaBaseFlavorElement
	{
		private readonly int index;
		private readonly SwtFlavorElement tableParent;

		internal SwtTableRowFlavorElement(JavaObjectWrapper jow, string[] clazzes,
			FlavorElement containerFlavorElement, FlavorElement rootContainerFlavorElement,
			SwtFlavorElement treeParent, int index) : base(jow.WithLineage(clazzes), containerFlavorElement,
			rootContainerFlavorElement)
		{
			this.index = index;
			this.tableParent = treeParent;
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
					return CalcItemRect(false);
				}
				catch (Exception)
				{
					return Rectangle.Empty;
				}
			}
		}

		public int RowIndex
		{
			get { return index; }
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
					Rectangle clientRect = SwtUtil.ParseRect(tableParent.jow.Invoke<JavaObjectWrapper>("getClientArea").ToString());
					// The client area is shrunk by 4 pixels on each side. A row showing only a
					// sliver of at most 4 pixels at an edge therefore counts as not visible.
					clientRect.Inflate(-4, -4);
					clientRect.Intersect(CalcItemRect(true));
					return !clientRect.IsEmpty;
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

		internal SwtFlavorElement TableParent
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
			role = Role.Row;
			capabilities = new string[] { "javaelement", "javaitem" };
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
				// Scrolling is done by the owning table. Any failure is swallowed and reported as
				// false.
				tableParent.jow.InvokeVoid("showItem", jow);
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
				return jow.Invoke<string>("getText");
			if (name == "index")
				return index;
			if (name == "checked")
				return jow.Invoke<bool>("getChecked");
			if (name == "selected")
			{
				// This is a membership test on the table's current selection array. It relies on
				// wrapper equality matching the same Java item.
				JavaObjectWrapper selItem = tableParent.jow.Invoke<JavaObjectWrapper>("getSelection");
				return ((ICollection<JavaObjectWrapper>) selItem.GetArrayItems<JavaObjectWrapper>()).Contains(jow);
			}
			if (name == "image")
				return null;

			// These attributes are only answered when the element carries the matching capability,
			// which GetElementCapabilities always grants here.
			if (element.HasCapability("javaitem"))
			{
				if (name == "expanded")
					return false;
				if (name == "itemid")
					return jow.InvokeGetStringProperty("itemid");
			}
			if (element.HasCapability("javaelement"))
			{
				if (name == "name")
				{
					string elName = jow.InvokeGetStringProperty("name");
					// A null name falls through to the base lookup, not to a null result.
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
			if (name == "checked")
			{
				AssertArgumentType(typeof(bool), value);
				jow.InvokeVoid("setChecked", value);
			}
			else if (name == "selected")
			{
				AssertArgumentType(typeof(bool), value);
				// True adds this row by index, and false passes -1 to setSelection. The "select"
				// action differs: it replaces the selection with this item.
				if ((bool) value)
					tableParent.jow.InvokeVoid("select", index);
				else
					tableParent.jow.InvokeVoid("setSelection", -1);
			}
			else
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
				tableParent.jow.Invoke<object>("setSelection", jow);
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
		
		private Rectangle CalcItemRect(bool client)
		{
			// Only the vertical position and height come from the item. X and width are replaced
			// by the client area's, so the row always spans the full client width, whatever the
			// column layout.
			Rectangle clientRect = SwtUtil.ParseRect(tableParent.jow.Invoke<JavaObjectWrapper>("getClientArea").ToString());
			Rectangle rect = SwtUtil.ParseRect(jow.Invoke<JavaObjectWrapper>("getBounds").ToString());
			rect.X = clientRect.X;
			rect.Width = clientRect.Width;
			
			// With client set to true the rectangle stays in table client coordinates, which
			// Visible needs to intersect with the client area.
			if (!client)
				rect.Offset(tableParent.ClientScreenRectangle.Location);
			
			return rect;
		}
	}
}
