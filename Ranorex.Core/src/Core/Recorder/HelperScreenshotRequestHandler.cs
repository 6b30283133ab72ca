using System.Drawing;

namespace Ranorex.Core.Recorder
{
	/// <summary>Handler that creates a helper screenshot of the specified element</summary>
	public delegate Image HelperScreenshotRequestHandler(Element element, Point? position, Color borderColor);
}
