/*
 * Flex element for a tab: it answers "index" from the value given at construction and accepts
 * every point in hit tests.
 */
using System.Drawing;
using Ranorex.Core;
using Ranorex.Core.Testing;
using Ranorex.Core.WinApi;
using Ranorex.Plugin;

namespace Ranorex.Plugin
{
	public class FlexTabFlavorElement : FlexFlavorElement
	{
		readonly int tabIndex;

		internal FlexTabFlavorElement(IFlashInvoker swf, Ranorex.Libs.Xml.XmlNode uiNode, FlavorElement containerFlavorElement, int tabIndex,
									  FlavorElement rootContainerFlavorElement)
			: base(swf, uiNode, containerFlavorElement, rootContainerFlavorElement)
		{
			this.tabIndex = tabIndex;
		}

		/// <summary>
		/// Answered without calling into the Flash player; every other name goes to the base class.
		/// </summary>
		public override object GetAttributeValue(Element element, string name)
		{
			if (name == "index")
			{
				return tabIndex;
			}

			return base.GetAttributeValue(element, name);
		}

		internal protected override bool HitTest(Point localPoint)
		{
			return true;
		}
	}
}
