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
	/// A Flex DataGrid cell flavor element.
	/// </summary>
	public class FlexGridCellFlavorElement : FlexListItemFlavorElement
	{
		readonly int colIndex;
		readonly int rowIndex;

		readonly bool isHeader;
		
		internal FlexGridCellFlavorElement(IFlashInvoker swf, XmlNode uiNode, FlavorElement containerFlavorElement, int rowIndex, FlavorElement rootContainerFlavorElement)
			: base(swf, uiNode, containerFlavorElement, rootContainerFlavorElement)
		{
			this.colIndex = int.Parse(uiNode["index"]);
			this.rowIndex = rowIndex;
			this.isHeader = rowIndex == -1;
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
					if (!isHeader && ContainerFlavorElement is FlexGridColumnFlavorElement)
					{
						// Return empty rectangle, because this cell is hidden behind the column.
						return System.Drawing.Rectangle.Empty;
					}
					var rect = GetCellClientCoordinates();
					if (isHeader)
					{
						// For grid header cells, the X component is ignored -> the width of the rect is given relative to the header column.
						rect.X = 0;
					}
					return rect;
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
				if (!isHeader && ContainerFlavorElement is FlexGridColumnFlavorElement)
				{
					// The element is not visible, because it is "hidden" behind the column header -> return false.
					return false;
				}
				return ((isHeader || (base.Visible && GetCellClientCoordinates() != System.Drawing.Rectangle.Empty)) &&
				    		InvokeGetColDataProperty(containerId, colIndex, "VISIBLE") == "true");
			}
		}
		
		/// <summary>
		/// If the item is enabled.
		/// </summary>
		public override bool Valid
		{
			get
			{
				return (isHeader
				         ||
				         base.Valid);
			}
		}
		
		/// <summary>
		/// Gets the capabilities of the item.
		/// </summary>
		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			role = Role.Cell;
			preferredCap = "cell";
			capabilities = new string[] {"flexdataitem"};
		}
		
		/// <summary>
		/// Gets dynamic attributes and actions.
		/// </summary>
		public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes, out IList<ActionDescriptor> actions)
		{
			actions = new List<ActionDescriptor>();
			attributes = new List<AttributeDescriptor>();
			foreach (var expando in InvokeGetCellDataProperty(containerId, rxId, colIndex, "EXPANDO").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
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
					if (!isHeader) 
					{
						return InvokeGetCellDataProperty(containerId, rxId, colIndex, "LABEL");
					}
					else
					{
						return (ContainerFlavorElement as FlexGridColumnFlavorElement).GetAttributeValue(null, "text");
					}
				case "rowindex":
					return rowIndex;
				case "columnindex":
					return colIndex;
				case "isheader":
					return isHeader;
				case "image":
					//Not yet supported:
					return null;
				case "expanded":
				case "expandable":
					//Data items do not have an expanded property.
					return false;
				default:
					if (isHeader && name == "dataitemtype")
					{
						return "String";
					}
					if (element.HasCapability("flexdataitem"))
					{
						EnsureDataItemPropCacheFilled();
						if (flashPropCache.ContainsKey(name))
						{
							return EmptyToNull(InvokeGetCellDataProperty(containerId, rxId, colIndex, flashPropCache[name]));
						}
						else
						{
							return null;
						}
					}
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
			if (element.HasCapability("flexdataitem"))
			{
				AssertArgumentType(typeof(string), value);
				EnsureDataItemPropCacheFilled();
				if (flashPropCache.ContainsKey(name) && (InvokeSetDataProperty(containerId, rxId, flashPropCache[name], HttpUtil.HtmlEncode(value.ToString())) == "<false/>"))
				{
					throw new RanorexException("Failed to set value '" + value + "' to property '" + name + "'.");
				}
			}
		}
		
		/// <summary>
		/// Invokes an action.
		/// </summary>
		/// <param name="name">Name of the action.</param>
		/// <param name="args">Action parameter list.</param>
		/// <remarks>If an action fails it throws an exception.</remarks>
		public override object InvokeAction(Element element, string name, object[] args)
		{
			if (element.HasCapability("flexdataitem"))
			{
				if (name == "getpropertyvalue") 
				{
					AssertArgumentType(typeof(string), args[0], false);	
					return InvokeGetCellDataProperty(containerId, rxId, colIndex, (string)args[0]);
				}
				else if (name == "setpropertyvalue") 
				{
					AssertArgumentTypes(new Type[] { typeof(string), typeof(string) }, args);	
					InvokeSetDataProperty(containerId, rxId, (string)args[0], (string)args[1]);
					return null;
				}
			}
			return null;
		}

        /// <summary>
        /// Ensures that the Element is within the visible area of the viewport.
        /// </summary>
        /// <returns>True if the element is actually within the viewport or can be brought into view.</returns>
		public override bool EnsureVisible()
		{
			base.EnsureVisible();
			InvokeGetCellDataProperty(containerId, rxId, colIndex, "ENSUREVISIBLE");
			return true;
		}
		
		internal XmlDoc GetCellItemChildren()
		{
			var cir = InvokeGetCellDataProperty(containerId, rxId, colIndex, "RXCELLITEMRENDERER");
			if (cir == null) 
				return null;
			return XmlDoc.CreateFromString("<data>" + cir + "</data>", false);
		}
		
		internal System.Drawing.Rectangle GetCellClientCoordinates()
		{
			System.Drawing.Rectangle rect = System.Drawing.Rectangle.Empty;
			if (isHeader)
			{
				if (ContainerFlavorElement is FlexGridColumnFlavorElement)
				{
					rect = ContainerFlavorElement.ElementRectangle;
				}
				try
				{
					var headerHeight = int.Parse(InvokeGetColDataProperty(containerId, colIndex, "HEADERHEIGHT"));
					rect.Height = headerHeight;
				}
				catch(Exception) {}
			}
			else
			{
			    rect = FlexFlavorElement.ParseRectangle(InvokeGetCellDataProperty(containerId, rxId, colIndex, "RXRECT"));
			}
			return rect;
		}
		
		protected override object[] GetRuntimeTokenValues() 
		{
			return new object[]{containerId, "cell", containerId, rxId, colIndex};
		}
		
		void EnsureDataItemPropCacheFilled()
		{
			EnsureDynamicPropertyCacheFilled(() => InvokeGetCellDataProperty(containerId, rxId, colIndex, "EXPANDO").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
		}
	}
}
