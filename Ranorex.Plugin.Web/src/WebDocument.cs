using System;
using System.Drawing;

using Ranorex.Core;
using Ranorex.Libs.Threading;

namespace Ranorex
{
    /// <summary>
    /// Adapter class wrapping the HTML webDocument tag.
    /// </summary>
    /// <remarks>
    /// Represents web document.
    /// </remarks>
    partial class WebDocument
    {
        /// <summary>
        /// Defines a capturing flags for CaptureFullPageScreenshot method.
        /// </summary>
        [Flags]
        public enum CapturePageFlags
        {
            /// <summary>
            /// Default value
            /// </summary>
            None = 0x0,
            /// <summary>
            /// Disables CSS transitions and animations on the captured page
            /// </summary>
            DisableCssTransitions = 0x1,
            /// <summary>
            /// Hides any element with "position: fixed" style during scrolling
            /// (multiple captures can cause rendering of several same-looking elements)
            /// </summary>
            HidePositionFixed = 0x2,
        }
        /// <summary>
        /// Specifies maximum screen-shoot width
        /// </summary>
        public static int MaxScreenshotWidth { get; set; } = 8192;
        /// <summary>
        /// Specifies maximum screen-shoot height
        /// </summary>
        public static int MaxScreenshotHeight { get; set; } = 32768;


        #region JS snippets

        public const string scrollToPointJSFunctionName = "scrollToPoint";
        const string JsScroll = @"var e=document.documentElement;e.scrollLeft={1}; e.scrollTop={0};var R=Math.round, b=document.body;
                  if(e.scrollTop==0){{document.body.scrollLeft={1}; document.body.scrollTop={0};}}
                  return [R(e.scrollWidth),R(e.scrollHeight),R(e.clientWidth),R(e.clientHeight),R(b.clientWidth),R(b.clientHeight), R(window.innerWidth), R(window.innerHeight)].join(',');";

        public const string disableTransitionsJSFunctionName = "disableTransitions";
        const string JsDisableTransitions = @"if (document.head){ if (!document.head._rxtmpnotr) {var s=document.createElement('style'); s.textContent=
                  '.rxtmpnotr{-webkit-transition: none !important;-moz-transition: none !important;-ms-transition: none !important;transition: none !important; animation-duration: 0s !important}';
                  document.head.appendChild(s); document.head._rxtmpnotr = true;}
                  var elems = document.getElementsByTagName('*'); var len = elems.length;
                  for (var i=0;i<len;i++){if ((elems[i].className || '').toString().indexOf('rxtmpnotr') === -1) elems[i].className+=' rxtmpnotr';}}";

        public const string enableTranstitionsJSFunctionName = "enableTransitions";
        const string JsEnableTransitions = @"var elems = document.getElementsByTagName('*'); var len = elems.length;
                for (var i=0;i<len;i++){elems[i].className = (elems[i].className || '').toString().replace('rxtmpnotr', '').trim();}";

        public const string hidePositionFixedJSFunctionName = "hidePositionFixed";
        const string JsHidePositionFixed = @"if (!document.head._rxtmphide) {var s=document.createElement('style'); s.textContent='.rxtmphide{  display: none !important; }';
                    document.head.appendChild(s); document.head._rxtmphide = true;}
                var elems = document.getElementsByTagName('*'); var len = elems.length;
                for (var i=0;i<len;i++){if (window.getComputedStyle(elems[i],null).getPropertyValue('position') == 'fixed'){
                if ((elems[i].className || '').toString().indexOf('rxtmphide') === -1) elems[i].className+=' rxtmphide';}}";

        public const string restorePositionFixedJSFunctionName = "restorePositionFixed";
        const string JsRestorePositionFixed = @"var elems = document.getElementsByTagName('*'); var len = elems.length;
                for (var i=0;i<len;i++){elems[i].className = (elems[i].className || '').toString().replace('rxtmphide', '').trim();}";

        const string JsGetDuplicates = @"return (function(){var e=window.document.all;var t=[];var n="""";var r=0;while(r<e.length){var i=e[r++];if(i&&i.id){var s=t[i.id];if(s){s[s.length]=i}else{s=[];s[0]=i;t[i.id]=s}}}for(var o in t){var s=t[o];if(s&&t.hasOwnProperty(o)&&s.length>1){var r=0;n+=""id '""+o+""' is used on ""+s.length+""" +
                                      @" elements\r\n""}}return n})()";
        #endregion

        public System.Drawing.Bitmap CaptureFullPageScreenshot(CapturePageFlags flags = CapturePageFlags.None)
        {
            return CaptureFullPageScreenshot(redrawRetries: 5, compareThreshold: 0.999d, compareDelay: 500, flags: flags);
        }

        public System.Drawing.Bitmap CaptureFullPageScreenshot(int redrawRetries, double compareThreshold, int compareDelay,
            CapturePageFlags flags = CapturePageFlags.None, Action<WebDocument, int, int> onBeforeScrollCallback = null)
        {
            EnsureVisible();

            // disable transitions
            if ((flags & CapturePageFlags.DisableCssTransitions) > 0)
            {
                Element.InvokeAction("executescript", disableTransitionsJSFunctionName);
            }

            // workaround for Chrome's lazy screenshots, the first ones after scrolling can be old(!?)
            CaptureFullPageScreenshotScrollPass(compareDelay);

            // get composite screenshot
            var screenshot = this.CaptureFullPageScreenshotCapturePass(redrawRetries, compareThreshold, compareDelay, flags, onBeforeScrollCallback);
            // reset scrolling
            ScrollToPoint(0, 0);

            // enable transitions and back again
            if ((flags & CapturePageFlags.DisableCssTransitions) > 0)
                Element.InvokeAction("executescript", enableTranstitionsJSFunctionName);

            if ((flags & CapturePageFlags.HidePositionFixed) > 0)
                Element.InvokeAction("executescript", restorePositionFixedJSFunctionName);

            return screenshot;
        }

        private void CaptureFullPageScreenshotScrollPass(int compareDelay)
        {
            int pageWidth, pageHeight, viewportWidth, viewportHeight;
            GetPageDimensions(out pageWidth, out pageHeight, out viewportWidth, out viewportHeight);
            EnsureMaxScreenshotDimensions(ref pageWidth, ref pageHeight, logMessage: true);
            for (var pageX = 0; pageX < pageWidth - 4; pageX += viewportWidth - 4)
            {
                if (pageX + viewportWidth >= pageWidth)
                {
                    pageX = Math.Max(pageWidth - viewportWidth, 0);
                }
                for (var pageY = 0; pageY < pageHeight - 4; pageY += viewportHeight - 4)
                {
                    if (pageY + viewportHeight >= pageHeight)
                        pageY = Math.Max(pageHeight - viewportHeight, 0);
                    ScrollToPoint(pageX, pageY);
                    ThreadOps.TracedSleep(compareDelay / 4);
                }
            }
        }

        private System.Drawing.Bitmap CaptureFullPageScreenshotCapturePass(int redrawRetries, double compareThreshold, int compareDelay,
            CapturePageFlags flags = CapturePageFlags.None, Action<WebDocument, int, int> onBeforeScrollCallback = null)
        {
            System.Drawing.Bitmap lastPanScreenshot = null;
            System.Drawing.Bitmap resultBitmap = null;

            var findOptions = new Imaging.FindOptions(compareThreshold) { Timeout = Duration.Zero };
            var zoom = (double?)Element["zoom"] ?? 1;
            int pageWidth, pageHeight, viewportWidth, viewportHeight;
            GetPageDimensions(out pageWidth, out pageHeight, out viewportWidth, out viewportHeight);
            EnsureMaxScreenshotDimensions(ref pageWidth, ref pageHeight);
            
            for (var pageX = 0; pageX < pageWidth - 4; pageX += viewportWidth - 4)
            {
                if (pageX + viewportWidth >= pageWidth)
                {
                    pageX = Math.Max(pageWidth - viewportWidth, 0);
                }
                for (var pageY = 0; pageY < pageHeight - 4; pageY += viewportHeight - 4)
                {
                    if (pageY + viewportHeight >= pageHeight)
                        pageY = Math.Max(pageHeight - viewportHeight, 0);

                    if (onBeforeScrollCallback != null)
                    {
                        onBeforeScrollCallback(this, pageX, pageY);
                    }
                    ScrollToPoint(pageX, pageY);
                    if (pageX > 0 || pageY > 0)
                        if ((flags & CapturePageFlags.HidePositionFixed) > 0)
                        {
                            Element.InvokeAction("executescript", hidePositionFixedJSFunctionName);

                            // do it again, just to make sure.
                            Element.InvokeAction("executescript", hidePositionFixedJSFunctionName);
                        }

                    // workaround for Chrome's lazy screenshots, the first ones after scrolling can be old(!?)
                    ThreadOps.TracedSleep(compareDelay);

                    // initially allocate big bitmap to avoid multiple reallocations
                    if (resultBitmap == null)
                    {
                        // when using using (dpiAware) with FixedDpiImageComparer we have to adjust with zoom
                        resultBitmap = Imaging.BitmapMemoryPressure.Add(new System.Drawing.Bitmap((int) (pageWidth*zoom), (int) (pageHeight*zoom), System.Drawing.Imaging.PixelFormat.Format24bppRgb));
                    }

                    // wait for the view to update...
                    WaitForScreenshotState(compareDelay, findOptions, redrawRetries, lastPanScreenshot, changeDesired: true, iterateBaseline: false)?.Dispose();
                    var panScreenshot = WaitForScreenshotState(compareDelay, findOptions, redrawRetries, lastPanScreenshot, changeDesired: false, iterateBaseline: true);

                    // paint screenshot into composite screenshot object
                    using (Graphics g = Graphics.FromImage(resultBitmap))
                    {
                        g.DrawImageUnscaled(panScreenshot, (int) (pageX*zoom), (int) (pageY*zoom));
                    }

                    lastPanScreenshot?.Dispose();
                    lastPanScreenshot = panScreenshot;
                }
            }
            return resultBitmap;
        }
        private void EnsureMaxScreenshotDimensions(ref int width, ref int height, bool logMessage = false)
        {
            if ((width > MaxScreenshotWidth || height > MaxScreenshotHeight) && logMessage)
            {
                Report.Warn($"Page screen-shot exceeds max dimensions allowed. " +
                            $"Screen-shot will be shrunk to а max dimension of {MaxScreenshotWidth}x{MaxScreenshotHeight} px.");
            }
            width = Math.Min(width, MaxScreenshotWidth);
            height = Math.Min(height, MaxScreenshotHeight);
        }

        /// <summary>
        /// Waits for the current screenshot to change/not to change compared to provided screenshot. 
        /// </summary>
        /// <param name="compareDelay">milliseconds to wait between compare calls</param>
        /// <param name="findOptions">FindOptions to use for comparison</param>
        /// <param name="retries">how many tries to do</param>
        /// <param name="baseScreenshot">screenshot to compare to</param>
        /// <param name="changeDesired">true if waiting for changes or false if waiting for no changes</param>
        /// <param name="iterateBaseline">true to make the last captured screenshot the new baseline</param>
        private System.Drawing.Bitmap WaitForScreenshotState(int compareDelay, Imaging.FindOptions findOptions, int retries, System.Drawing.Bitmap baseScreenshot, bool changeDesired, bool iterateBaseline)
        {
            var screenshot = baseScreenshot;   
            var initialBaseline = baseScreenshot;
            do
            {
                ForceUpdateScreenshot();
                if (iterateBaseline)
                {
                    if (baseScreenshot != initialBaseline && baseScreenshot != screenshot) baseScreenshot?.Dispose();
                    baseScreenshot = screenshot;
                }
                else if (screenshot != initialBaseline) screenshot?.Dispose();
                screenshot = Imaging.CaptureDesktopImage(Element);
                if (baseScreenshot != null)
                {
                    if (changeDesired ^ Imaging.Compare(screenshot, baseScreenshot, findOptions))
                        break;
                    ThreadOps.TracedSleep(compareDelay);
                }
            } while (retries-- > 0);
            if (iterateBaseline && baseScreenshot != initialBaseline && baseScreenshot != screenshot) baseScreenshot?.Dispose();
            return screenshot;
        }

        private void ForceUpdateScreenshot()
        {
            // this option --refreshes the overlay image-- can only be used with webdriver (Ranorex .NET flavour)
            if (Element.FlavorName == "webdriver")
                Element.InvokeAction("_updatescreenshotnow");
        }

        private void GetPageDimensions(out int docWidth, out int docHeight, out int pageWidth, out int pageHeight)
        {
            var pos = ScrollToPoint(0, 0);
            if (string.IsNullOrEmpty(pos))
            {
                throw new ArgumentException("Java script could not be executed in the web browser");
            }
            var split = pos.Split(',');
            if (split.Length != 8)
            {
                throw new ArgumentException("Received wrong web document" +
                                                 " and window dimensions from the web browser");
            }
            var dimensions = new int[8];
            var i = 0;
            foreach (var s in split)
            {
                dimensions[i++] = s.Contains("NaN") ? 0 : int.Parse(s);
            }
            docWidth = dimensions[0];
            docHeight = dimensions[1];
            pageWidth = dimensions[2];
            pageHeight = dimensions[3];
            var bodyClientW = dimensions[4];
            var bodyClientH = dimensions[5];
            var innerW = dimensions[6] > 20 ? dimensions[6] : pageWidth;
            var innerH = dimensions[7] > 20 ? dimensions[7] : pageHeight;
            // take body clientWidth/clientHeight into consideration
            // (content might be cut somewhere else)
            if (bodyClientW > 0 && bodyClientW < pageWidth && bodyClientW > innerW - 20)
                pageWidth = bodyClientW;
            if (bodyClientH > 0 && bodyClientH < pageHeight && bodyClientH > innerH - 20)
                pageHeight = bodyClientH;
        }

        private string ScrollToPoint(int xCoordinate, int yCoordinate)
        {
            return (string)Element.InvokeAction("executescript", WebDocument.scrollToPointJSFunctionName, yCoordinate, xCoordinate);
        }


        /// <summary>
        /// Waits for the document to be loaded.
        /// </summary>
        public void WaitForDocumentLoaded()
        {
            WaitForDocumentLoaded(Duration.MaxValue);
        }

        /// <summary>
        /// Waits for the document to be loaded.
        /// </summary>
        /// <param name="timeout">Timeout for waiting for the document to be loaded.</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="timeout" /> is negative.</exception>
        /// <exception cref="RanorexException">Timeout is elapsed.</exception>
        public void WaitForDocumentLoaded(Duration timeout)
        {
            if (timeout < TimeSpan.Zero)
                throw new ArgumentOutOfRangeException("timeout", "must not be negative.");

            double timeoutFactor = Configuration.Current.Adapter.TimeoutFactor;
            timeout *= timeoutFactor;

            System.DateTime startTime = System.DateTime.Now;

            // If the page reports being loaded less than 1s ago, check it again
            string state = State;
            while ((state == "complete" || state == "interactive") && (System.DateTime.Now - startTime).TotalMilliseconds <= 1000)
            {
                ThreadOps.TracedSleep(10);
                state = State;
            }

            while ((state = State) != "complete")
            {
                if (String.IsNullOrEmpty(state) && !Element.Valid || state == "invalid")
                    return;

                if (System.DateTime.Now - startTime > timeout)
                {
                    throw new RanorexException("Timeout elapsed while waiting for webdocument to be loaded.");
                }

                ThreadOps.TracedSleep(ElementEngine.Instance.TimeoutEpsilon.Milliseconds);
            }
        }

        /// <summary>
        /// Navigates this document to specified url.
        /// </summary>
        /// <remarks>
        /// Set PageUrl property to navigate the document to specified page.
        /// </remarks>
        /// <param name="url">Specified destination page url.</param>
        /// <param name="waitForLoaded"><c>False</c> returns before the document has finished loading.</param>
        /// <param name="timeout">Timeout for waiting for the document to finish loading.</param>
        /// <exception cref="ArgumentNullException">Occurs when <paramref name="url"/> is <c>null</c>.</exception>
        public void Navigate(string url, bool waitForLoaded, Duration timeout)
        {
            if (url == null)
                throw new ArgumentNullException("url");

            PageUrl = url.Trim();

            if (waitForLoaded)
                WaitForDocumentLoaded(timeout);
        }

        /// <summary>
        /// Navigates this document to specified url.
        /// </summary>
        /// <remarks>
        /// Set PageUrl property to navigate the document to specified page.
        /// </remarks>
        /// <param name="url">Specified destination page url.</param>
        ///  <param name="waitForLoaded"><c>False</c> returns before the document has finished loading.</param>
        /// <exception cref="ArgumentNullException">Occurs when <paramref name="url"/> is <c>null</c>.</exception>
        public void Navigate(string url, bool waitForLoaded)
        {
            Navigate(url, waitForLoaded, Duration.MaxValue);
        }

        /// <summary>
        /// Navigates this document to specified url.
        /// </summary>
        /// <remarks>
        /// Set PageUrl property to navigate the document to specified page.
        /// </remarks>
        /// <param name="url">Specified destination page url.</param>
        /// <exception cref="ArgumentNullException">Occurs when <paramref name="url"/> is <c>null</c>.</exception>
        [DefaultAction]
        public void Navigate(string url)
        {
            Navigate(url, true);
        }

        /// <summary>
        /// Checks whether there are duplicately used ids in the document.
        /// </summary>
        /// <param name="duplicatesText">A string containing a list of duplicate ids, otherwise a message "No duplicates found."</param>
        /// <returns>true if no duplicate ids were found.</returns>
        public bool CheckDuplicateElementIds(out string duplicatesText)
        {
            var duplicatesList = this.ExecuteScript(WebDocument.JsGetDuplicates);
            
            if (duplicatesList != null)
            {
                duplicatesText = duplicatesList.Trim();
                if (duplicatesText == string.Empty)
                {
                    duplicatesText = "No duplicate element ids were found.";
                    return true;
                }
                return false;
            }
            else
                throw new RanorexException("Failed to scan for duplicates.");
        }
    }
}
