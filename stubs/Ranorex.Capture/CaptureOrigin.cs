// Stand-in for the native text-capture bridge (not in the tree): where a captured rectangle was drawn from.
namespace Ranorex.Core.Capture
{
    public enum CaptureOrigin
    {
        Gdi,
        Ui
    }
}
