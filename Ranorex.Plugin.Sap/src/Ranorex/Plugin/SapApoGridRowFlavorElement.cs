using Interop.SAPFEWSELib;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Represent an APO grid row.
	/// </summary>
	public class SapApoGridRowFlavorElement : SapFlavorElement
	{
		/// <summary>
		/// Creates a new instance of <see cref="SapApoGridRowFlavorElement"/>.
		/// </summary>
		/// <param name="apoGrid">The APO <see cref="GuiVComponent">GUI component</see>.</param>
		/// <param name="i">The row index.</param>
		/// <param name="sfe">The <see cref="SapFlavorElement"/> representing the row.</param>
		public SapApoGridRowFlavorElement(GuiVComponent apoGrid, int i, SapFlavorElement sfe) : base(apoGrid, sfe)
		{

		}
	}
}
