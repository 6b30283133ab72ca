namespace Ranorex.Plugin
{
	/// <summary>
	/// Implemented by web document flavor elements
	/// </summary>
	public interface IWebDocumentFlavorElement
	{
		int CalcWindowId();

		int TabId { get; }
	}

	/// <summary>
	/// Implemented by web flavor elements
	/// </summary>
	public interface IWebFlavorElement
	{
		NpPtr ElemId { get; }

		long FrameElementFrameId { get; }
	}
}
