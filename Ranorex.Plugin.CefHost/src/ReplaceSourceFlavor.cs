namespace Ranorex.Plugin.CefHost
{
    /// <summary>
    /// The flavor of the window element that a CEF document replaces.
    /// </summary>
    public enum ReplaceSourceFlavor
    {
        Win32,
        WinForms,
        Wpf,
        Java
    }
}
