// Stand-in for the native text-capture bridge (it hooks the GDI text calls of a window's process and
// is not in the tree): here no window draws captured text, so the capture is empty.
using System;
using System.Collections.Generic;
using Ranorex.Core;

namespace Ranorex.Plugin.RawText
{
    public static class CaptureText
    {
        public static List<TextRect> CaptureRawText(IntPtr hwnd, out TechnologyLimitation technologyLimitation)
        {
            technologyLimitation = null;
            return new List<TextRect>();
        }

        public static string CaptureString(Element element)
        {
            return null;
        }
    }
}
