using Interop.SAPFEWSELib;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Represent an APO grid.
	/// </summary>
	public class SapApoGridFlavorElement : SapFlavorElement
	{
		/// <summary>
		/// Creates a new instance of <see cref="SapApoGridFlavorElement"/>.
		/// </summary>
		/// <param name="guiVComponent">The <see cref="GuiVComponent">GUI component</see>.</param>
		/// <param name="sapFlavorElement">The <see cref="SapFlavorElement"/>.</param>
		public SapApoGridFlavorElement(GuiVComponent guiVComponent, SapFlavorElement sapFlavorElement) : base(guiVComponent, sapFlavorElement)
		{
		}
	}
}
