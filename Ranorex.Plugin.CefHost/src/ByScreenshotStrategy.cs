/*
 * Pairs Chromium DevTools endpoints with native windows by painting a distinct 2x2 color marker
 * into each unbound tab's page, then reading back the screen pixels at the same spot in each
 * visible unbound window. Map colorizes the endpoints lazily, only once a visible window exists,
 * and retries identification of each window a few times. It removes the injected markers from
 * every colorized tab in a finally block. Screen capture and page injection sit behind two small
 * interfaces that the internal constructor can replace. A window whose captured pixels equal one
 * tab's marker becomes a pair; if no window matches, Map reports NoWindow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Ranorex.Common.Collections;
using Ranorex.Common.Extensions;
using Ranorex.Core;
using Ranorex.Libs;
using Ranorex.Libs.WinApi;
using Ranorex.Plugin.CefHost;
using static Ranorex.Plugin.CefHost.HwndToDomMapper;
using Contract = System.Diagnostics.Contracts.Contract;
using WindowsWindowInfo = System.Collections.Generic.KeyValuePair<Ranorex.Plugin.CefHost.ChromeDebugProtocolClient, Ranorex.Plugin.CefHost.ReplaceWindowInfo>;

namespace Ranorex.Plugin.CefHost
{
    internal sealed class ByScreenshotStrategy : IMapStrategy
    {
        #region Nested Classes

        /// <summary>
        /// Supplies the pixels shown on screen inside a rectangle given in desktop coordinates;
        /// TryIdentifyWindow disposes the returned bitmap.
        /// </summary>
        internal interface IScreenGrabber
        {
            Bitmap GetBitmapFromScreen(Rectangle bounds);
        }
        /// <summary>
        /// Injects the color marker into a tab's document and later removes it; a false return from
        /// the insert leaves that tab out of matching.
        /// </summary>
        internal interface ITabColorizer
        {
            bool TryInsertDocumentColorization(ChromeDebugProtocolClient endpoint, Bitmap color);
            void RemoveDocumentColorization(ChromeDebugProtocolClient endpoint);
        }

        private sealed class DesktopScreenGrabber : IScreenGrabber
        {
            /// <summary>
            /// Copies the desktop area under bounds into a new 32-bit ARGB bitmap of the same size
            /// with BitBlt from the desktop window's device context; CAPTUREBLT also takes in
            /// layered windows drawn over that area.
            /// </summary>
            public Bitmap GetBitmapFromScreen(Rectangle bounds)
            {
                var image = new Bitmap(bounds.Width, bounds.Height, PixelFormat.Format32bppArgb);
                using (var g = Graphics.FromImage(image))
                using (var fromDesktop = Graphics.FromHwnd(NativeMethods.GetDesktopWindow()))
                {
                    NativeMethods.BitBlt(g.GetHdc(),
                        0,
                        0,
                        bounds.Width,
                        bounds.Height,
                        fromDesktop.GetHdc(),
                        bounds.X,
                        bounds.Y,
                        TernaryRasterOperations.SRCCOPY | TernaryRasterOperations.CAPTUREBLT);
                }
                return image;
            }
        }

        private sealed class ChromeTabColorizer : ITabColorizer
        {
            /// <summary>
            /// Builds one script that adds a canvas and an overlay div to the page, both fixed to
            /// the viewport and ignoring pointer events, each carrying the four marker pixels at
            /// MarkerXPos/MarkerYPos, then evaluates it through the endpoint.
            /// </summary>
            public bool TryInsertDocumentColorization(ChromeDebugProtocolClient endpoint, Bitmap color)
            {
                // With no root node the page is not touched and false is returned, so
                // ColorizeUnboundEndpoints skips this tab.
                if (endpoint.GetRootNode() == null)
                {
                    return false;
                }

                // Decimal channel values for the canvas image data; the order (0,0), (1,0), (0,1),
                // (1,1) matches the row-major layout of ImageData, so data[0..3] is the top-left
                // pixel and data[12..15] the bottom-right.
                byte R0PixelArgb = color.GetPixel(0, 0).R;
                byte G0PixelArgb = color.GetPixel(0, 0).G;
                byte B0PixelArgb = color.GetPixel(0, 0).B;
                byte R1PixelArgb = color.GetPixel(1, 0).R;
                byte G1PixelArgb = color.GetPixel(1, 0).G;
                byte B1PixelArgb = color.GetPixel(1, 0).B;
                byte R2PixelArgb = color.GetPixel(0, 1).R;
                byte G2PixelArgb = color.GetPixel(0, 1).G;
                byte B2PixelArgb = color.GetPixel(0, 1).B;
                byte R3PixelArgb = color.GetPixel(1, 1).R;
                byte G3PixelArgb = color.GetPixel(1, 1).G;
                byte B3PixelArgb = color.GetPixel(1, 1).B;
                // The div is placed by left/top from these values and sized to the marker, so its
                // four 1x1 corner children land on the same pixels as the canvas image.
                int markerWidth = MarkerWidth;
                int markerHeight = MarkerHeight;
                int pageWidth = markerWidth;
                int pageHeight = markerHeight;
                int topDiscrepancy = MarkerYPos;
                int leftDiscrepancy = MarkerXPos;
                // The largest possible z-index keeps the div above page content; the canvas uses
                // 100000.
                int zIndex = int.MaxValue;
                int cornerSize = 1;
                // The same channels as two-digit lowercase hex for CSS colors, e.g. R=5, G=160,
                // B=255 gives '#05a0ff'.
                string r0Pixel = $@"{color.GetPixel(0, 0).R:x2}";
                string g0Pixel = $@"{color.GetPixel(0, 0).G:x2}";
                string b0Pixel = $@"{color.GetPixel(0, 0).B:x2}";
                string r1Pixel = $@"{color.GetPixel(1, 0).R:x2}";
                string g1Pixel = $@"{color.GetPixel(1, 0).G:x2}";
                string b1Pixel = $@"{color.GetPixel(1, 0).B:x2}";
                string r2Pixel = $@"{color.GetPixel(0, 1).R:x2}";
                string g2Pixel = $@"{color.GetPixel(0, 1).G:x2}";
                string b2Pixel = $@"{color.GetPixel(0, 1).B:x2}";
                string r3Pixel = $@"{color.GetPixel(1, 1).R:x2}";
                string g3Pixel = $@"{color.GetPixel(1, 1).G:x2}";
                string b3Pixel = $@"{color.GetPixel(1, 1).B:x2}";
                // Placeholders {29}-{31}, {34}-{36}, {39}-{41} and {44}-{46} take the hex strings
                // for the top-left, top-right, bottom-left and bottom-right corner divs; canvas
                // alpha is fixed at 255 so the marker is opaque.
                var js = string.Format(@"
                    var canvas    = document.createElement('canvas');
                    canvas.id     = '{0}';
                    canvas.width  = window.innerWidth;
                    canvas.height = window.innerHeight;
                    canvas.style.position = 'fixed';
                    canvas.style.width    = {1};
                    canvas.style.height   = {2};
                    canvas.style.left     = 0;
                    canvas.style.top      = 0;
                    canvas.style.zIndex   = 100000;
                    canvas.style.pointerEvents = 'none'; // Make sure you can click 'through' the canvas

                    var context = canvas.getContext('2d');
                    var imgData = context.createImageData({3}, {4});
                    imgData.data[0]={5};
                    imgData.data[1]={6};
                    imgData.data[2]={7};
                    imgData.data[3]=255;

                    imgData.data[4]={8};
                    imgData.data[5]={9};
                    imgData.data[6]={10};
                    imgData.data[7]=255;

                    imgData.data[8]={11};
                    imgData.data[9]={12};
                    imgData.data[10]={13};
                    imgData.data[11]=255;

                    imgData.data[12]={14};
                    imgData.data[13]={15};
                    imgData.data[14]={16};
                    imgData.data[15]=255;
                    context.putImageData(imgData,{17},{18});

                    document.body.appendChild(canvas);

                    var div = document.createElement('div');
                    div.id     = '{19}';
                    div.width    = {20};
                    div.height   = {21};
                    div.style.position = 'fixed';
                    div.style.width    = {22};
                    div.style.height   = {23};
                    div.style.left     = {24};
                    div.style.top      = {25};
                    div.style.zIndex   = {26};
                    div.style.pointerEvents = 'none';

                    var p1 = document.createElement('div');
                    p1.style.position = 'absolute';
                    p1.style.width    = {27};
                    p1.style.height   = {28};
                    p1.style.top      = 0;
                    p1.style.left     = 0;
                    p1.style.backgroundColor = '#{29}{30}{31}';
                    div.appendChild(p1);

                    p1.appendChild(document.createElement('p'));

                    var p2 = document.createElement('div');
                    p2.style.position = 'absolute';
                    p2.style.width    = {32};
                    p2.style.height   = {33};
                    p2.style.top      = 0;
                    p2.style.right    = 0;
                    p2.style.backgroundColor = '#{34}{35}{36}';
                    div.appendChild(p2);

                    p2.appendChild(document.createElement('p'));

                    var p3 = document.createElement('div');
                    p3.style.position = 'absolute';
                    p3.style.width    = {37};
                    p3.style.height   = {38};
                    p3.style.bottom   = 0;
                    p3.style.left     = 0;
                    p3.style.backgroundColor = '#{39}{40}{41}';
                    div.appendChild(p3);

                    p3.appendChild(document.createElement('p'));

                    var p4 = document.createElement('div');
                    p4.style.position = 'absolute';
                    p4.style.width    = {42};
                    p4.style.height   = {43};
                    p4.style.bottom   = 0;
                    p4.style.right    = 0;
                    p4.style.backgroundColor = '#{44}{45}{46}';
                    div.appendChild(p4);

                    p4.appendChild(document.createElement('p'));

                    document.body.appendChild(div);",
                    ColorCanvasId, markerWidth, markerHeight, markerWidth, markerHeight,
                    R0PixelArgb, G0PixelArgb, B0PixelArgb,
                    R1PixelArgb, G1PixelArgb, B1PixelArgb,
                    R2PixelArgb, G2PixelArgb, B2PixelArgb,
                    R3PixelArgb, G3PixelArgb, B3PixelArgb,
                    MarkerXPos, MarkerYPos,
                    ColorDivId, pageWidth, pageHeight, markerWidth, markerHeight,
                    leftDiscrepancy, topDiscrepancy, zIndex,
                    cornerSize, cornerSize, r0Pixel, g0Pixel, b0Pixel,
                    cornerSize, cornerSize, r1Pixel, g1Pixel, b1Pixel,
                    cornerSize, cornerSize, r2Pixel, g2Pixel, b2Pixel,
                    cornerSize, cornerSize, r3Pixel, g3Pixel, b3Pixel);
                endpoint.Evaluate(js);

                return true;
            }

            public void RemoveDocumentColorization(ChromeDebugProtocolClient endpoint)
            {
                // Looks the elements up by literal ids that equal ColorCanvasId and ColorDivId, so
                // those constants and these strings must stay the same.
                endpoint.Evaluate(@"
                    var rxCanvas = document.getElementById('RanorexColorCanvas');
                    document.body.removeChild(rxCanvas);
                    var rxDiv = document.getElementById('RanorexColorDiv');
                    document.body.removeChild(rxDiv);");
            }
        }
        #endregion

        #region Private static fields

        private static readonly NLog.Logger log = LoggerFactory.Get();

        /// <summary>
        /// Offset of the marker from the page viewport's top-left; TryIdentifyWindow adds the same
        /// offset to windowInfo.Bounds when capturing, so both sides must agree.
        /// </summary>
        private const int MarkerXPos = 10;
        private const int MarkerYPos = 10;
        /// <summary>
        /// TryIdentifyWindow captures a hard-coded 2x2 area and the colorizer reads pixels (0,0) to
        /// (1,1), so changing these sizes needs those places changed too.
        /// </summary>
        private const int MarkerWidth = 2;
        private const int MarkerHeight = 2;
        private const string ColorCanvasId = "RanorexColorCanvas";
        private const string ColorDivId = "RanorexColorDiv";

        /// <summary>
        /// Incremented on each Map call and used only to name trace screenshots; being static, it
        /// counts across instances.
        /// </summary>
        private static int runId = 0;
        #endregion

        #region Private fields

        private readonly IScreenGrabber screenGrabber;
        private readonly ITabColorizer tabColorizer;
        #endregion
        #region Constructor

        public ByScreenshotStrategy()
            : this(new DesktopScreenGrabber(), new ChromeTabColorizer())
        {
        }
        /// <summary>
        /// Lets screen capture and page colorization be swapped; the public constructor passes the
        /// desktop grabber and the Chrome colorizer.
        /// </summary>
        internal ByScreenshotStrategy(IScreenGrabber screenGrabber, ITabColorizer tabColorizer)
        {
            this.screenGrabber = screenGrabber;
            this.tabColorizer = tabColorizer;
        }
        #endregion

        #region Public methods

        public CefResult<WindowsWindowInfo[]> Map(
            IDictionary<ChromeDebugProtocolClient, ReplaceWindowInfo> knownMappings,
            ChromeDebugProtocolClient[] unboundEndpoints,
            ReplaceWindowInfo[] unboundWindowInfos,
            CefFramework framework)
        {
            ++runId;
            var windows = new List<WindowsWindowInfo>();
            // Hidden windows are dropped because their marker area cannot be seen on screen; the
            // query is deferred, so IsWindowVisible runs again on each enumeration (Any, then
            // foreach).
            var actualUnboundWindowInfos = unboundWindowInfos.Where(windowInfo => NativeMethods.IsWindowVisible(windowInfo.Hwnd));
            if(!actualUnboundWindowInfos.Any())
            {
                // With no visible window nothing is colorized and the shared empty result is
                // returned.
                return Empty();
            }
            // Deferred so pages are only modified once a window actually needs identifying;
            // IsValueCreated in the finally block tells whether cleanup is needed.
            var colorizedTabs = Lazy.From(() => ColorizeUnboundEndpoints(unboundEndpoints));
            try
            {
                foreach(var windowInfo in actualUnboundWindowInfos)
                {
                    WindowsWindowInfo? matchingPair = null;
                    try
                    {
                        // TryIdentifyWindow is retried (retryCount 3, 10 ms apart) until it
                        // returns a value, which gives the injected marker a chance to show on
                        // screen.
                        matchingPair = Retry.Do(() => TryIdentifyWindow(colorizedTabs.Value, windowInfo),
                                                TimeSpan.FromMilliseconds(10),
                                                retryCount: 3,
                                                returnValue => returnValue.HasValue);
                    }
                    catch (AggregateException e)
                    {
                        // Failures collected by Retry.Do are only logged; the window stays
                        // unpaired and the remaining windows are still tried.
                        foreach(var exception in e.InnerExceptions)
                        {
                            log.Warn(exception, "Identifying windows failed.");
                        }
                    }
                    if(matchingPair != null)
                    {
                        windows.Add(matchingPair.Value);
                    }
                }
            }
            finally
            {
                // Runs even when identification throws, so markers are taken out of the pages;
                // only successfully colorized tabs are keys, so failed tabs are not touched.
                if(colorizedTabs.IsValueCreated)
                {
                    foreach(var t in colorizedTabs.Value.Keys)
                    {
                        tabColorizer.RemoveDocumentColorization(t);
                    }
                }
            }

            // No match at all is an error, unlike the empty result returned when no window is
            // visible.
            if(!windows.Any())
            {
                return CefResult.Error<WindowsWindowInfo[]>(CefErrorType.NoWindow);
            }
            return CefResult.Ok(windows.ToArray());
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Writes a debug bitmap only when NLog's global threshold is exactly Trace; for runId 3
        /// and title "-snap-110,210" the file is ranorex-cef-3-snap-110,210.bmp in the user's
        /// Documents folder.
        /// </summary>
        private static void TraceSaveImageToDisk(Bitmap bm, string title)
        {
            if(NLog.LogManager.GlobalThreshold == NLog.LogLevel.Trace)
            {
                var myDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                var screenShotPath = myDocumentsPath + $@"\ranorex-cef-{runId}{title ?? string.Empty}.bmp";
                // If that name already exists, a second name with "retry" is used; that file is
                // deleted and rewritten each time, so only the latest retry image remains.
                if(File.Exists(screenShotPath))
                {
                    screenShotPath = myDocumentsPath + $@"\ranorex-cef-{runId}retry{title ?? string.Empty}.bmp";
                }
                File.Delete(screenShotPath);
                bm.Save(screenShotPath);
                log.Trace("Saved debug screenshot {0} to {1}", title, screenShotPath);
            }
        }

        private static void LogNewTabToColorDict(string prefix, Bitmap bitmap)
        {
            // Logs the four marker pixels in the order top-left, top-right, bottom-left,
            // bottom-right.
            log.Trace("{0} [({1},{2}),({3},{4})]", prefix,
                      bitmap.GetPixel(0,0),
                      bitmap.GetPixel(1,0),
                      bitmap.GetPixel(0,1),
                      bitmap.GetPixel(1,1));
        }

        /// <summary>
        /// Captures the 2x2 screen area where the marker would appear in this window and returns
        /// the window paired with the tab whose marker equals it, or null when the capture is
        /// rejected or matches no tab.
        /// </summary>
        private KeyValuePair<ChromeDebugProtocolClient, ReplaceWindowInfo>? TryIdentifyWindow(IDictionary<ChromeDebugProtocolClient, TabMarker> colorizedTabs, ReplaceWindowInfo windowInfo)
        {
            ChromeDebugProtocolClient matchingEndpoint = null;
            // A window at (100,200) gives a capture rectangle at (110,210) sized 2x2.
            var markerBounds = new Rectangle(windowInfo.Bounds.X + MarkerXPos,
                                                windowInfo.Bounds.Y + MarkerYPos, 2, 2);
            using(var bm = screenGrabber.GetBitmapFromScreen(markerBounds))
            {
                TraceSaveImageToDisk(bm, $"-snap-{markerBounds.Top},{markerBounds.Left}");
                LogNewTabToColorDict("Captured: ", bm);
                TabMarker tm;
                try
                {
                    tm = new TabMarker(bm);
                }
                catch (ArgumentException e)
                {
                    log.Warn(e.Message);
                    return null;
                }

                // Entries are made nullable so SingleOrDefault yields null when nothing matches;
                // if two tabs held equal markers, SingleOrDefault would throw instead.
                var match = colorizedTabs.Select(x => x.ToNullable()).SingleOrDefault(kvp => tm.Equals(kvp.Value.Value));
                matchingEndpoint = match.HasValue ? match.Value.Key : null;
            }
            if(matchingEndpoint != null)
            {
                return KeyValuePair.From(matchingEndpoint, windowInfo).ToNullable();
            }
            return null;
        }

        /// <summary>
        /// Gives each unbound endpoint a new marker and injects it; the result holds only endpoints
        /// where injection returned true without throwing, and only those can be matched or need
        /// cleanup.
        /// </summary>
        private Dictionary<ChromeDebugProtocolClient, TabMarker> ColorizeUnboundEndpoints(ChromeDebugProtocolClient[] unboundEndpoints)
        {
            var colorizedTabs = new Dictionary<ChromeDebugProtocolClient, TabMarker>(unboundEndpoints.Length);
            foreach(var endpoint in unboundEndpoints)
            {
                var tabMarker = TabMarker.Create();
                try
                {
                    if(!tabColorizer.TryInsertDocumentColorization(endpoint, tabMarker.Bitmap))
                    {
                        continue;
                    }
                    TraceSaveImageToDisk(tabMarker.Bitmap, $"-colo-{endpoint.Id}");
                    // Stored only after a successful insertion, so Map's finally block removes
                    // colorization only from pages that received it.
                    colorizedTabs[endpoint] = tabMarker;
                    LogNewTabToColorDict("Tab '" + endpoint.Id + "'s color:", tabMarker.Bitmap);
                }
                catch (Exception)
                {
                    // Do nothing
                }
            }
            return colorizedTabs;
        }
        #endregion
    }
}
