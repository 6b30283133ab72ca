namespace Ranorex.Plugin
{
	public partial class FxFlavorElement
	{
		/// <summary>
		/// Whether the node is shown: the agent's visibility of the node (the node and its
		/// ancestors visible, in a showing window) and a non-empty rectangle. With
		/// <paramref name="inContainer"/> the node must also lie, at least in part, within its
		/// container, e.g. a list cell within the list's viewport.
		/// </summary>
		internal bool CalcVisibility(bool inContainer)
		{
			try {
				if (!(bool)jow.InvokeGetSpecialProperty("visible")[0])
					return false;
				var rect = ElementRectangle;
				if (rect.Width == 0 || rect.Height == 0)
					return false;
				return !inContainer || containerFlavorElement == null
					|| containerFlavorElement.ElementRectangle.IntersectsWith(rect);
			}
			catch (System.Exception) {
				return false;
			}
		}
	}
}
