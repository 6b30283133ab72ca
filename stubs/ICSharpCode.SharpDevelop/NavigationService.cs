// Stand-in of the IDE framework's navigation service (ICSharpCode.SharpDevelop, not served): views log the points the
// user moves to; the back/forward history is the host's menu (not rebuilt), so a point is traced only.
using ICSharpCode.Core;

namespace ICSharpCode.SharpDevelop
{
    public static class NavigationService
    {
        public static void Log(INavigationPoint point)
        {
            if (point != null)
            {
                LoggingService.Trace("[navigation] " + point.FileName + ": " + point.Description);
            }
        }
    }
}
