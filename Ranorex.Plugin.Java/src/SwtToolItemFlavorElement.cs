using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Flavor element of toolbar items.
	/// </summary>
	public class SwtToolItemFlavorElement : JavaBaseFlavorElement
	{
		private readonly int index;

		internal SwtToolItemFlavorElement(JavaObjectWrapper jow, string[] clazzes,
			FlavorElement containerFlavorElement, FlavorElement rootContainerFlavorElement, int index) : base(
			jow.WithLineage(clazzes), containerFlavorElement, rootContainerFlavorElement)
		{
			this.index = index;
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
		public override bool IsClientRectangle { get { return true; } }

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
					Rectangle rectangle = CalcItemRect();
					// An empty parsed rectangle, including a malformed bounds string, means not
					// visible.
					return !rectangle.IsEmpty;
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
			// The style bits are tested in a fixed order and the first match wins. A style with
			// several of these bits set gets the role of the earliest one, so reordering changes
			// roles.
			int style = jow.Invoke<int>("getStyle");
			if ((style & 0x0008) > 0)
				role = Role.Button;
			else if ((style & 0x0020) > 0)
				role = Role.CheckBox;
			else if ((style & 0x0010) > 0)
				role = Role.RadioButton;
			else if ((style & 0x0002) > 0)
				role = Role.Separator;
			else if ((style & 0x0004) > 0)
				role = Role.Button;
			else role = Role.Unknown;
			// The capabilities are the same for every role, so the javaitem and javaelement
			// attribute branches always apply.
			capabilities = new string[] { "javaelement", "javaitem" };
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
				return SwtFlavorElement.GetTextOrToolTip(jow);
			if (name == "index")
				return index;
			if (name == "checked")
				return jow.Invoke<bool>("getSelection");
			// Only checked and unchecked are reported; no indeterminate state is produced.
			if (name == "checkstate")
				return jow.Invoke<bool>("getSelection") ? CheckState.Checked : CheckState.Unchecked;
			if (name == "pressed")
				return false;
			if (name == "image")
				return null;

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
					if (elName != null)
						return elName;
				}
			}

			return base.GetAttributeValue(element, name);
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
				// "select" sets the item's own selection to true. It never clears it.
				jow.Invoke<object>("setSelection", true);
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

		private Rectangle CalcItemRect()
		{
			// The bounds are returned unshifted, matching IsClientRectangle being true for this
			// class.
			return SwtUtil.ParseRect(jow.Invoke<JavaObjectWrapper>("getBounds").ToString());
		}
	}
}
