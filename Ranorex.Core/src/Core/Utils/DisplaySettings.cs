/*
 * Reports the sizes of the attached screens and whether their effective DPIs differ. The
 * resolution text is built once, on the first read of its Value. The DPI check asks each screen's
 * monitor for its DPI through shcore. A screen whose DPI cannot be read is left out of the
 * comparison rather than treated as an error.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Ranorex.Core.Utils
{
    /// <summary>
    /// Facts about the attached screens: their resolutions and whether their DPI scalings differ.
    /// </summary>
    internal static class DisplaySettings
    {
        /// <summary>
        /// Passed as the dpiType of GetDpiForMonitor.
        /// </summary>
        private const int MDT_EFFECTIVE_DPI = 0;

        /// <summary>The resolutions of all screens, e.g. "1920x1080, 2560x1440".</summary>
        public static readonly Lazy<string> ReadableScreenResolution = new Lazy<string>(() =>
            string.Join(", ", Screen.AllScreens.Select(s => s.Bounds.Width + "x" + s.Bounds.Height)));

        /// <summary>Whether the screens use different DPI scalings (Windows 8.1 and later; <c>false</c> if unknown).</summary>
        public static bool AreScalingsDifferent()
        {
            try
            {
                // Zeros from failed reads are dropped; DPIs of 96, 144 give true, while 96, 96, 0
                // give false.
                var dpis = Screen.AllScreens.Select(GetDpi).Where(d => d > 0).Distinct().ToList();
                return dpis.Count > 1;
            }
            catch (Exception)
            {
                // Any failure in the enumeration is reported as equal scalings.
                return false;
            }
        }

        private static uint GetDpi(Screen screen)
        {
            // The center point picks the monitor that this screen shows.
            var center = new POINT { X = screen.Bounds.Left + screen.Bounds.Width / 2, Y = screen.Bounds.Top + screen.Bounds.Height / 2 };
            var monitor = MonitorFromPoint(center, 2 /* MONITOR_DEFAULTTONEAREST */);
            uint dpiX, dpiY;
            try
            {
                // Only a zero (success) result yields the X DPI; any other result gives 0, which
                // the caller ignores.
                return GetDpiForMonitor(monitor, MDT_EFFECTIVE_DPI, out dpiX, out dpiY) == 0 ? dpiX : 0;
            }
            catch (DllNotFoundException)
            {
                // Where shcore or its export is missing, the DPI counts as unknown.
                return 0;
            }
            catch (EntryPointNotFoundException)
            {
                return 0;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromPoint(POINT pt, uint dwFlags);

        [DllImport("shcore.dll")]
        private static extern int GetDpiForMonitor(IntPtr hmonitor, int dpiType, out uint dpiX, out uint dpiY);
    }
}
