using Interop.SAPFEWSELib;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Represent an APO grid column.
	/// </summary>
	public class SapApoGridColumnFlavorElement : SapFlavorElement
	{
		/// <summary>
		/// Creates a new instance of <see cref="SapApoGridColumnFlavorElement"/>.
		/// </summary>
		/// <param name="apoGrid">The APO <see cref="GuiVComponent">GUI component</see>.</param>
		/// <param name="i">The index.</param>
		/// <param name="sfe">The <see cref="SapFlavorElement"/>.</param>
		public SapApoGridColumnFlavorElement(GuiVComponent apoGrid, int i, SapFlavorElement sfe) : base(apoGrid, sfe)
		{

		}
	}
}
