// Stands in for WPF's System.Windows.Interop.HwndSourceHook where the Windows desktop runtime is absent.
namespace System.Windows.Interop
{
    public delegate IntPtr HwndSourceHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled);
}
