namespace Ranorex.Plugin.CefHost
{
    /// <summary>
    /// The kind of a <see cref="CefError"/>.
    /// </summary>
    public enum CefErrorType
    {
        Fail,
        NotFound,
        NotStarted,
        NotConnected,
        NoWindow,
        HwndMapEmpty,
        CannotIdentifyWindow
    }
}
