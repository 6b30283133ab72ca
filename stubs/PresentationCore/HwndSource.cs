// Stands in for WPF's System.Windows.Interop.HwndSource where the Windows desktop runtime is absent:
// no window here is hosted by WPF, so no handle has a source.
namespace System.Windows.Interop
{
    public class HwndSource
    {
        public static HwndSource FromHwnd(IntPtr hwnd)
        {
            return null;
        }

        public void AddHook(HwndSourceHook hook)
        {
        }

        public void RemoveHook(HwndSourceHook hook)
        {
        }
    }
}
