/*
 * Represents an action inside a Qt menu or menu bar, built from the action's ObjInfo with the menu
 * widget as its container. Geometry, role and visibility come from pseudo-properties that the menu
 * reports for the action id. Text, checked and enabled state are read or written as properties of
 * the action object itself. Menu-specific attributes and the select action are handled only for
 * the MenuItem role; everything else goes to the widget base class.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;
using Ranorex.QtInjector;
using Rectangle = System.Drawing.Rectangle;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Qt Flavor Element
	/// </summary>
	public class QtMenuItemFlavorElement : QtWidgetFlavorElement
	{
		private readonly QtWidgetFlavorElement menu;
		private readonly Int64 actionId;

		internal QtMenuItemFlavorElement(IQtBaseAutomation qtBase, IQtWidgetAutomation qtWidget, FlavorElement container, Win32FlavorElement rootContainer, ObjInfo objInfo)
			: base(qtBase, qtWidget, container, rootContainer, objInfo)
		{
			// The container must be a QtWidgetFlavorElement, otherwise this cast throws.
			menu = (QtWidgetFlavorElement)container;
			actionId = objInfo.Id;
		}

		/// <inheritdoc />
		public override Rectangle ElementRectangle
		{
			get
			{
				Rectangle bounds;
				try
				{
					var id = actionId;
					// The rectangle is relative to the menu. It is offset by the client area when
					// the menu is a window element, otherwise by the menu's element rectangle.
					bounds = menu.GetWidgetItemProp<Rectangle>("#actionrect", id, -1, -1);
					if (menu is QtWidgetWindowFlavorElement qwwMenu)
					{
						var offset = qwwMenu.ClientAreaScreenRectangle;
						bounds.Offset(offset.Location);
					}
					else
					{
						var offset = menu.ElementRectangle;
						bounds.Offset(offset.Location);
					}
					return bounds;
				}
				catch (Exception)
				{
					return Rectangle.Empty;
				}
			}
		}

		/// <inheritdoc />
		public override bool IsClientRectangle => false;

		/// <inheritdoc />
		public override bool Enabled
		{
			get
			{
				try
				{
					return this.GetProp<bool>("enabled");
				}
				catch (Exception)
				{
					// A failed query reports the item as enabled.
					return true;
				}
			}
		}

		/// <inheritdoc />
		public override bool HasFocus => false;

		/// <inheritdoc />
		public override bool Valid
		{
			get
			{
				try
				{
					return menu.Valid;
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		/// <inheritdoc />
		public override bool Visible
		{
			get
			{
				try
				{
					var bounds = menu.GetWidgetItemProp<Rectangle>("#actionrect", actionId, -1, -1);
					// The action must be visible and occupy a positive width and height in the
					// menu; any failure counts as hidden.
					return this.GetProp<bool>("visible") && bounds.Width > 0 && bounds.Height > 0;
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		/// <inheritdoc />
		public override void GetElementCapabilities(Core.Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			var flags = menu.GetWidgetItemProp<int>("#actionflags", actionId, -1, -1);
			// Flag value 1 makes the item a separator and flag value 2 adds the checkable
			// capability. For example, flags 2 gives a checkable MenuItem and flags 3 a checkable
			// Separator.
			role = ((flags & 1) > 0) ? Role.Separator : Role.MenuItem;
			if ((flags & 2) > 0)
				capabilities = ["qtelement", "checkable"];
			else
				capabilities = ["qtelement"];
			preferredCap = null;
		}

		/// <inheritdoc />
		public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes, out IList<ActionDescriptor> actions)
		{
			base.GetDynamicDescriptors(out attributes, out actions);
			remoteObject.AddDynamicAttributesAndActions(attributes, actions);
		}

		/// <inheritdoc />
		public override object GetAttributeValue(Core.Element element, string name)
		{
			if (element.Role == Role.MenuItem)
			{
				switch (name)
				{
					case "text": return this.GetProp<string>("text");
					case "checked": return this.GetProp<bool>("checked");
				}
			}
			return base.GetAttributeValue(element, name);
		}

		/// <inheritdoc />
		public override object InvokeAction(Core.Element element, string name, object[] args)
		{
			if (element.Role == Role.MenuItem && name == "select")
				return InvokeMeth("trigger()");
			return base.InvokeAction(element, name, args);
		}

		/// <inheritdoc />
		public override void SetAttributeValue(Core.Element element, string name, object value)
		{
			if (element.Role == Role.MenuItem && name == "checked")
			{
				// Only a bool is accepted for checked; other names fall through to the widget base
				// class.
				AssertArgumentType(typeof(bool), value);
				SetProp("checked", (bool)value);
			}
			else
			{
				base.SetAttributeValue(element, name, value);
			}
		}

		/// <inheritdoc />
		public override bool EnsureVisible()
		{
			// Reports success without any call to the process.
			return true;
		}
		
		/// <inheritdoc />
		public override void Focus()
		{
			// not supported (and does not make sense for MenuItems)
		}

		/// <inheritdoc />
		public override System.Collections.Generic.LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
		{
			refineMode = FindRefineMode.None;
			return null;
		}
	}
}
