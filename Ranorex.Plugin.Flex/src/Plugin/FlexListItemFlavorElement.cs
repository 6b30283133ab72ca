using System;
using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Testing;
using Ranorex.Core.Repository;
using Ranorex.Libs.Xml;
using Ranorex;

namespace Ranorex.Plugin
{
	/// <summary>
	/// A Flex list item flavor element.
	/// </summary>
	public class FlexListItemFlavorElement : FlexFlavorElement
	{
		internal readonly long containerId;
		
		internal FlexListItemFlavorElement(IFlashInvoker swf, XmlNode uiNode, FlavorElement containerFlavorElement, FlavorElement rootContainerFlavorElement)
			: base(swf, uiNode, containerFlavorElement, rootContainerFlavorElement)
		{
			containerId = long.Parse(uiNode["contid"]);
		}
		
		/// <summary>
		/// The location and size of the element in client space.
		/// </summary>
		public override System.Drawing.Rectangle ElementRectangle
		{
			get
			{
				try
				{
					System.Drawing.Rectangle ownRect = GetItemClientCoordinates();
					if (ContainerFlavorElement is FlexTreeItemFlavorElement)
					{
						//For tree items, the element rectangle is relative to its parent element:
						System.Drawing.Rectangle parentRect = (ContainerFlavorElement as FlexTreeItemFlavorElement).GetItemClientCoordinates();
						ownRect.Offset(-parentRect.Left, -parentRect.Top);
					}
					return ownRect;
				}
				catch(Exception) {return System.Drawing.Rectangle.Empty;}
			}
		}	
		
		/// <summary>
		/// If this element is visible.
		/// </summary>
		public override bool IsClientRectangle
		{
			get
			{
				return true;
			}
		}	
		
		/// <summary>
		/// Returns true if the element is visible. The rectangle of this item must not be empty rectangle
		/// and also its flash representation must be visible.
		/// </summary>
		public override bool Visible
		{
			get
			{
				try
				{
					var asd = GetItemClientCoordinates();
					if ((asd.Width==0) && (asd.Height==0) && !(this is FlexTreeItemFlavorElement))
					{
						return false;
					}
					// Some list & tree items actually are visible with an empty client area, so we cannot decide based
					// on the rectangle. 
					return 
			    		(InvokeGetDataProperty(containerId, rxId, "VISIBLE") == "true");
				}
				catch(Exception) {return false;}
			}
		}
		
		/// <summary>
		/// If the item is enabled.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				return true;
			}
		}
		
		/// <summary>
		/// Gets the capabilities of the item.
		/// </summary>
		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			role = Role.ListItem;
			preferredCap = "listitem";
			capabilities = new string[] {"flexdataitem"};
		}
		
		/// <summary>
		/// Gets dynamic attributes and actions.
		/// </summary>
		public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes, out IList<ActionDescriptor> actions)
		{
			actions = new List<ActionDescriptor>();
			attributes = new List<AttributeDescriptor>();
			foreach (var expando in InvokeGetDataProperty(containerId, rxId, "EXPANDO").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				attributes.Add(new AttributeDescriptor(expando, "Dynamic flash object property.", typeof(string), 0, false));
			}
		}
		
		/// <summary>
		/// Gets the value of an attribute.
		/// </summary>
		/// <param name="name">Name of the attribute.</param>
		/// <returns>Attribute value.</returns>
		public override object GetAttributeValue(Element element, string name)
		{
			switch (name)
			{
				case "text":
					return InvokeGetDataProperty(containerId, rxId, "LABEL");
				case "selected":
					return InvokeGetDataProperty(containerId, rxId, "SELECTED") == "true";
				case "dataitemtype":
					return flexClass;
				default:
					if (element.HasCapability("flexdataitem"))
					{
						EnsureListItemPropCacheFilled();
						if (flashPropCache.ContainsKey(name))
						{
							return EmptyToNull(InvokeGetDataProperty(containerId, rxId, flashPropCache[name]));
						}
						else
						{
							return null;
						}
					}
					return InvokeGetDataProperty(containerId, rxId, name);
			}
			
		}
		
		/// <summary>
		/// Sets the value of an attribute.
		/// </summary>
		/// <param name="name">Attribute name.</param>
		/// <param name="value">Attribute value.</param>
		public override void SetAttributeValue(Element element, string name, object value)
		{
			if (name == "selected")
			{
				AssertArgumentType(typeof(bool), value);
				InvokeSetListItemSelected(containerId, rxId, (bool)value, false);
				return;
			}
			if (element.HasCapability("flexdataitem"))
			{
				AssertArgumentType(typeof(string), value);
				EnsureListItemPropCacheFilled();
				if (flashPropCache.ContainsKey(name) && (InvokeSetDataProperty(containerId, rxId, flashPropCache[name], HttpUtil.HtmlEncode(value.ToString())) == "<false/>"))
				{
					throw new RanorexException("Failed to set value '" + value + "' to property '" + name + "'.");
				}
				return;
			}
			base.SetAttributeValue(element, name, value);		
		}
		
		/// <summary>
		/// Invokes an action.
		/// </summary>
		/// <param name="name">Name of the action.</param>
		/// <param name="args">Action parameter list.</param>
		/// <remarks>If an action fails it throws an exception.</remarks>
		public override object InvokeAction(Element element, string name, object[] args)
		{
			if (name == "select")
			{
				AssertArgumentTypes(new Type[] {}, args);
				InvokeSetListItemSelected(containerId, rxId, true, true);
				return null;
			}
			if (element.HasCapability("flexdataitem"))
			{
				if (name == "getpropertyvalue")
				{
					AssertArgumentType(typeof(string), args[0], false);
					return InvokeGetDataProperty(containerId, rxId, (string)args[0]);
				}
				else if (name == "setpropertyvalue")
				{
					AssertArgumentTypes(new Type[] { typeof(string), typeof(string) }, args);
					InvokeSetDataProperty(containerId, rxId, (string)args[0], (string)args[1]);
					return null;
				}
			}
			return base.InvokeAction(element, name, args);
		}

        /// <summary>
        /// Ensures that the Element is within the visible area of the viewport.
        /// </summary>
        /// <returns>True if the element is actually within the viewport or can be brought into view.</returns>
		public override bool EnsureVisible()
		{
			return InvokeEnsureItemVisible(containerId, rxId);
		}
		
		internal XmlDoc GetListItemChildren()
		{
			var lir = InvokeGetDataProperty(containerId, rxId, "RXLISTITEMRENDERER");
			if (lir == null) 
				return null;
			return XmlDoc.CreateFromString("<data>" + lir + "</data>", false);
		}
		
		internal System.Drawing.Rectangle GetItemClientCoordinates()
		{
			return ParseRectangle(InvokeGetDataProperty(containerId, rxId, "RXRECT"));
		}
		
		protected internal override bool HitTest(System.Drawing.Point localPoint)
		{
			return true;
		}
		
		protected override object[] GetRuntimeTokenValues() 
		{
			return new object[]{containerId, "listitem", containerId, rxId};
		}
		
		void EnsureListItemPropCacheFilled()
		{
			EnsureDynamicPropertyCacheFilled(() => InvokeGetDataProperty(containerId, rxId, "EXPANDO").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
		}
	}
}
