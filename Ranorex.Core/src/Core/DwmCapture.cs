/*
 * Captures a window's image through PrintWindow while desktop composition is on, returning a
 * 32-bit ARGB bitmap, or null when a capture cannot be made. Capture checks the OS version,
 * composition, a display configuration test, window size and process kind. It then renders the
 * window's root ancestor into memory bitmaps and, for a child window, crops the child's area out
 * of the root's image. The display test runs once and its result is cached for later calls. Every
 * GDI object created is released in a finally block.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Ranorex.Core.WinApi;
using Ranorex.Libs.WinApi;
using NLog;

namespace Ranorex.Core
{
    class DwmCapture
    {
        private const int SRCCOPY = 0x00CC0020;
        private const int CAPTUREBLT = 0x40000000;
        private const uint PW_RENDERFULLCONTENT = 2;

        static readonly ILogger logger = LogManager.GetCurrentClassLogger ();
        static readonly bool osOk = Environment.OSVersion.Version >= new Version (6, 0);
        static bool? displayConfigOk = null;

        /// <summary>
        /// When set, adds CAPTUREBLT to the raster operation of the cropping BitBlt; it has no
        /// effect on uncropped captures.
        /// </summary>
        public static bool CaptureLayeredWindows
        {
            get;
            set;
        }

        public static Bitmap Capture(IntPtr hwnd)
        {
            if (!osOk)
                return (null);

            bool enabled = false;
            NativeMethods.DwmIsCompositionEnabled(out enabled);
            if (!enabled)
                return (null);

            // Null means not yet tested; later calls reuse the first result without enumerating
            // devices again.
            if (!displayConfigOk.HasValue)
            {
                displayConfigOk = CheckDisplayConfig (hwnd);
            }
            if (!displayConfigOk.Value)
                return (null);

            RECT rc;
            if (!NativeMethods.GetWindowRect(hwnd, out rc))
                return (null);
            
            if (rc.Width <= 0 || rc.Height <= 0)
                return (null);

            if (rc.Width >= 32000 || rc.Height >= 32000)
                return (null);

            int pid;
            Win32.GetWindowThreadProcessId (hwnd, out pid);
            // A null answer means undecided, and capture proceeds; only a definite true aborts.
            bool? immersive = Win32.IsImmersiveProcess (pid);
            if (immersive.HasValue && immersive.Value)
                return (null);

            int xsrc = 0, ysrc = 0,
                width  = rc.Width, height = rc.Height,
                widthp = rc.Width, heightp = rc.Height;

            var ancestor = NativeMethods.GetAncestor(hwnd, GetAncestorFlags.GetRoot);
            // For a child, the root is rendered and the child's area is cut out. Example: a root
            // at (100,200) sized 800x600 and a child at (110,220) sized 300x200 give xsrc 10, ysrc
            // 20, a 300x200 target and an 800x600 layer.
            if (ancestor != hwnd)
            {
                RECT parentRect;
                if (!NativeMethods.GetWindowRect(ancestor, out parentRect))
                    return (null);

                Rectangle parentRectangle = new Rectangle(parentRect.Left, parentRect.Top, parentRect.Width, parentRect.Height);
                Rectangle childRectangle = new Rectangle(rc.Left, rc.Top, rc.Width, rc.Height);
                Rectangle intersection = parentRectangle;
                intersection.Intersect(childRectangle);
                // A child reaching outside its root would be cropped from beyond the root's image,
                // so it is not captured.
                if (intersection != childRectangle)
                    return (null);

                xsrc = childRectangle.X - parentRectangle.X;
                ysrc = childRectangle.Y - parentRectangle.Y;
                width = rc.Width;
                height = rc.Height;
                widthp = parentRect.Width;
                heightp = parentRect.Height;

                // From here on, hwnd is the root, so GetWindowDC, PrintWindow and the final
                // ReleaseDC all use the same handle.
                hwnd = ancestor;
            }

            var cls = Ranorex.Core.WinApi.Win32.GetClassName(hwnd);
            if(cls.StartsWith("Qt") && cls.Contains("GL"))
            {
               	return (null);
            }

            var hdestDC = NativeMethods.GetWindowDC(hwnd);
            if (hdestDC == IntPtr.Zero)
                return (null);

            var targetMemSrcDC = IntPtr.Zero;
            var phbmp = IntPtr.Zero;
            var phmem = IntPtr.Zero;
            var layerMemSrcDC = IntPtr.Zero;
            var layerbmp = IntPtr.Zero;
            var layerhmem = IntPtr.Zero;
            var oldBitmap = IntPtr.Zero;
            // False when the window matches the root's geometry, so PrintWindow draws straight
            // into the target bitmap.
            var useLayer = xsrc != 0 || ysrc != 0 || width != widthp || heightp != height;

            try
            {
                phmem = NativeMethods.CreateCompatibleDC(hdestDC);
                if (phmem == IntPtr.Zero)
                    return (null);

                phbmp = NativeMethods.CreateCompatibleBitmap(hdestDC, width, height);
                if (phbmp == IntPtr.Zero)
                    return (null);

                // The previous selection is kept so it can be restored before the DC is deleted in
                // finally.
                oldBitmap = NativeMethods.SelectObject(phmem, phbmp);
                var memSrcDC = phmem;

                if (useLayer)
                {
                    layerhmem = NativeMethods.CreateCompatibleDC(hdestDC);
                    if (layerhmem == IntPtr.Zero)
                        return (null);

                    layerbmp = NativeMethods.CreateCompatibleBitmap(hdestDC, widthp, heightp);
                    if (layerbmp == IntPtr.Zero)
                        return (null);

                    targetMemSrcDC = NativeMethods.SelectObject(layerhmem, layerbmp);
                    memSrcDC = layerhmem;
                }

                if (!NativeMethods.PrintWindow(hwnd, memSrcDC, 2))
                    return (null);
                
                // second call required for certain apps to return full screen capture
                if (!NativeMethods.PrintWindow(hwnd, memSrcDC, 2))
                    return (null);

                if (useLayer)
                {
                    if (!NativeMethods.BitBlt(phmem, 0, 0, width, height, layerhmem, xsrc, ysrc, (CaptureLayeredWindows ? CAPTUREBLT : 0) | SRCCOPY))
                        return (null);
                }

                Bitmap bmp = null;

                if (phbmp != IntPtr.Zero)
                {
                    // FromHbitmap copies the GDI bitmap, so phbmp can still be deleted in finally;
                    // the clone fixes the pixel format to 32-bit ARGB.
                    bmp = Image.FromHbitmap(phbmp);
                    var croprect = new Rectangle(0, 0, bmp.Width, bmp.Height);
                    var convertedBmp = bmp.Clone(croprect, PixelFormat.Format32bppArgb);
                    bmp.Dispose();
                    bmp = convertedBmp;
                }

                // Handle DirectOutput content, which can be captured as black image, even
                // if the application is on the primary display and the primary display has
                // its DWM composition on
                if (Imaging.IsAllBlack(bmp))
                {
                    bmp.Dispose();
                    return null;
                }
                return bmp;
            }
            catch (System.OutOfMemoryException)
            {
                return null;
            }
            finally
            {
                // Bitmaps are deselected before deletion, because GDI objects should not be
                // deleted while selected into a DC.
                if (layerhmem != IntPtr.Zero  && targetMemSrcDC != IntPtr.Zero)
                    NativeMethods.SelectObject(layerhmem, targetMemSrcDC);
                NativeMethods.DeleteObject(layerbmp);
                NativeMethods.DeleteDC(layerhmem);
                if (phmem != IntPtr.Zero && oldBitmap != IntPtr.Zero)
                    NativeMethods.SelectObject(phmem, oldBitmap);
                NativeMethods.DeleteObject(phbmp);
                NativeMethods.DeleteDC(phmem);
                NativeMethods.ReleaseDC(hwnd, hdestDC);
            }
        }

        /// <summary>
        /// Returns true only when exactly one distinct adapter key is found among devices attached
        /// to the desktop that are not mirroring drivers; any exception yields false.
        /// </summary>
        static bool CheckDisplayConfig (IntPtr hwnd)
        {
            var devices = new System.Collections.Generic.Dictionary<string, string> ();
            DISPLAY_DEVICE d = new DISPLAY_DEVICE ();
            d.cb = Marshal.SizeOf (d);
            try
            {
                logger.Trace (() => "begin CheckDisplayConfig");
                for (uint id = 0;
                    Win32.EnumDisplayDevices (null, id, ref d, 0);
                    ++id)
                {
                    // The copies let the log message use this iteration's values, since id is
                    // shared by the loop and d is overwritten by each enumeration call.
                    var tmpId = id;
                    var tmpD = d;
                    logger.Trace(() => $"{tmpId}, {tmpD.DeviceName}, {tmpD.DeviceString}, {tmpD.StateFlags}, {tmpD.DeviceID}, {tmpD.DeviceKey}");
                    if ((d.StateFlags & DisplayDeviceStateFlags.AttachedToDesktop) > 0 && 
                        (d.StateFlags & DisplayDeviceStateFlags.MirroringDriver) == 0)
                    {
                        var deviceKey = d.DeviceKey;
                        int pos;
                        // The part after the last backslash is dropped, so keys differing only
                        // there count once; keys without a backslash are not counted.
                        if ((pos = deviceKey.LastIndexOf ('\\')) != -1)
                        {
                            deviceKey = deviceKey.Substring (0, pos);
                            devices[deviceKey] = string.Empty;
                        }
                    }
                    // cb is set again to the structure size before the next enumeration call.
                    d.cb = Marshal.SizeOf (d);
                }
                
                logger.Trace(() => "device filtered count: " + devices.Count);

                return devices.Count == 1;
            }
            catch (Exception e)
            {
                logger.Trace(() => "CheckDisplayConfig exception: " + e);
                return false;
            }
        }


    }
}
