/*
 * Represents one item inside a toolbar widget as its own element. The item's location is relative
 * to the containing AWT element, so it is shifted by the container's screen location. Validity is
 * taken from the container. Visibility, label and check state are read from the wrapped Java item
 * object. The role comes from the class name given at construction. "select" and "press" both call
 * activate; every other action and every attribute write throws, and no children are ever
 * reported.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Flavor element for subitems of widgets
	/// </summary>
	public class OraToolbarItemFlavorElement : FlavorElement
	{
		/// <summary>
		/// Containing element; it supplies this item's validity and the screen origin for its
		/// rectangle.
		/// </summary>
		readonly AwtFlavorElement container;
		readonly JavaObjectWrapper itemObject;
		/// <summary>
		/// Class name supplied by the creator; GetElementCapabilities compares it against the
		/// toolbar item classes.
		/// </summary>
		readonly string className;

		internal OraToolbarItemFlavorElement(AwtFlavorElement container, string className, JavaObjectWrapper itemObject)
			: base("java")
		{
			this.container = container;
			this.itemObject = itemObject;
			this.className = className;
		}

		/// <inheritdoc />
		override public bool Valid
		{
			// Only the container is checked; a removed item inside a valid container still counts
			// as valid here.
			get { return container.Valid; }
		}

		/// <inheritdoc />
		override public Rectangle ElementRectangle
		{
			get
			{
				// getLocation is relative to the container. For example, an item at (10,4) sized
				// 24x24 in a container at screen (300,200) yields (310,204,24,24).
				Point location = (Point)itemObject.InvokeGetProperty("getLocation");
				Size size = (Size)itemObject.InvokeGetProperty("getSize");
				Rectangle res = new Rectangle(location, size);
				res.Offset(container.ElementRectangle.Location);
				return res;
			}
		}

		/// <inheritdoc />
		override public bool Enabled
		{
			get { return true; }
		}

		/// <inheritdoc />
		override public bool HasFocus
		{
			get { return false; }
		}

		/// <inheritdoc />
		override public bool IsClientRectangle
		{
			get { return false; }
		}

		/// <inheritdoc />
		override public bool Visible
		{
			get
			{
				try
				{
					// Any failure of the remote call or of the cast is reported as not visible
					// instead of being thrown.
					return (bool)itemObject.InvokeGetProperty("isVisible");
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		/// <inheritdoc />
		override public void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			string itemClassName = itemObject.GetClassName();
			// The first matching branch sets the role. The ToolBarCheck test uses the class name
			// read from the item object, while the other tests use the constructor's className.
			// Names that match nothing get Role.Unknown.
			if (className == "oracle.ewt.toolBar.ToolBarButton")
				role = Role.Button;
			else if (className == "oracle.ewt.toolBar.ToolBarRadio")
				role = Role.RadioButton;
			else if (itemClassName == "oracle.ewt.toolBar.ToolBarCheck")
				role = Role.CheckBox;
			else if (className == "oracle.ewt.toolBar.ToolBarComponentWrapper")
				role = Role.Container;
			else
				role = Role.Unknown;
			// No capabilities are reported, and the preferred capability is the role's name.
			capabilities = new string[] { };
			preferredCap = role.Name;
		}

		/// <inheritdoc />
		override public bool EnsureVisible()
		{
			return false;
		}

		/// <inheritdoc />
		override public object GetAttributeValue(Element element, string name)
		{
			// "text" comes from getLabel and is null if the result is not a string. "checked"
			// comes from getState, "pressed" is always false, and any other name yields null.
			if (name == "text")
				return itemObject.InvokeGetProperty("getLabel") as string;
			if (name == "checked")
				return (bool)itemObject.InvokeGetProperty("getState");
			if (name == "pressed")
				return false;
			return null;
		}

		/// <inheritdoc />
		override public object InvokeAction(Element element, string name, object[] args)
		{
			if (name == "select" || name == "press")
			{
				// "select" and "press" take no arguments; AssertArgumentTypes with an empty type
				// list enforces that before the item is activated.
				FlavorElement.AssertArgumentTypes(new Type[] { }, args);
				itemObject.InvokeMethod("activate");
				return null;
			}
			// Any action name other than "select" or "press" is rejected.
			throw new NotSupportedException("The operation is not supported.");
		}

		/// <inheritdoc />
		override public void SetAttributeValue(Element element, string name, object value)
		{
			throw new NotSupportedException("The operation is not supported.");
		}

		/// <inheritdoc />
		override public LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
		{
			// Point lookup does not descend below this item: it returns an empty lineage with no
			// refinement.
			refineMode = FindRefineMode.None;
			return new LinkedList<FlavorElement>();
		}

		/// <inheritdoc />
		override public void Focus()
		{
		}

		/// <inheritdoc />
		override protected object[] GetRuntimeTokenValues()
		{
			// The runtime token is a fixed tag followed by the wrapped item object.
			return new object[] { "oratbitem", itemObject };
		}
	}
}
