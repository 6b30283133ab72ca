using System;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// The MSAA child rule can convert Msaa elements into the 
	/// parent element.
	/// </summary>
	public class MsaaChildRule : LineageGlueRule
	{
		/// <summary>
		/// Contructor for the MsaaChildRule
		/// </summary>
		public MsaaChildRule()
			: base("msaa_child", "Creates child elements for msaa elements.", MsaaFlavor.name, MsaaFlavor.name, Action.Create)
		{
		}

		/// <summary>
		/// Execute the child rule
		/// </summary>
		/// <param name="state"></param>
		public override void Execute(GlueRuleExecutionState state)
		{
			// Source elements of any other flavor are ignored, so the rule adds nothing for them.
			MsaaFlavorElement flavorElement = state.SourceFlavorElement as MsaaFlavorElement;
			if (flavorElement != null)
			{
				// Each child is added in the order given by Children, so an element with no
				// children adds nothing.
				foreach (MsaaFlavorElement child in flavorElement.Children)
				{
					state.AddElement(child);
				}
			}
		}
	}
}
