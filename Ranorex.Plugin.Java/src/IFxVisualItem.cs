namespace Ranorex.Plugin
{
	/// <summary>
	/// An FX item element (list, table or tree item) that is shown by a visual FX node.
	/// </summary>
	internal interface IFxVisualItem
	{
		/// <summary>
		/// Visual item; null if not visible.
		/// </summary>
		FxFlavorElement VisualItem { get; }
	}
}
