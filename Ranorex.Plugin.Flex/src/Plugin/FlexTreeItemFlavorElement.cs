/*
 * A Flex list item that acts as a tree item. It reads and sets its expanded state through
 * data-property calls and can fetch its child items as an XML document.
 */
using Ranorex.Core;
using Ranorex.Core.Testing;
using Ranorex.Core.WinApi;
using Ranorex.Plugin;

namespace Ranorex.Plugin
{
	public class FlexTreeItemFlavorElement : FlexListItemFlavorElement
	{
		internal FlexTreeItemFlavorElement(IFlashInvoker swf, Ranorex.Libs.Xml.XmlNode uiNode, FlavorElement containerFlavorElement,
										   FlavorElement rootContainerFlavorElement)
			: base(swf, uiNode, containerFlavorElement, rootContainerFlavorElement)
		{
		}

		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			role = Role.TreeItem;
			preferredCap = "treeitem";
			capabilities = new string[] {
				"flexdataitem",
			};
		}

		public override object GetAttributeValue(Element element, string name)
		{
			if (name == "expanded")
			{
				// The player returns EXPANDED as text, and only the exact string "true" counts, so
				// "True" or null give false.
				return ((string)InvokeGetDataProperty(containerId, rxId,
													  "EXPANDED")) == "true";
			}

			// Every tree item reports itself as expandable, whether or not it has children.
			if (name == "expandable")
			{
				return true;
			}

			return base.GetAttributeValue(element, name);
		}

		public override void SetAttributeValue(Element element, string name, object value)
		{
			// A value that is not a bool fails the assertion. For example, true is sent as
			// "<true/>". Other names are not handled here.
			if (name == "expanded")
			{
				AssertArgumentType(typeof(bool), value);
				InvokeSetDataProperty(containerId, rxId,
									  "EXPANDED",
									  ((bool)value) ? "<true/>" : "<false/>");
			}
		}

		internal Ranorex.Libs.Xml.XmlDoc GetTreeItemChildren()
		{
			// Returns null when the renderer property yields nothing. Otherwise the fragment is
			// wrapped in a single root so that several sibling nodes parse as one document.
			string childrenDoc = (string)InvokeGetDataProperty(containerId, rxId,
															   "RXTREEITEMRENDERER");

			if (childrenDoc == null)
			{
				return null;
			}

			return Ranorex.Libs.Xml.XmlDoc.CreateFromString("<data>" + childrenDoc + "</data>", false);
		}
	}
}
