/*
 * Contract for computing a window id and exposing a tab id.
 */
namespace Ranorex.Plugin
{
	public interface IWebDocumentFlavorElement
	{
		int CalcWindowId();

		int TabId { get; }
	}
}
