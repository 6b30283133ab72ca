/*
 * Contract exposing an NpPtr ElemId and a long FrameElementFrameId.
 */
using Ranorex.Plugin.FirefoxIpc;

namespace Ranorex.Plugin
{
	public interface IWebFlavorElement
	{
		NpPtr ElemId { get; }

		long FrameElementFrameId { get; }
	}
}
