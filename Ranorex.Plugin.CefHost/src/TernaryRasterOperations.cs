namespace Ranorex.Plugin.CefHost
{
    /// <summary>
    /// Raster operation codes of GDI's BitBlt (dwRop).
    /// </summary>
    internal static class TernaryRasterOperations
    {
        public const int SRCCOPY = 0x00CC0020;
        public const int CAPTUREBLT = 0x40000000;
    }
}
