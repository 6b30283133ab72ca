using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Testing;
using Ranorex.Core.Repository;
using Ranorex.Libs.Xml;

namespace Ranorex.Plugin
{
	/// <summary>
	/// A Flex object flavor element.
	/// </summary>
	public class FlexObjectFlavorElement : FlexFlavorElement
	{
		readonly string flashInfo;
		readonly System.Version libVersion = new System.Version(1, 0, 0, 0);
		
		internal FlexObjectFlavorElement(XmlNode uiNode, FlavorElement containerFlavorElement, IFlashInvoker swf)
			: base(swf, uiNode, containerFlavorElement, containerFlavorElement)
		{
			this.swf = swf;
			if (uiNode.HasAttribute("rxver"))
			{
				libVersion = new System.Version(uiNode["rxver"]);
			}
			flashInfo = uiNode.Get("flver", "unknown");
		}
		
		/// <summary>
		/// The location and size of the element in client space.
		/// </summary>
		public override System.Drawing.Rectangle ElementRectangle
		{
			get
			{
				System.Drawing.Rectangle ret = ContainerFlavorElement.ElementRectangle;
				/* One pixel is added to clickables of container, because the
				   innerbox is2px smaller that the outerbox in all directions*/
				ret.Offset(-1, -1);
				return ret;
			}
		}	
		
		public override bool IsClientRectangle
		{
			get
			{
				return ContainerFlavorElement.IsClientRectangle;
			}
		}
		
		/// <summary>
		/// If this element is enabled.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				return true;
			}
		}
		
		/// <summary>
		/// If this element has the keyboard-focus.
		/// </summary>
		public override bool HasFocus
		{
			get
			{
				return false;
			}
		}
		
		public override bool Valid
		{
			get
			{
				try
				{
					return (FlexFlavorElement.InvokeGetRoot(swf).ToXmlString() != string.Empty);
				}
				catch(System.Exception error)
				{
					return false;
				}
			}
		}
		
		/// <summary>
		/// Returns true if the element is visible. The rectangle of
		/// this item must not be empty rectangle and also its HtmlElement 
		/// must be successfully found.
		/// </summary>
		public override bool Visible
		{
			get
			{
				return ContainerFlavorElement.Visible;
			}
		}
		
		/// <summary>
		/// Gets the capabilities of the item.
		/// </summary>
		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			role = Role.Container;
			capabilities = new string[] {"flexobject"};
			preferredCap = "flexobject";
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
				case "movie" :
					return swf.GetMovie();
				case "id":
				case "caption" :
					return ContainerFlavorElement.GetAttributeValue(null, "id");
				case "ranorexlibversion":
					return libVersion.ToString(3);
				case "flashversion":
					return flashInfo;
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
			return base.InvokeAction(element, name, args);
		}

        /// <summary>
        /// Ensures that the Element is within the visible area of the viewport.
        /// </summary>
        /// <returns>True if the element is actually within the viewport or can be brought into view.</returns>
		public override bool EnsureVisible()
		{
			// If there is no parent to scroll into view, simply return
			return false;
		}
		
		/// <summary>
		/// Focuses this item.
		/// </summary>
		public override void Focus()
		{
			//Stub to prevent errors
		}
		
		/// <summary>
		/// Gets the FlavorElement which is child of this FlavorElement
		/// and contains the point specified in "Point p". HTMLDocuments
		/// override this method to recursively search all children
		/// for the best matching child.
		/// </summary>
		/// <param name="p">An x-y coordinate relative to this elements location.</param>
		public override System.Collections.Generic.LinkedList<FlavorElement> GetChildLineageFromPoint(System.Drawing.Point screenLocation, 
		                                                                                              out FindRefineMode refineMode)
		{
			refineMode = FindRefineMode.SearchHierarchy;
			return new LinkedList<FlavorElement>();
		}
		
		/// <summary>
		/// Check if the element contains a given point.
		/// </summary>
		/// <param name="p">Point expressed in element coordinates.</param>
		/// <returns>Returns true of the element contains the point.</returns>
		/// <remarks>This function should be overwritten dy flavor implementations.</remarks>
		protected internal override bool HitTest(System.Drawing.Point localPoint)
		{
			return true;
		}
	}
}
