using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Flavor element of tree items.
	/// </summary>
	public class SwtTreeItemFlavorElement : JavaBaseFlavorElement
	{
		private readonly int index;
		private readonly SwtFlavorElement treeParent;

		internal SwtTreeItemFlavorElement(JavaObjectWrapper jow, string[] clazzes,
			FlavorElement containerFlavorElement, FlavorElement rootContainerFlavorElement,
			SwtFlavorElement treeParent, int index) : base(jow.WithLineage(clazzes), containerFlavorElement,
			rootContainerFlavorElement)
		{
			this.index = index;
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
					return CalcItemRect(false);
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
					// The header strip is cut off the top of the client area first. An item
					// scrolled under the header then counts as hidden. After that a 6-pixel margin
					// is removed on each side.
					Rectangle clientRect = SwtUtil.ParseRect(treeParent.jow.Invoke<JavaObjectWrapper>("getClientArea").ToString());
					int headerHeight = treeParent.jow.Invoke<int>("getHeaderHeight");
					clientRect.Y += headerHeight;
					clientRect.Height -= headerHeight;
					clientRect.Inflate(-6, -6);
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
		public override bool ForceGeometricSearchAll { get { return true; } }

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
			role = Role.TreeItem;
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
				return jow.Invoke<string>("getText");
			if (name == "index")
				return index;
			if (name == "checked")
				return jow.Invoke<bool>("getChecked");
			if (name == "selected")
			{
				JavaObjectWrapper selItem = treeParent.jow.Invoke<JavaObjectWrapper>("getSelection");
				return ((ICollection<JavaObjectWrapper>) selItem.GetArrayItems<JavaObjectWrapper>()).Contains(jow);
			}
			if (name == "image")
				return null;

			if (element.HasCapability("javaitem"))
			{
				if (name == "expanded")
					return jow.Invoke<bool>("getExpanded");
				if (name == "itemid")
					return jow.InvokeGetStringProperty("itemid");
			}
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
			if (name == "checked")
			{
				AssertArgumentType(typeof(bool), value);
				jow.InvokeVoid("setChecked", value);
			}
			else if (name == "expanded")
			{
				AssertArgumentType(typeof(bool), value);
				// Expanding acts directly on the item; the owning tree is not involved.
				jow.InvokeVoid("setExpanded", value);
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
			// AllChildren with a null list hands child lookup back to the caller's refinement, as
			// the return contract allows.
			refineMode = FindRefineMode.SearchAll;
			return null;
		}
		
		private Rectangle CalcItemRect(bool client)
		{
			Rectangle rect = SwtUtil.ParseRect(jow.Invoke<JavaObjectWrapper>("getBounds").ToString());
			if (!client) rect.Offset(treeParent.ClientScreenRectangle.Location);

			return rect;
		}
	}
}
