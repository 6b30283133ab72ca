using System;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Testing;
using Ranorex.Core.Repository;
using Ranorex.Libs.Xml;

namespace Ranorex.Plugin
{
	/// <summary>
	/// A Flex DataGrid row flavor element.
	/// </summary>
	public class FlexGridRowFlavorElement : FlexListItemFlavorElement
	{
		readonly int index;
		
		internal FlexGridRowFlavorElement(IFlashInvoker swf, XmlNode uiNode, FlavorElement containerFlavorElement, int index, FlavorElement rootContainerFlavorElement)
			: base(swf, uiNode, containerFlavorElement, rootContainerFlavorElement)
		{
			this.index = index;
		}
		
		/// <summary>
		/// The location and size of the element in client space.
		/// </summary>
		public override System.Drawing.Rectangle ElementRectangle
		{
			get
			{
				// Some plugins get locations from an accessiblen child element, which might have a larger
				// width than the from flex's perspective actual width of the element. 
				// So we need to handle this case by getting the actual rectangle & comparing.
				var referenceRect = base.ElementRectangle;
				var actualRect = ParseRectangle(InvokeGetProperty(containerId, "RXRECT"));
				if (actualRect.Width > referenceRect.Width) {
					referenceRect.Width = actualRect.Width;
				}
				
				return referenceRect;
			}
		}
		
		internal int Index
		{
			get
			{
				return index;
			}
		}
		
		/// <summary>
		/// Gets the capabilities of the item.
		/// </summary>
		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			role = Role.Row;
			preferredCap = "row";
			capabilities = new string[] {"flexdataitem"};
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
				case "index":
					return index;
				case "expandable":
					return InvokeGetDataProperty(containerId, rxId, "EXPANDABLE") == "true";
				case "expanded":
					return InvokeGetDataProperty(containerId, rxId, "EXPANDED") == "true";
				default :
					return base.GetAttributeValue(element, name);
			}
		}
		
		/// <summary>
		/// Sets the value of an attribute.
		/// </summary>
		/// <param name="name">Attribute name.</param>
		/// <param name="value">Attribute value.</param>
		public override void SetAttributeValue(Element element, string name, object value)
		{
			if (name == "expanded")
			{
				AssertArgumentType(typeof(bool), value);				
				InvokeSetDataProperty(containerId, rxId, "EXPANDED", (bool)value?"<string>true</string>":"<string>false</string>");
				return;
			}
			base.SetAttributeValue(element, name, value);		
		}
	}
}
