// Stand-in for the native text-capture bridge (not in the tree): one captured text or image rectangle.
using Ranorex.Core.Capture;

namespace Ranorex.Plugin.RawText
{
    public sealed class TextRect
    {
        public string Text { get; set; }
        public int Column { get; set; }
        public int Row { get; set; }
        public int TextColor { get; set; }
        public string FontName { get; set; }
        public int FontSize { get; set; }
        public string FontStyle { get; set; }
        public CaptureOrigin Origin { get; set; }
        public string ImageId { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
