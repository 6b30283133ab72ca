using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Testing;
using Ranorex.Core.Repository;
using Ranorex.Libs.Xml;

namespace Ranorex.Plugin
{
	/// <summary>
	/// A Flex menu item flavor element.
	/// </summary>
	public class FlexMenuItemFlavorElement: FlexListItemFlavorElement
	{
		internal FlexMenuItemFlavorElement(IFlashInvoker swf, XmlNode uiNode, FlavorElement containerFlavorElement, FlavorElement rootContainerFlavorElement)
			: base(swf, uiNode, containerFlavorElement, rootContainerFlavorElement)
		{
		}
		
		/// <summary>
		/// Gets the capabilities of the item.
		/// </summary>
		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			role = Role.MenuItem;
			preferredCap = "menuitem";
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
				case "text":
					return InvokeGetDataProperty(containerId, rxId, "LABEL");
				case "checked":
					return InvokeGetDataProperty(containerId, rxId, "TOGGLED") == "true";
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
			if (name == "checked")
			{
				AssertArgumentType(typeof(bool), value);
				InvokeSetDataProperty(containerId, rxId, "TOGGLED", ((bool)value)?"<true/>":"<false/>");
			}
			base.SetAttributeValue(element, name, value);		
		}
	}
}
