using System.Collections.Generic;
using Interop.SAPFEWSELib;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Represent an SAP text field.
	/// </summary>
	public class SapCTextFieldFlavorElement : SapFlavorElement
	{
		/// <summary>
		/// Creates a new instance of <see cref="SapCTextFieldFlavorElement"/>.
		/// </summary>
		/// <param name="sapComp">The <see cref="GuiVComponent">GUI component</see>.</param>
		/// <param name="containerFlavorElement">The containing <see cref="SapFlavorElement"/>.</param>
		public SapCTextFieldFlavorElement(GuiVComponent sapComp, SapFlavorElement containerFlavorElement)
			: base(sapComp, containerFlavorElement)
		{
		}

		/// <inheritdoc />
		public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes,
												   out IList<ActionDescriptor> actions)
		{
			base.GetDynamicDescriptors(out attributes, out actions);
			actions.Add(new ActionDescriptor("PressF4", "Press F4"));
		}

		/// <inheritdoc />
		public override object InvokeAction(Element element, string name, object[] args)
		{
			if (name == "pressf4")
			{
                var topLevelElement = element.TopLevelAncestor;
                if (topLevelElement != null)
                    (topLevelElement.FlavorElement as SapWindowFlavorElement).SapWnd.SendVKey(4);
				return null;
			}
			return base.InvokeAction(element, name, args);
		}
	}
}
