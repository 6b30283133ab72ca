using System;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Testing;
using Ranorex.Core.Repository;
using Ranorex.Libs.Xml;

namespace Ranorex.Plugin
{
	/// <summary>
	/// A Flex DataGrid column flavor element.
	/// </summary>
	public class FlexGridColumnFlavorElement : FlexListItemFlavorElement
	{
		readonly int index;
		
		internal FlexGridColumnFlavorElement(IFlashInvoker swf, XmlNode uiNode, FlavorElement containerFlavorElement, int index, FlavorElement rootContainerFlavorElement)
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
				try
				{
					return GetColClientCoordinates();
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
				return (InvokeGetColDataProperty(containerId, index, "VISIBLE") == "true" && GetColClientCoordinates() != System.Drawing.Rectangle.Empty);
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
			role = Role.Column;
			preferredCap = "column";
			capabilities = new string[]{};
		}
		
		/// <summary>
		/// Gets the value of an attribute.
		/// </summary>
		/// <param name="name">Name of the attribute.</param>
		/// <returns>Attribute value.</returns>
		public override object GetAttributeValue(Element element, string name)
		{
			return name switch {
			    "text" => InvokeGetProperty(rxId, "headerText"),
			    "index" => index,
			    _ => base.GetAttributeValue(element, name),
			};
		}
		
		internal System.Drawing.Rectangle GetColClientCoordinates()
		{
			return ParseRectangle(InvokeGetColDataProperty(containerId, index, "RXRECT"));
		}
	}
}
