using System.Drawing;

namespace Ranorex.Core.Recorder
{
	/// <summary>Handler that resolves the element at the given location below the specified root</summary>
	public delegate bool FromPointRequestHandler(Element root, Point location, out Element result, out RxPath resultPath);
}
