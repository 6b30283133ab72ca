using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Windows.Forms;
using NLog;
using Ranorex.Core;
using Ranorex.Core.Remoting;
using Ranorex.Core.Reporting;
using Ranorex.Core.Utils;
using Ranorex.Core.WinApi;
using Ranorex.Libs;
using Ranorex.Libs.PerformanceLogger;
using Ranorex.Libs.Threading;
using LogManager = NLog.LogManager;

namespace Ranorex
{
    /// <summary>
    /// Provides methods for finding and saving images.
    /// </summary>
    /// <remarks>
    /// 	<para>
    /// 		You can create an instance of this class but most methods are static.
    /// 	</para>
    /// </remarks>
    public class Imaging : MarshalByRefObject
    {
        private const int findImageWindowRadius = 4;

        private static readonly NLog.Logger logger = LogManager.GetCurrentClassLogger();
        private static readonly Brush BackgroundBrush = new SolidBrush(Color.FromArgb(238, 238, 238));
        private static readonly Font CombineScreenFont = new Font("Segoe UI", 20f);
        private static readonly Imaging instance = new Imaging();

        /// <summary>
        /// Captures the image of an element. A delay of 500 milliseconds is used and the
        /// element is made visible. Use the CaptureImage(Element element, int delay, bool ensureVisible)
        /// method if you want to specify other settings.
        /// </summary>
        /// <param name="element">The element containing the picture.</param>
        /// <returns>The image as bitmap.</returns>
        public static Bitmap CaptureImage(Element element)
        {
            return instance.CaptureImageInternal(element);
        }

        /// <summary>
        /// Captures the desired element and stores it inside a <see cref="CompressedImage"/>
        /// </summary>
        /// <param name="element">The element capture</param>
        /// <returns>Returns the captures image</returns>
        public static CompressedImage CaptureCompressedImage(Element element)
        {
            return instance.CaptureCompressedImageInternal(element, true);
        }

        /// <summary>
        /// Captures the element of the adapter and stores it inside a <see cref="CompressedImage"/>
        /// </summary>
        /// <param name="adapter">The adapter whose element is captured.</param>
        /// <returns>Returns the captured image</returns>
        public static CompressedImage CaptureCompressedImage(Adapter adapter)
        {
            return instance.CaptureCompressedImageInternal(adapter.Element, adapter.EvaluateUseEnsureVisible());
        }

        /// <summary>
        /// Captures the image of an element without any side effects on the GUI, e.g. a mouse over effect.
        /// </summary>
        /// <param name="element">Ranorex element which image should be captured.</param>
        /// <remarks>Captures only the content of the element.</remarks>
        /// <returns>The captured image.</returns>
        /// <exception cref="System.ArgumentNullException">thrown if element is null</exception>
        public static Bitmap CaptureImageHidden(Element element)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            return instance.CaptureImageHiddenInternal(element);
        }

        /// <summary>
        /// Captures the image of the owning window of handle <paramref name="handle"/> without any side effects on the GUI, e.g. a mouse over effect.
        /// </summary>
        /// <param name="handle">Windows handle to window which image should be captured.</param>
        /// <returns>The captured image.</returns>
        public static Bitmap CaptureImageHidden(IntPtr handle)
        {
            return CaptureImageHiddenInternal(handle, null);
        }
        
        /// <summary>
        /// Captures the image of a desktop element.
        /// </summary>
        /// <param name="rect">Rectangle defining the area of the element.</param>
        /// <remarks>Captures only the content of the element.</remarks>
        /// <returns>The captured image.</returns>
        public static Bitmap CaptureDesktopImage(Rectangle rect)
        {
            return BlitFromDesktopDc(rect);
        }

        /// <summary>
        /// Captures the image of an element considering all screens and without any side effects on the GUI, e.g. a mouse over effect.
        /// </summary>
        /// <param name="element">Ranorex element which image should be captured.</param>
        /// <remarks>Captures only the content of the element.</remarks>
        /// <returns>The captured image.</returns>
        public static Bitmap CaptureDesktopImage(Element element)
        {
            if (element?.FlavorElement is IRemoteElement)
            {
                return CaptureImageAuto(element);
            }

            return BlitFromDesktopDc(element);
        }

        /// <summary>
        /// Captures the desktop image of an element with some surrounding area.
        /// </summary>
        /// <param name="element">The element to capture.</param>
        /// <param name="mousePoint">Optional mouse position to draw cursor icon at.</param>
        /// <param name="highlightColor">Color to use for highlighting the captured element.</param>
        /// <remarks>
        /// Captures the element including the parent elements.
        /// </remarks>
        /// <returns>The captured image.</returns>
        public static Bitmap CaptureDesktopImageWithSurroundingArea(Element element, Point? mousePoint, Color highlightColor)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            Bitmap elementImage;
            return CaptureDesktopImageWithSurroundingAreaInternal(element, mousePoint, highlightColor, Color.Empty, 0, true, out elementImage);
        }

        /// <summary>
        /// Captures the desktop image of an element with some surrounding area,
        /// plus, element image ('without' surrounding area) alpha blended.
        /// </summary>
        /// <param name="element">The element to capture.</param>
        /// <param name="mousePoint">Optional mouse position to draw cursor icon at.</param>
        /// <param name="highlightColor1">First color to use for highlighting the captured element.</param>
        /// <param name="highlightColor2">Second color to use for highlighting the captured element.</param>
        /// <param name="alpha">alpha sets the level of transparancy, ranges in 0-255: 0=transparant 255=opaque </param>
        /// <param name="elemImage">Captured element image including the surrounding area alpha blended.</param>
        /// <remarks>
        /// Captures the element including the parent elements.
        /// </remarks>
        /// <returns>The captured image including surrounding area.</returns>
        public static Bitmap CaptureDesktopImagesWithSurroundingArea(Element element, Point? mousePoint, Color highlightColor1, Color highlightColor2, int alpha, out Bitmap elemImage)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            return CaptureDesktopImageWithSurroundingAreaInternal(element, mousePoint, highlightColor1, highlightColor2, alpha, false, out elemImage); ;
        }

        /// <summary>
        /// Combines a collection of images horizontally. Each image can be annotated with a title.
        /// </summary>
        /// <param name="source">A collection of images and titles.</param>
        /// <returns>A new image containing the content of the source images.</returns>
        /// <remarks>The caller is responsible to dispose the resulting bitmap.</remarks>
        internal static Bitmap CombineScreenshots(IList<Tuple<Bitmap, string>> source)
        {
            Bitmap screen = null;
            foreach (var item in source.Where(t => t.Item1 != null))
            {
                var baseY = 0;
                if (screen == null)
                {
                    screen = new Bitmap(1, 1);
                    baseY = 20;
                }

                using (var next = item.Item1.Clone() as Bitmap)
                {
                    using (var combined = new Bitmap(baseY + screen.Width + next.Width + 20, Math.Max(screen.Height, next.Height) + 40))
                    {
                        using (var g = Graphics.FromImage(combined))
                        {
                            g.FillRectangle(BackgroundBrush,
                                new Rectangle(0, 0, combined.Width, combined.Height));
                            g.DrawImage(screen, 0, 0);
                            g.DrawImage(next, baseY + screen.Width, 40);
                            g.DrawString(item.Item2, CombineScreenFont,
                                Brushes.Black, new RectangleF(baseY + screen.Width, 0, next.Width, 40));

                            screen.Dispose();
                            screen = BitmapMemoryPressure.Add(new Bitmap(combined));
                        }
                    }
                }
            }

            return screen;
        }

        private static Bitmap CaptureCroppedRemoteScreenshot(Element element)
        {
            if (element.FlavorElement is IRemoteElement remote)
            {
                var remoteScreenshot = remote.CaptureRootScreenshot();
                var croppedScreenshot = BlitFromBitmap(element, remoteScreenshot);
                remoteScreenshot.Dispose();
                return croppedScreenshot;
            }

            return null;
        }

        private static Bitmap BlitFromBitmap(Element element, Bitmap source)
        {
            return BlitFromBitmap(element.ScreenRectangle, source);
        }

        /// <summary>
        ///     Captures the selected image area and returns it as a bitmap.
        /// </summary>
        /// <param name="region">The area to capture.</param>
        /// <param name="source">The bitmap to crop from.</param>
        /// <returns>The selected screen area as bitmap.</returns>
        internal static Bitmap BlitFromBitmap(Rectangle region, Bitmap source)
        {
            using (Performance.ThreadScope(30, "Imaging.BlitFromBitmap"))
            {
                var destination = new Bitmap(region.Width, region.Height, PixelFormat.Format32bppArgb);
                BitmapMemoryPressure.Add(destination);

                // Copying to graphics does pixels conversions if the bitmap formats are different.
                // Original size might be 24bits/pixel and desktop formats are usually 32.
                using (var image = Graphics.FromImage(destination))
                {
                    image.DrawImage(source, 0, 0, region, GraphicsUnit.Pixel);
                }

                return destination;
            }
        }

        private static Bitmap BlitFromDesktopDc(Element element)
        {
            var region =
                element != null ? element.ScreenRectangle : SystemInformation.VirtualScreen;
            return BlitFromDesktopDc(region);
        }

        private static Bitmap BlitFromDesktopDc(Rectangle region)
        {
            if (region.Width <= 0 || region.Height <= 0)
            {
                return null;
            }

            var destination = new Bitmap(region.Width, region.Height, PixelFormat.Format32bppArgb);
            BitmapMemoryPressure.Add(destination);

            using (var dg = Graphics.FromImage(destination))
            {
                using (var ng = Graphics.FromHwnd(IntPtr.Zero))
                {
                    ImagingUnsafe.BitBlt(
                        dg, 0, 0, region.Width, region.Height,
                        ng, region.Left, region.Top,
                        CopyPixelOperation.SourceCopy | CopyPixelOperation.CaptureBlt
                    );
                }
            }

            return destination;
        }

        private static Bitmap CaptureDesktopImageWithSurroundingAreaInternal(Element element, Point? mousePoint, Color highlightColor1, Color highlightColor2, int alpha, bool firstOnly, out Bitmap elementImage)
        {
            if (element.IsRemote)
            {
                // Remote element virtual screen can be completely different from host element virtual screen.
                // Take remote picture.
                return RemoteCaptureWithSourroundingArea(element, highlightColor1, out elementImage);
            }
            // At first get the overlay window for the active screen.
            var screen = element.Screen;
            // Enlarge the element to cut at least 10 pixels left, right, top and bottom.
            var rect = element.ScreenRectangle;
            var cutRect = rect;
            var parent = element;
            elementImage = null;

            // Cutting area must not be outside of the element's screen.
            rect.Intersect(screen.VirtualScreen);

            do
            {
                parent = parent.Parent;
                if (parent == null)
                {
                    break;
                }

                cutRect = parent.ScreenRectangle;
            } while (!(cutRect.Contains(rect) && cutRect.Width > rect.Width + 10 &&
                       cutRect.Height > rect.Height + 10));

            if (cutRect.Width <= 0 || cutRect.Height <= 0 || rect.Width <= 0 || rect.Height <= 0)
            {
                return null;
            }

            cutRect.Inflate(10, 10);

            var mousePointX = rect.X + (rect.Width / 2);
            var mousePointY = rect.Y + (rect.Height / 2);

            var desktopOriginalRect = cutRect;
            var minDimension = (int)Math.Sqrt(rect.Width * rect.Height);
            // If the cutting area is too big (2x of element) or too small (<100px in each dimension), cut smaller part of desktop.
            if (cutRect.Width * cutRect.Height > minDimension * minDimension * 200 ||
                cutRect.Width > 500 ||
                cutRect.Height > 500 ||
                cutRect.Width < 100 || cutRect.Height < 100)
            {
                cutRect.Width = Math.Min(500, Math.Min(minDimension * 6, cutRect.Width));
                cutRect.Height = Math.Min(500, Math.Min(minDimension * 6, cutRect.Height));
                cutRect.X = mousePointX - (cutRect.Width / 2);
                cutRect.Y = mousePointY - (cutRect.Height / 2);

                if (mousePoint.HasValue && rect.Contains(mousePoint.Value) && !cutRect.Contains(mousePoint.Value))
                {
                    // set cutting area so mouse location is still included in image
                    mousePointX = mousePoint.Value.X;
                    mousePointY = mousePoint.Value.Y;
                    cutRect.X = mousePointX - (cutRect.Width / 2);
                    cutRect.Y = mousePointY - (cutRect.Height / 2);
                }
            }

            // Cutting area must not be outside of the element's screen.
            cutRect.Intersect(screen.VirtualScreen);

            var helperScreen = CaptureDesktopImage(cutRect);
            if (!firstOnly && helperScreen != null)
            {
                var elementImageWithOriginalSize = CaptureDesktopImage(desktopOriginalRect);
                var elementRelArea = new Rectangle(rect.X - desktopOriginalRect.X,
                    rect.Y - desktopOriginalRect.Y, rect.Width, rect.Height);
                var cloneRect = elementRelArea;
                cloneRect.Inflate(50, 50);
                cloneRect.Intersect(new Rectangle(0, 0, desktopOriginalRect.Width, desktopOriginalRect.Height));

                var cloneImg = BitmapMemoryPressure.Add(new Bitmap(cloneRect.Width, cloneRect.Height));
                using (var g = Graphics.FromImage(cloneImg))
                    g.DrawImage(elementImageWithOriginalSize, new Rectangle(0, 0, cloneRect.Width, cloneRect.Height),
                        cloneRect,
                        GraphicsUnit.Pixel);
                elementImage = cloneImg;

                if (highlightColor2 != Color.Empty)
                {
                    DecorateScreenshot(elementImage, null, highlightColor2, alpha, elementRelArea, cloneRect);
                }
            }

            if (highlightColor1 != Color.Empty && helperScreen != null)
            {
                DecorateScreenshot(helperScreen, mousePoint, highlightColor1, 0, rect, cutRect);
            }

            return helperScreen;
        }

        private static Bitmap RemoteCaptureWithSourroundingArea(Element ele, Color highlightColor,
            out Bitmap elementImage)
        {
            var remote = (IRemoteElement)ele.FlavorElement;
            var rect = ele.ScreenRectangle;
            var remoteScreenshot = remote.CaptureRootScreenshot();
            var remoteScreenshotRect = new Rectangle(0, 0, remoteScreenshot.Width, remoteScreenshot.Height);
            var remoteElementRect = ele.ScreenRectangle;
            remoteElementRect.Intersect(remoteScreenshotRect);
            elementImage = Crop(remoteScreenshot, remoteElementRect);

            DecorateScreenshot(remoteScreenshot, null, highlightColor, 0, rect, remoteScreenshotRect);

            try
            {
                // element should be highlighted in 50px region if possible or at least 50% of element
                var cropRegion = CalcScaledCropRegion(remoteScreenshotRect, rect, 2, 50);

                // require a cropping of at least quarter size
                cropRegion = EnsureCropRegionSizeIsAtLeast(remoteScreenshotRect, cropRegion,
                    new Size((int)(remoteScreenshotRect.Width * 0.25f), (int)(remoteScreenshotRect.Height * 0.25f)));

                remoteScreenshot = Crop(remoteScreenshot, cropRegion);

                // Resize if image is to large.
                // Size limit is 500x500
                remoteScreenshot = ScaleToMaxSize(remoteScreenshot, 500);

                return remoteScreenshot;
            }
            catch (Exception ex)
            {
                logger.Warn(ex,
                    "Failed to process remote screen with surrounding area. Unprocessed screen will be used.");
                return ScaleToMaxSize(remoteScreenshot, 500);
            }
        }

        private static Bitmap ScaleToMaxSize(Bitmap source, int maxWidthOrHeight)
        {
            if (source.Width > maxWidthOrHeight || source.Height > maxWidthOrHeight)
            {
                float w = source.Width;
                float h = source.Height;
                float s = Math.Min(maxWidthOrHeight / w, maxWidthOrHeight / h);
                return BitmapMemoryPressure.Add(new Bitmap(source, (int)(w * s), (int)(h * s)));
            }

            return source;
        }

        private static Rectangle EnsureCropRegionSizeIsAtLeast(Rectangle surroundRect, Rectangle currentCropRegion, Size atLeast)
        {
            int missingWidth = Math.Max(0, atLeast.Width - currentCropRegion.Width);
            int missingHeight = Math.Max(0, atLeast.Height - currentCropRegion.Height);

            currentCropRegion.Inflate(missingWidth, missingHeight);
            surroundRect.Intersect(currentCropRegion);
            return surroundRect;
        }

        private static Rectangle CalcScaledCropRegion(Rectangle surroundRect, Rectangle elementRectangle, double scale, int minPixelMargin)
        {
            // Calc scaling margin of scale for element
            int additionalWidthForScale = (int)(elementRectangle.Width * scale) - elementRectangle.Width;
            int additionalHeightForScale = (int)(elementRectangle.Height * scale) - elementRectangle.Height;

            // We expect a minimum of X pixels
            additionalWidthForScale = Math.Max(minPixelMargin * 2, additionalWidthForScale);
            additionalHeightForScale = Math.Max(minPixelMargin * 2, additionalHeightForScale);

            elementRectangle.Inflate(new Size(additionalWidthForScale, additionalHeightForScale));
            surroundRect.Intersect(elementRectangle);
            return surroundRect;
        }

        private static void DecorateScreenshot(Bitmap helperScreen, Point? mousePoint, Color highlightColor, int alpha, Rectangle elemRect, Rectangle outerRect)
        {
            // 'Color.Transparent' has alpha set to 0
            using (var gr = Graphics.FromImage(helperScreen))
            {
                if (alpha > 0)
                {
                    //Advance effect, elemImage transparent
                    using (SolidBrush transparentBrush = new SolidBrush(Color.FromArgb(alpha, Color.Black)))
                    {
                        int width = helperScreen.Width;
                        int height = helperScreen.Height;

                        int x = elemRect.X - outerRect.X;
                        int y = elemRect.Y - outerRect.Y;
                        int right = x + elemRect.Width;
                        int bottom = y + elemRect.Height;

#pragma warning disable IDE0058 // Expression value is never used
                        gr.FillRectangle(transparentBrush, 0, 0, width, y); //top
                        gr.FillRectangle(transparentBrush, 0, bottom, width, height - bottom); //bottom
                        gr.FillRectangle(transparentBrush, 0, y, x, bottom - y); //left
                        gr.FillRectangle(transparentBrush, right, y, width - right, bottom - y); //right
#pragma warning restore IDE0058 // Expression value is never used
                    }
                }

                // draw marker around element
                gr.DrawRectangle(new Pen(highlightColor, 3), elemRect.X - outerRect.X - 2, elemRect.Y - outerRect.Y - 2, elemRect.Width + 4, elemRect.Height + 4);

                // draw mouse cursor at last known mouse position
                if (mousePoint != null)
                {
                    var cursor = Mouse.Cursor;
                    var cursorRect = new Rectangle(mousePoint.Value - (Size)cursor.HotSpot - (Size)outerRect.Location, cursor.Size);
                    cursor.Draw(gr, cursorRect);
                }
            }
        }
        
        private static Bitmap GetExistingScreenshot(Element element)
        {
            Element screenShotElem = null;
            var target = element;
            while (target != null)
            {
                if (target.Screenshot != null)
                {
                    screenShotElem = target;
                    break;
                }

                target = target.Parent;
            }
            if (screenShotElem == null)
                return null;
           
            var image = CompressedImage.ToImage(screenShotElem.Screenshot);
            if (image == null)
                return null;

            // Is screenshot available for the current element?
            // - If element and target are the same, we already have the right picture.
            // - Otherwise element must be a subset of target, which means the screenshot
            // needs to be cut from the screenshot image.
            if (element != screenShotElem)
            {
                image = CutFromCandidateRectangle(image, element.ScreenRectangle, screenShotElem.ScreenRectangle);
            }

            return image;
        }

        private static Bitmap CutFromCandidateRectangle(Bitmap image, Rectangle childRect, Rectangle candRect)
        {
            var subRect = new Rectangle(candRect.X - childRect.X, candRect.Y - childRect.Y, childRect.Width, childRect.Height);
            if (subRect.Width <= 0 || subRect.Height <= 0)
            {
                // partial screenshot is not included in the window screenshot; 
                //  quick fix: w/o screenshot
                return null;
            }

            try
            {
                var withoutBorder = new Bitmap(subRect.Width, subRect.Height, image.PixelFormat);
                using (var g = Graphics.FromImage(withoutBorder))
                {
                    g.DrawImage(image, subRect.X, subRect.Y, image.Width, image.Height);
                }

                image.Dispose();
                image = BitmapMemoryPressure.Add(withoutBorder);
            }
            catch (OutOfMemoryException)
            {
                logger.Warn(() => "CaptureImageHidden Clone() failed: subRect=" + subRect + " bmp=" + image.Size);
                return null;
            }

            return image;
        }

        #region CaptureImageHidden
        // WARNING e.g. contents might change after moving the window, etc.
        private static Bitmap CaptureImageHiddenInternal(IntPtr handle, string flavorName)
        {
            Win32.GetWindowThreadProcessId(handle, out int processIdInt);

            //Ignore UWP apps due to low performance of bitblit for this apps.
            //In some cases (e.g. memory leaks in UWP apps) this might lead to crash of  the target process
            if (IsUWPApp(processIdInt))
            {
                return null;
            }

            var capturedBitmap = TryDwmCaptureBitmap(handle);
            if (capturedBitmap == null)
            {
                Flavor activeFlavor;
                
                //Try to get 'default' flavor.
                //If flavor name is null or load of flavor failed try to use capturing via PrintWindow
                if (flavorName == null || ElementEngine.Instance.Flavors.TryGetValue(flavorName, out activeFlavor) && !activeFlavor.UseDesktopImageCapture)
                {
                    capturedBitmap = ImagingUnsafe.CaptureWindow(handle);

                    if (capturedBitmap != null && IsAllBlack(capturedBitmap))
                    {
                        // Fix problems with the bitmap being all black
                        capturedBitmap.Dispose();
                        capturedBitmap = null;
                    }

                    logger.Trace(() => $"PrintWindow capture success: {capturedBitmap != null}");
                }
                else
                {
                    logger.Trace(() => $"PrintWindow skipped because of flavor {flavorName}");
                }
            }

            return BitmapMemoryPressure.Add(capturedBitmap);
        }

        private static Bitmap TryBackgroundCaptureBitmap(Element cand)
        {
            // no screenshot of desktop or host
            if (cand == null || cand.Role == Role.Desktop || cand.Role == Role.Host)
            {
                return null;
            }

            var handle = cand.GetAttributeValue("handle");
            if (!(handle is IntPtr))
            {
                return null;
            }

            return CaptureImageHiddenInternal((IntPtr)handle, cand.FlavorName);
        }

        private static Bitmap TryDwmCaptureBitmap(IntPtr handle)
        {
            logger.Trace(() => "TryCaptureBitmap of handle " + handle.ToString("x"));
            var screenshot = DwmCapture.Capture(handle);
            logger.Trace(() => "Dwm capture success: " + (screenshot != null));
            return BitmapMemoryPressure.Add(screenshot);
        }
        #endregion

        /// <summary>
        /// Captures the image of an element.
        /// </summary>
        /// <param name="element">The element containing the picture.</param>
        /// <param name="delay">
        /// 	Defines the delay between moving the mouse and capturing the element.
        /// </param>
        /// <param name="ensureVisible">
        /// 	Exposes the element (scrolls if necessary) and raises the corresponding window.
        /// </param>
        /// <returns>The image as bitmap.</returns>
        public static Bitmap CaptureImage(Element element, int delay, bool ensureVisible)
        {
            return instance.CaptureImageInternal(element, delay, ensureVisible);
        }

        /// <summary>
        /// Captures the image of an element. If <paramref name="ensureVisibleIfNeeded"/> is true and the
        /// element is currently hidden the screenshot is taken after moving the window to the top-left corner of the screen.
        /// </summary>
        /// <param name="element">Element that is captured.</param>
        /// <param name="ensureVisibleIfNeeded">Set to true to move the window to the top-left corner of the screen if element is hidden.</param>
        /// <returns>The captured image.</returns>
        /// <remarks>If <paramref name="element"/> is currently visible the screenshot is take directly without any changes to the GUI.</remarks>
        public static Bitmap CaptureImageAuto(Element element, bool ensureVisibleIfNeeded)
        {
            return instance.CaptureImageAutoInternal(element, ensureVisibleIfNeeded);
        }

        /// <summary>
        /// Captures the image of an element. If the element is currently hidden the screenshot is taken after moving the window to the top-left corner of the screen.
        /// </summary>
        /// <param name="element">Element that is captured.</param>
        /// <returns>The captured image.</returns>
        /// <remarks>If <paramref name="element"/> is currently visible the screenshot is take directly without any changes to the GUI.</remarks>
        public static Bitmap CaptureImageAuto(Element element)
        {
            return instance.CaptureImageAutoInternal(element, false);
        }

        /// <summary>
        /// Compares the image of the element with the given feature using the specified
        /// <see cref="T:FindOptions"/>.
        /// </summary>
        /// <param name="element">The element containing the picture.</param>
        /// <param name="feature">The picture used to compare.</param>
        /// <param name="options">Find options.</param>
        /// <returns>True if the image of the element contains the feature.</returns>
        public static bool Compare(Element element, Bitmap feature, FindOptions options)
        {
            return Compare(BitmapSource.Create(element), feature, options);
        }

        /// <summary>
        /// Compares two bitmaps for similarity. 
        /// </summary>
        /// <param name="imageA">The image. Must be larger than feature.</param>
        /// <param name="imageB">The image. Must be larger than feature.</param>
        /// <param name="similarity">The required similarity level (0-1).</param>
        /// <returns>true if the screen area contains the given image; false otherwise.</returns>
        public static bool Compare(Bitmap imageA, Bitmap imageB, double similarity)
        {
            if (similarity <= 0)
                return true;

            return Compare(imageA, imageB, new FindOptions(similarity, Preprocessings.None, Rectangle.Empty));
        }

        /// <summary>
        /// Compares the image using the specified options.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="feature">The picture used to compare.</param>
        /// <param name="options">Find options.</param>
        /// <returns>True if the image contains the feature.s</returns>
        public static bool Compare(Bitmap image, Bitmap feature, FindOptions options)
        {
            return Compare(BitmapSource.Create(image), feature, options);
        }
        
        /// <summary>
        /// Compares the image of the element with the given image.
        /// </summary>
        /// <param name="imageA">The image.</param>
        /// <param name="imageB">The picture used to compare.</param>
        /// <returns>The similarity value. 1 is maximum where x and y coordinates and pixel colors are equal.</returns>
        public static double Compare(Bitmap imageA, Bitmap imageB)
        {
            if (imageA == null)
                throw new ArgumentNullException("imageA");

            if (imageB == null)
                throw new ArgumentNullException("imageB");

            if (imageA.Width != imageB.Width || imageA.Height != imageB.Height)
            {
                return 0;
            }

            TestReport.AppendReportItem(ReportLevel.Info,
                CoreResources.ImageOperationCategory,
                CoreResources.ImageOperationProgressDialogMessage,
                true,
                null,
                true);

            const int approximateSimilarity = 0;
            var matches = Processing.FindImage(imageA, imageB, approximateSimilarity, findImageWindowRadius, 1);
            return matches[0].Similarity;
        }

        /// <summary>
        /// Determines whether something on the GUI is represented by the given element.
        /// </summary>
        /// <param name="element">The element containing the picture to search.</param>
        /// <param name="feature">The picture to search for.</param>
        /// <returns>True if the element screen region contains the feature.</returns>
        public static bool Contains(Element element, Bitmap feature)
        {
            return Contains(element, feature, FindOptions.Default);
        }

        /// <summary>
        /// Determines whether something on the GUI is represented by the given element.
        /// Use the find options to specify similarity, preprocessing and clipping.
        /// </summary>
        /// <param name="element">The element containing the picture to search.</param>
        /// <param name="feature">The picture to search for.</param>
        /// <param name="options">Find options defining similarity, preprocessings and clipping rectangle.</param>
        /// <returns>True if the element screen region contains the feature.</returns>
        public static bool Contains(Element element, Bitmap feature, FindOptions options)
        {
            return Contains(BitmapSource.Create(element), feature, options);
        }

        /// <summary>
        /// Determines whether the given image contains the specified feature.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="feature">The image of something representative of some GUI representation.</param>
        /// <returns>True if the image contains feature.</returns>
        public static bool Contains(Bitmap image, Bitmap feature)
        {
            return Contains(image, feature, FindOptions.Default);
        }

        /// <summary>
        /// Determines whether the specified image contains the feature using
        /// the find options.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="feature">The image of something representative of some GUI representation.</param>
        /// <param name="options">Find options.</param>
        /// <returns>True if the image contains the feature.s</returns>
        public static bool Contains(Bitmap image, Bitmap feature, FindOptions options)
        {
            return Contains(BitmapSource.Create(image), feature, options);
        }

        /// <summary>
        /// Searches in the element's image for some given image.
        /// </summary>
        /// <param name="element">The element containing the image to search.</param>
        /// <param name="feature">The image of something representative of some GUI representation.</param>
        /// <returns>A list of matches.</returns>
        public static List<Match> Find(Element element, Bitmap feature)
        {
            return Find(element, feature, FindOptions.Default);
        }

        /// <summary>
        /// Searches in the element's image for some given image.
        /// </summary>
        /// <param name="element">The element containing the image to search.</param>
        /// <param name="feature">The image of something representative of some GUI representation.</param>
        /// <param name="options">Find options. Default values used, if ommitted.</param>
        /// <returns>A list of <see cref="Match"/>es containing all matches in the element's image.</returns>
        public static List<Match> Find(Element element, Bitmap feature, FindOptions options)
        {
            return Find(BitmapSource.Create(element), feature, options);
        }

        /// <summary>
        /// Searches for a given image in an another image.
        /// </summary>
        /// <param name="image">The image in which the feature is searched for.</param>
        /// <param name="feature">The feature to search for.</param>
        /// <returns>A list of matches.</returns>
        public static List<Match> Find(Bitmap image, Bitmap feature)
        {
            return Find(image, feature, FindOptions.Default);
        }

        /// <summary>
        /// Searches for a given image in an another image.
        /// </summary>
        /// <param name="image">The image in which the feature is searched for.</param>
        /// <param name="feature">The feature to search for.</param>
        /// <param name="options">Find options. Default value is used if ommitted.</param>
        /// <returns>A list of <see cref="Match"/>es containing all matches.</returns>
        public static List<Match> Find(Bitmap image, Bitmap feature, FindOptions options)
        {
            return Find(BitmapSource.Create(image), feature, options);
        }

        /// <summary>
        /// Searches the element's image for some given image and returns the single
        /// best match.
        /// </summary>
        /// <param name="element">The element which image searched.</param>
        /// <param name="feature">The image to search for.</param>
        /// <returns>The single best match within the element's.</returns>
        public static Match FindSingle(Element element, Bitmap feature)
        {
            return FindSingle(element, feature, FindOptions.Default);
        }

        /// <summary>
        /// Searches the element's image for some given image and returns the single
        /// best match.
        /// </summary>
        /// <param name="element">The element whose image is to be examined.</param>
        /// <param name="feature">The image to search for.</param>
        /// <param name="options">Find options. Default values used, if ommitted.</param>
        /// <returns>The single best match within the element's.</returns>
        public static Match FindSingle(Element element, Bitmap feature, FindOptions options)
        {
            Match match;
            var internalException = TryFindSingleInternal(element, feature, options, out match);

            if (internalException == null) return match;

            var exception = internalException as ImageNotFoundException;

            if (exception != null)
                throw new ImageNotFoundException("Image not found in element " + element + ".", exception.Image,
                    exception.Feature);

            throw internalException;
        }

        /// <summary>
        /// Searches some image for some given image and returns the single best match.
        /// </summary>
        /// <param name="image">The image to be examined.</param>
        /// <param name="feature">The image to search for.</param>
        /// <returns>The single best match within the element's.</returns>
        public static Match FindSingle(Bitmap image, Bitmap feature)
        {
            return FindSingle(image, feature, FindOptions.Default);
        }

        /// <summary>
        /// Searches the image for some given image and returns the single
        /// best match.
        /// </summary>
        /// <param name="image">The image to be examined.</param>
        /// <param name="feature">The image to search for.</param>
        /// <param name="options">Find options. Default values are used if ommitted.</param>
        /// <returns>The single best match within the element's.</returns>
        public static Match FindSingle(Bitmap image, Bitmap feature, FindOptions options)
        {
            Match match;
            var internalException = TryFindSingleInternal(image, feature, options, out match);

            if (internalException != null) throw internalException;
            return match;
        }

        /// <summary>
        /// Searches the element's image for some given image and outs the single
        /// best match if it was found.
        /// </summary>
        /// <param name="element">The element whose image is to be examined.</param>
        /// <param name="feature">The image to search for.</param>
        /// <param name="match">The best match, if found.</param>
        /// <returns>True, if the image was found.</returns>
        public static bool TryFindSingle(Element element, Bitmap feature, out Match match)
        {
            return TryFindSingle(element, feature, FindOptions.Default, out match);
        }

        /// <summary>
        /// Searches the element's image for some given image and outs the single
        /// best match if it was found.
        /// </summary>
        /// <param name="element">The element whose image is to be examined.</param>
        /// <param name="feature">The image to search for.</param>
        /// <param name="options">Find options. Default values are used if ommitted.</param>
        /// <param name="match">The best match, if found.</param>
        /// <returns>True, if the image was found.</returns>
        public static bool TryFindSingle(Element element, Bitmap feature, FindOptions options, out Match match)
        {
            return TryFindSingleInternal(element, feature, options, out match) == null;
        }

        /// <summary>
        /// Searches the image for some given feature and outs the single
        /// best match if it was found.
        /// </summary>
        /// <param name="image">The image to be examined.</param>
        /// <param name="feature">The image to search for.</param>
        /// <param name="match">The best match, if found.</param>
        /// <returns>True, if the image was found.</returns>
        public static bool TryFindSingle(Bitmap image, Bitmap feature, out Match match)
        {
            return TryFindSingle(image, feature, FindOptions.Default, out match);
        }

        /// <summary>
        /// Searches the image for some given feature and outs the single
        /// best match if it was found.
        /// </summary>
        /// <param name="image">The image to be examined.</param>
        /// <param name="feature">The image to search for.</param>
        /// <param name="options">Find options. Default values are used if ommitted.</param>
        /// <param name="match">The best match, if found.</param>
        /// <returns>True, if the image was found.</returns>
        public static bool TryFindSingle(Bitmap image, Bitmap feature, FindOptions options, out Match match)
        {
            return TryFindSingleInternal(image, feature, options, out match) == null;
        }

        #region Operations

        /// <summary>
        /// Crops a specified rectangle from an image.
        /// </summary>
        /// <param name="cropRect">Rectangle to crop.</param>
        /// <param name="image">The image.</param>
        /// <returns>The image cropped to the specified rectangle.</returns>
        public static Bitmap Crop(Bitmap image, Rectangle cropRect)
        {
            if (image == null)
                throw new ArgumentNullException("image");

            // If the cropping rectangle is empty (including: if no rect is specified),
            // take the rect of the whole image.
            if (cropRect.IsEmpty)
                cropRect = new Rectangle(Point.Empty, image.Size);

            if (cropRect.Width <= 0 || cropRect.Height <= 0)
                throw new ArgumentException("Cropping rectangle must have positive width and height.");

            // Create the destination bitmap.
            var output = ImagingUnsafe.Create(cropRect.Width, cropRect.Height, image);
            var input = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadOnly, image.PixelFormat);
            var data = output.LockBits(new Rectangle(0, 0, output.Width, output.Height), ImageLockMode.WriteOnly, output.PixelFormat);
            ImagingUnsafe.Crop(input, data, cropRect);

            image.UnlockBits(input);
            output.UnlockBits(data);

            return BitmapMemoryPressure.Add(output);
        }

        /// <summary>
        /// Resizes the given image using the given width and height factors.
        /// </summary>
        public static Bitmap Resize(Bitmap input, double factor)
        {
            return Resize(input, factor, factor);
        }

        /// <summary>
        /// Resizes the given image using the given width and height factors.
        /// </summary>
        public static Bitmap Resize(Bitmap input, double widthFactor, double heightFactor)
        {
            return Resize(input, (int)(input.Width * widthFactor), (int)(input.Height * heightFactor));
        }

        /// <summary>
        /// Resizes the given image to the given dimensions.
        /// </summary>
        public static Bitmap Resize(Bitmap input, int width, int height)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            if (width <= 0)
                throw new ArgumentOutOfRangeException("width", "must be positive.");

            if (height <= 0)
                throw new ArgumentOutOfRangeException("height", "must be positive.");


            var output = ImagingUnsafe.Create(width, height, input);
            Bitmap tmpImage = null;
            if (input.PixelFormat == PixelFormat.Format8bppIndexed)
            {
                tmpImage = BitmapMemoryPressure.Add(new Bitmap(width, height, PixelFormat.Format32bppRgb));
            }
            var g = Graphics.FromImage(tmpImage ?? output);
            
            //High quality
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.DrawImage(input, 0, 0, width, height);
            g.Dispose();
            if (tmpImage != null)
            {
                //Only need to take the first (because of grayscale the get the one with the best quality) of the 4 colors of the 32 bits
                var bounds = new Rectangle(0, 0, width, height);
                var src = output.LockBits(bounds, ImageLockMode.WriteOnly, output.PixelFormat);
                var dst = tmpImage.LockBits(bounds, ImageLockMode.ReadOnly, tmpImage.PixelFormat);
                ImagingUnsafe.ApplyFunction(dst, src, Processing.Functions.GetFirstByte);
                output.UnlockBits(src);
                tmpImage.UnlockBits(dst);
                tmpImage.Dispose();
            }

            return BitmapMemoryPressure.Add(output);
        }
        #endregion

        /// <summary>
        /// Loads the given image.
        /// </summary>
        public static Bitmap Load(string filename)
        {
            try
            {
                var image = Image.FromFile(filename);
                if (image is Bitmap)
                    return BitmapMemoryPressure.Add((Bitmap)image);
                else
                {
                    image.Dispose();
                    throw new ArgumentException("The image is not in bitmap format.");
                }
            }
            catch (Exception ex)
            {
                throw new ArgumentException("Failed to load bitmap from file '" + filename + "'.", ex);
            }
        }

        #region Internals

        #region Comparison

        internal static bool Compare(BitmapSource imageSource, Bitmap feature, FindOptions options)
        {
            Imaging.Match bestMatch;
            return Compare(imageSource, feature, options, new Validate.Options(), out _, out bestMatch);
        }

        internal static bool Compare(BitmapSource imageSource, Bitmap feature, FindOptions options, Validate.Options validateOptions, out double? effectiveSimilarity, out Imaging.Match closestMatch)
        {
            TestReport.AppendReportItem(ReportLevel.Info,
                CoreResources.ImageOperationCategory,
                CoreResources.ImageOperationProgressDialogMessage,
                true,
                null,
                true);

            var searchOptions = options.Clone();
            searchOptions.Timeout = searchOptions.Timeout * Core.Configuration.Current.Adapter.TimeoutFactor;
            System.DateTime endTime = System.DateTime.Now + Duration.ToTimeSpan(searchOptions.Timeout);
            bool result;

            using (var skipScope = SkipScope.Create())
            {
                do
                {
                    result = CompareIteration(imageSource.Image, feature, searchOptions, validateOptions, out effectiveSimilarity, out closestMatch);

                    if (result || searchOptions.Timeout == Duration.Zero)
                        break;

                    if (skipScope.SkipRequested)
                        break;

                    ThreadOps.TracedSleep(ElementEngine.Instance.timeoutEpsilon);
                }
                while (!skipScope.SkipRequested && System.DateTime.Now < endTime && imageSource.Refresh());
            }
            return result;
        }

        private static bool CompareIteration(Bitmap image, Bitmap feature, FindOptions options, Validate.Options validateOptions, out double? effectiveSimilarity, out Match closestMatch)
        {
            if (image == null)
                throw new ArgumentNullException("image");

            if (feature == null)
                throw new ArgumentNullException("feature");

            if (options == null)
                options = FindOptions.Default;

            if (validateOptions == null)
                validateOptions = new Validate.Options();

            effectiveSimilarity = null;
            closestMatch = new Match(Rectangle.Empty, 0);

            if (feature.Width > image.Width || feature.Height > image.Height)
            {
                effectiveSimilarity = -1;
                return false;
            }

            Bitmap preparedImage = null;
            Bitmap preparedFeature = null;
            var imageRect = new Rectangle(0, 0, image.Width, image.Height);
            var clipping = Rectangle.Intersect(options.Clipping, imageRect);
            if (clipping != Rectangle.Empty && clipping != imageRect)
            {
                var cropped = Crop(image, clipping);
                imageRect = new Rectangle(0, 0, cropped.Width, cropped.Height);
                preparedImage = cropped;
            }

            var featureRect = new Rectangle(0, 0, feature.Width, feature.Height);
            if (imageRect != featureRect)
            {
                TryDispose(preparedImage);
                return false;
            }

            var preprocessing = options.Preprocessing;
            var grayscale = (preprocessing & Preprocessings.Grayscale) == Preprocessings.Grayscale;
            var edges = (preprocessing & Preprocessings.Edges) == Preprocessings.Edges;
            var edgesSobel = (preprocessing & Preprocessings.EdgesSobel) == Preprocessings.EdgesSobel;
            var threshold = (preprocessing & Preprocessings.Threshold) == Preprocessings.Threshold;

            Point offset;
            var processedImage = Processing.Preprocess(preparedImage ?? image, grayscale, ref edges, edgesSobel, threshold, 1, 1, out offset);
            TryDispose(preparedImage);
            preparedImage = processedImage;
            preparedFeature = Processing.Preprocess(feature, grayscale, ref edges, edgesSobel, threshold, 1, 1, out offset);

            if (options.IgnoreRectangles.Count > 0)
            {
                var ignoreRects = new List<Rectangle>();
                imageRect = clipping == Rectangle.Empty ? imageRect : clipping;
                foreach (var ignoreRect in options.IgnoreRectangles)
                {
                    var rect = Rectangle.Intersect(imageRect, ignoreRect);
                    rect.Offset(-imageRect.X, -imageRect.Y);
                    ignoreRects.Add(rect);
                }

                var filledImage = FillRectangles(preparedImage ?? image, Brushes.Black, ignoreRects);
                var filledFeature = FillRectangles(preparedFeature ?? feature, Brushes.Black, ignoreRects);
                TryDispose(preparedImage);
                TryDispose(preparedFeature);
                preparedImage = filledImage;
                preparedFeature = filledFeature;
            }

            var reportSimilarity = validateOptions.ReportSimilarity != 0 || validateOptions.ReportDifferenceImages != 0;
            var searchSimilarity = reportSimilarity ? 0 : options.Similarity;
            var maxMatches = reportSimilarity ? 0 : 1;
            var matches = Processing.FindImage(preparedImage ?? image, preparedFeature ?? feature, searchSimilarity, findImageWindowRadius, maxMatches);
            var result = matches.Any(m => m.Similarity >= options.Similarity);

            if (reportSimilarity)
            {
                effectiveSimilarity = matches.Max(m => m.Similarity);
                var bestSimilarity = effectiveSimilarity;
                closestMatch = matches.Find(m => m.Similarity == bestSimilarity);
            }

            TryDispose(preparedImage);
            TryDispose(preparedFeature);
            return result;
        }
        #endregion Comparison

        #region Containment

        internal static bool Contains(BitmapSource imageSource, Bitmap feature, FindOptions options)
        {
            return Find(imageSource, feature, options, 1).Count > 0;
        }

        internal static bool Contains(BitmapSource imageSource, Bitmap feature, FindOptions options, Validate.Options validateOptions, out double? effectiveSimilarity, out Match closestMatch)
        {
            return Find(imageSource, feature, options, 1, validateOptions, out effectiveSimilarity, out closestMatch).Count > 0;
        }
        #endregion Containment

        #region Find
        private static List<Match> Find(BitmapSource imageSource, Bitmap feature, FindOptions options)
        {
            return Find(imageSource, feature, options, 0);
        }

        internal static List<Match> Find(BitmapSource imageSource, Bitmap feature, FindOptions options, int maxMatches)
        {
            return Find(imageSource, feature, options, maxMatches, new Validate.Options(), out _, out _);
        }

        internal static List<Match> Find(BitmapSource imageSource, Bitmap feature, FindOptions options, int maxMatches, Validate.Options validateOptions, out double? effectiveSimilarity, out Imaging.Match closestMatch)
        {
            TestReport.AppendReportItem(ReportLevel.Info,
                CoreResources.ImageOperationCategory,
                CoreResources.ImageOperationProgressDialogMessage,
                true,
                null,
                true);

            var searchOptions = options.Clone();
            searchOptions.Timeout = searchOptions.Timeout * Core.Configuration.Current.Adapter.TimeoutFactor;
            System.DateTime endTime = System.DateTime.Now + Duration.ToTimeSpan(searchOptions.Timeout);
            List<Match> list;
            using (var skipScope = SkipScope.Create())
            {
                do
                {
                    list = FindIteration(imageSource.Image, feature, searchOptions, maxMatches, validateOptions, out effectiveSimilarity, out closestMatch);

                    if (list.Count > 0 || searchOptions.Timeout == Duration.Zero)
                        break;

                    if (skipScope.SkipRequested)
                        break;

                    ThreadOps.TracedSleep(ElementEngine.Instance.timeoutEpsilon);
                }
                while (!skipScope.SkipRequested && System.DateTime.Now < endTime && imageSource.Refresh());
            }
            return list;
        }

        private static List<Match> FindIteration(Bitmap image, Bitmap feature, FindOptions options, int maxMatches, Validate.Options validateOptions, out double? effectiveSimilarity, out Match closestMatch)
        {
            if (image == null)
                throw new ArgumentNullException("image");

            if (feature == null)
                throw new ArgumentNullException("feature");

            if (options == null)
                options = FindOptions.Default;

            if (validateOptions == null)
                validateOptions = new Validate.Options();

            effectiveSimilarity = null;
            closestMatch = null;

            Bitmap preparedImage = null;
            Bitmap preparedFeature = null;
            var offset = Point.Empty;
            double scaleWidth = 1;
            double scaleHeight = 1;
            var imageRect = new Rectangle(0, 0, image.Width, image.Height);
            var clipping = Rectangle.Intersect(options.Clipping, imageRect);
            if (clipping != Rectangle.Empty && clipping != imageRect)
            {
                var cropped = Crop(image, clipping);
                offset.Offset(clipping.Location);
                preparedImage = cropped;
            }

            // Positions of the similarity map that must not be considered as a match
            var ignoreMap = options.IgnoreRectangles.Count > 0 ? new bool[imageRect.Width, imageRect.Height] : null;
            foreach (var ignoreRect in options.IgnoreRectangles)
            {
                var rect = ignoreRect;
                rect.Offset(-feature.Width / 2, -feature.Height / 2);
                var ignoreArea = Rectangle.Intersect(imageRect, rect);
                for (int y = ignoreArea.Y; y < ignoreArea.Bottom; y++)
                {
                    for (int x = ignoreArea.X; x < ignoreArea.Right; x++)
                    {
                        ignoreMap[x, y] = true;
                    }
                }
            }

            var preprocessing = options.Preprocessing;
            var grayscale = (preprocessing & Preprocessings.Grayscale) == Preprocessings.Grayscale;
            var edges = (preprocessing & Preprocessings.Edges) == Preprocessings.Edges;
            var edgesSobel = (preprocessing & Preprocessings.EdgesSobel) == Preprocessings.EdgesSobel;
            var threshold = (preprocessing & Preprocessings.Threshold) == Preprocessings.Threshold;

            if ((preprocessing & Preprocessings.Downsize) == Preprocessings.Downsize)
            {
                CalculateScale(preparedImage ?? image, preparedFeature ?? feature, options.DownsizeTargetCosts, edges, edgesSobel, out scaleWidth, out scaleHeight);
            }

            Point featureOffset;
            preparedFeature = Processing.Preprocess(feature, grayscale, ref edges, edgesSobel, threshold, scaleWidth, scaleHeight, out featureOffset);
            offset.Offset(featureOffset);

            Point imageOffset;
            var processedImage = Processing.Preprocess(preparedImage ?? image, grayscale, ref edges, edgesSobel, threshold, scaleWidth, scaleHeight, out imageOffset);
            TryDispose(preparedImage);
            preparedImage = processedImage;
            offset.Offset(-imageOffset.X, -imageOffset.Y);

            var reportSimilarity = validateOptions.ReportSimilarity != 0 || validateOptions.ReportDifferenceImages != 0;
            var searchSimilarity = reportSimilarity ? 0 : options.Similarity;
            var matches = FindMatchesParallel(preparedImage ?? image, preparedFeature ?? feature, searchSimilarity, reportSimilarity ? 0 : maxMatches, ignoreMap);

            if (reportSimilarity)
            {
                effectiveSimilarity = matches.Max(m => m.Similarity);
                var bestSimilarity = effectiveSimilarity;
                closestMatch = matches.Find(m => m.Similarity == bestSimilarity);
                matches = matches.Where(m => m.Similarity >= options.Similarity).ToList();
            }

            // Translate the matches back to the coordinates and size of the original image
            var featureSize = feature.Size;
            scaleWidth = 1 / scaleWidth;
            scaleHeight = 1 / scaleHeight;
            foreach (var match in matches)
            {
                match.OffsetScaleLocation(offset.X, offset.Y, scaleWidth, scaleHeight);
                match.Size = featureSize;
            }

            TryDispose(preparedImage);
            TryDispose(preparedFeature);
            return matches;
        }
        #endregion Find
        internal static bool IsAllBlack(Bitmap image)
        {
            if (image == null)
                throw new ArgumentNullException("image");

            var srcData = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadOnly, image.PixelFormat);
            var pixelMask = Processing.GetPixelFormatMask(image.PixelFormat);
            bool res = true;
            try
            {
                res = ImagingUnsafe.AllPixelsEqualTo(srcData, 0, pixelMask);
            }
            catch (Exception ex)
            {
                logger.Warn($"ImagingUnsafe.AllPixelsEqualTo throwed an exception: {ex}");
            }

            image.UnlockBits(srcData);
            return res;
        }

        internal static Bitmap FillRectangles(Bitmap image, Brush brush, IList<Rectangle> rects)
        {
            if (rects.Count == 0) return ImagingUnsafe.Copy(image);

            Bitmap filledImage;
            if (image.PixelFormat == PixelFormat.Format8bppIndexed)
            {
                var boundingRectangle = new Rectangle(0, 0, image.Width, image.Height);
                var tmpImage = new Bitmap(image.Width, image.Height);
                var g1 = Graphics.FromImage(tmpImage);
                g1.DrawImage(image, 0, 0);
                g1.FillRectangles(brush, rects.ToArray());
                g1.Dispose();
                filledImage = ImagingUnsafe.Create(image.Width, image.Height, image);
                var src = filledImage.LockBits(boundingRectangle, ImageLockMode.WriteOnly, filledImage.PixelFormat);
                var dst = tmpImage.LockBits(boundingRectangle, ImageLockMode.ReadOnly, tmpImage.PixelFormat);
                ImagingUnsafe.ApplyFunction(dst, src, Processing.Functions.GetFirstByte);
                filledImage.UnlockBits(src);
                tmpImage.UnlockBits(dst);
                tmpImage.Dispose();
            }
            else
            {
                filledImage = ImagingUnsafe.Copy(image);
                using (var g = Graphics.FromImage(filledImage))
                {
                    g.FillRectangles(brush, rects.ToArray());
                }
            }
            return filledImage;
        }

        private Bitmap CaptureImageInternal(Element element, int delay = 500, bool ensureVisible = true)
        {
            using (Performance.ThreadScope(30, "Element.CaptureImageInternal"))
            {
                var foreground = IntPtr.Zero;

                try
                {
                    if (element != null)
                    {
                        if (element.IsRemote)
                        {
                            return CaptureCroppedRemoteScreenshot(element);
                        }

                        if (element.IsSnapshot)
                        {
                            return CaptureImageHiddenInternal(element);
                        }
                    }
                    // take picture of desktop
                    else
                    {
                        ensureVisible = false;
                        delay = 0;
                    }

                    using (new Core.Util.CursorContext(Cursors.WaitCursor))
                    {
                        using (new Core.Util.HideFormsContext(element != null ? element.ScreenRectangle : Host.Local.Element.ScreenRectangle))
                        {
                            if (ensureVisible)
                            {
                                foreground = Win32.GetForegroundWindow();
                                if (!element.EnsureVisible() && !element.Visible)
                                {
                                    return null;
                                }
                            }

                            Core.Util.SafeThreadSleep(delay);

                            return BlitFromDesktopDc(element);
                        }
                    }
                }
                catch (Exception)
                {
                    return null;
                }
                finally
                {
                    // restore foreground window
                    if (foreground != IntPtr.Zero)
                    {
                        Win32.BringToForeground(foreground);
                    }
                }
            }
        }

        private CompressedImage CaptureCompressedImageInternal(Element element, bool ensureVisible)
        {
            using (var image = CaptureImageInternal(element, 500, ensureVisible))
            {
                if (image == null)
                    return null;

                return new CompressedImage(image);
            }
        }

        [System.Runtime.InteropServices.DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private static extern int GetPackageFullName(IntPtr hProcess, ref int packageFullNameLength, System.Text.StringBuilder packageFullName);

        private static bool IsUWPApp(int processId)
        {
            var proc = System.Diagnostics.Process.GetProcessById(processId);
            var _appModelId = 255;
            var sb = new System.Text.StringBuilder(_appModelId);
            int ret = GetPackageFullName(proc.Handle, ref _appModelId, sb);
            if (ret == 0)
            {
                return true;
            }

            return false;
        }
        private Bitmap CaptureImageHiddenInternal(Element element)
        {
            using (new Core.Util.CursorContext(Cursors.WaitCursor))
            {
                var remote = element.FlavorElement as IRemoteElement;
                if (remote != null)
                {
                    return remote.CaptureScreenshot();
                }

                if (element.IsSnapshot)
                {
                    return GetExistingScreenshot(element);
                }

                return CaptureNewScreenshot(element);
            }
        }

        private Bitmap CaptureImageAutoInternal(Element element, bool ensureVisibleIfNeeded)
        {
            var useOpenGlCapture = element != null && !Core.Configuration.Current.Imaging.UseHiddenImageCapture;

            var image = (element == null || useOpenGlCapture) ? null : CaptureImageHiddenInternal(element);

            if (image == null)
            {
                image = CaptureImageInternal(element, ensureVisibleIfNeeded ? 500 : 0, ensureVisibleIfNeeded);
            }

            return image;
        }

        private Bitmap CaptureNewScreenshot(Element element)
        {
            var target = element;
            Bitmap screenShot = null;
            var parentRect = Rectangle.Empty;

            // Walk up the tree until a candidate is found which provides an image
            // and has a native window handle or is a parent of a WebDocument
            while (target != null &&
                target.Parent != null &&
                (!(((target.HasCapability("nativewindow") || target.HasCapability("webdocument")) && target.GetAttributeValue("handle") != null))))
            {
                target = target.Parent;
            }

            screenShot = TryBackgroundCaptureBitmap(target);
            if (screenShot == null && target.Parent != null)
            {
                // use slower desktop capture method including additional client areas of the parent popup window
                target = target.Parent;
                screenShot = CaptureImageHiddenInternal(target);
            }

            if (target != null && ((!target.HasCapability("nativewindow") && target.HasCapability("webdocument")) || target.HasCapability("cefwebelement") || target.HasCapability("cefwebdocument")))
            {
                Win32.GetWindowRect((IntPtr)target.GetAttributeValue("handle"), out parentRect);
            }

            if (screenShot != null)
            {
                if (!parentRect.IsEmpty || element != target)
                {
                    var screenRect = parentRect.IsEmpty ? target.ScreenRectangle : parentRect;
                    screenShot = CutFromCandidateRectangle(screenShot, element.ScreenRectangle, screenRect);
                }
            }

            return screenShot;
        }

        private static void TryDispose(IDisposable disp)
        {
            if (disp != null)
            {
                disp.Dispose();
            }
        }

        private static void TryUnlockBits(Bitmap image, BitmapData data)
        {
            if (image != null && data != null)
            {
                try
                {
                    image.UnlockBits(data);
                }
                catch (Exception e)
                {
                    logger.Debug(e, "Unlocking image data failed. {0}");
                }
            }
        }


        // Calculates scale factor from target costs.
        // Difference types:
        // a) Image equality
        //      diffRect = Max(widthImage - widthObj + 1, 0) * Max(heightImage - heightObj + 1, 0)
        // b) Differential image
        //      diffRect = widthImage * heightImage + Max(0, widthScaled - widthImage) * Max(0, heightScaled - heightImage)
        // Target cost = objSize * diffRect / scale
        // Takes max size of both difference types to meet target scale for every possible case
        //
        // By default scaleWidth = scaleHeight. Difference is calculated from width and height parameter.
        private static void CalculateScale(Bitmap image, Bitmap feature, double downsizeTargetCosts, bool edges, bool edgesSobel, out double scaleWidth, out double scaleHeight)
        {
            var widthFeatureCalc = feature.Width;
            var heightFeatureCalc = feature.Height;

            if (edges)
            {
                if (!edgesSobel && feature.Width >= 5 && feature.Height >= 5)
                {
                    widthFeatureCalc -= 4;
                    heightFeatureCalc -= 4;
                }
                else
                {
                    widthFeatureCalc -= 2;
                    heightFeatureCalc -= 2;
                }
            }

            var objSize = (double)(image.Width - widthFeatureCalc) * (image.Height - heightFeatureCalc) * widthFeatureCalc * heightFeatureCalc;
            var downsizeTarget = Math.Sqrt(Math.Sqrt(downsizeTargetCosts / objSize));

            // don't downsize if feature or image size is below 30%
            downsizeTarget = Math.Max(0.3, Math.Min(downsizeTarget, 1));

            var widthScaled = Convert.ToInt32(widthFeatureCalc * downsizeTarget);
            var heightScaled = Convert.ToInt32(heightFeatureCalc * downsizeTarget);

            // either scaled width or height must have size 8 at least.
            widthScaled = Math.Min(widthFeatureCalc, Math.Max(widthScaled, 8));
            heightScaled = Math.Min(heightFeatureCalc, Math.Max(heightScaled, 8));

            scaleWidth = (double)widthScaled / widthFeatureCalc;
            scaleHeight = (double)heightScaled / heightFeatureCalc;
        }

        private static Exception TryFindSingleInternal(Element element, Bitmap feature, FindOptions options,
            out Match match)
        {
            try
            {
                return TryFindSingleInternal(BitmapSource.Create(element), feature, options, out match);
            }
            catch (Exception e)
            {
                match = null;
                return e;
            }
        }

        private static Exception TryFindSingleInternal(Bitmap image, Bitmap feature, FindOptions options, out Match match)
        {
            return TryFindSingleInternal(BitmapSource.Create(image), feature, options, out match);
        }

        private static Exception TryFindSingleInternal(BitmapSource imageSource, Bitmap feature, FindOptions options, out Match match)
        {
            match = null;

            if (feature == null)
                return new ArgumentNullException("feature");

            var opts = options ?? FindOptions.Default;
            var matches = Find(imageSource, feature, opts, opts.BestMatch ? 0 : 1);

            if (matches.Count <= 0) return new ImageNotFoundException(imageSource.Image, feature);

            if (opts.BestMatch)
                matches.Sort(new MatchSimilarityComparer(true));

            match = matches[0];
            return null;
        }
        #endregion

        /// <summary>
        /// The method uses multiple threads available to speed up the calculations.
        /// </summary>
        public static bool UseMultiThreading { get; set; } = true;

        private static List<Match> FindMatchesParallel(Bitmap image, Bitmap feature, double searchSimilarity, int maxMatches,
            bool[,] ignoreMap = null)
        {
            var windowRadius = findImageWindowRadius;
            var cpuCount = UseMultiThreading ? Environment.ProcessorCount : 1;
            var widthImg = image.Width;
            var heightImg = image.Height;
            var widthFeat = feature.Width;
            var heightFeat = feature.Height;

            Rectangle imgRect = new Rectangle(Point.Empty, image.Size);
            var imgParts = new List<Rectangle>() { imgRect };

            // Determine iterations needed to split images into n same size regions
            double width = Math.Log((double)widthImg / widthFeat, 2);
            double height = Math.Log((double)heightImg / heightFeat, 2);

            // Split into smaller pieces, until max layers count is reached (num of cpus), 
            // but at least half node minimal feature size
            for (int i = 0; i < width && imgParts.Count * 2 <= cpuCount; i++)
            {
                imgParts = SplitX(imgParts);
            }

            for (int i = 0; i < height && imgParts.Count * 2 <= cpuCount; i++)
            {
                imgParts = SplitY(imgParts);
            }

            // Perform search in parallel background tasks
            var tasks = new List<Task<Tuple<double[,], Point>>>();
            var tmpImages = new List<Bitmap>();
            foreach (var slice in imgParts)
            {
                Bitmap img = image;
                Bitmap feat = feature;
                bool[,] ignore = ignoreMap;
                if (slice != imgRect)
                {
                    img = Crop(image, slice);
                    tmpImages.Add(img);
                    feat = (Bitmap)feature.Clone();
                    tmpImages.Add(feat);
                    ignore = ignoreMap?.Slice(slice.X, slice.Right, slice.Y, slice.Bottom);
                }

                tasks.Add(Task.Run(() => new Tuple<double[,], Point>(
                    Processing.CreateSimilarityMap(img, feat, searchSimilarity, windowRadius, maxMatches, ignore),
                    slice.Location
                )));
            }

            var resultMap = Aggregate(tasks.Select(t => t.Result));

            tmpImages.ForEach(e => e.Dispose());
            
            return Processing.ProcessSimilarityMap(resultMap, windowRadius, feature.Size);

            double[,] Aggregate(IEnumerable<Tuple<double[,], Point>> results)
            {
                var splitMaps = results;
                var similarityMap = new double[image.Width + findImageWindowRadius * 2, image.Height + findImageWindowRadius * 2];

                // Put all sub maps together
                foreach (var mapResult in splitMaps)
                {
                    var offsetMap = mapResult.Item1;
                    var offset = mapResult.Item2;
                    for (int y = findImageWindowRadius; y < offsetMap.GetLength(1) - findImageWindowRadius; y++)
                    {
                        for (int x = findImageWindowRadius; x < offsetMap.GetLength(0) - findImageWindowRadius; x++)
                        {
                            double val = offsetMap[x, y];
                            if (val == 0)
                                continue;

                            similarityMap[x + offset.X, y + offset.Y] = offsetMap[x, y];
                        }
                    }
                }

                return similarityMap;
            }

            List<Rectangle> SplitX(List<Rectangle> toSplit)
            {
                // Split and consider half element size of feature with previous and next element
                var newElements = new List<Rectangle>();
                foreach (var element in toSplit)
                {
                    var halfX = element.Width / 2.0 + feature.Width / 2.0;
                    if (halfX <= 1)
                    {
                        return toSplit;
                    }

                    var firstWidth = (int)Math.Floor(halfX);
                    newElements.Add(new Rectangle(element.X, element.Y, firstWidth, element.Height));
                    newElements.Add(
                        new Rectangle(element.X + firstWidth - feature.Width, element.Y, (int)Math.Ceiling(halfX), element.Height));
                }

                return newElements;
            }

            List<Rectangle> SplitY(List<Rectangle> toSplit)
            {
                // Split and consider half element size of feature with previous and next element
                var newElements = new List<Rectangle>();
                foreach (var element in toSplit)
                {
                    var halfY = element.Height / 2.0 + feature.Height / 2.0;
                    if (halfY <= 1)
                    {
                        return toSplit;
                    }

                    var firstHeight = (int)Math.Floor(halfY);
                    newElements.Add(new Rectangle(element.X, element.Y, element.Width, firstHeight));
                    newElements.Add(
                        new Rectangle(element.X, element.Y + firstHeight - feature.Height, element.Width, (int)Math.Ceiling(halfY)));
                }

                return newElements;
            }
        }

        #region Nested Types

        /// <summary>
        /// Represents the the options to be used in image searching operations.
        /// </summary>
        public sealed class FindOptions : IFormattable, IEquatable<FindOptions>
        {
            internal static readonly FindOptions defaultInit = new FindOptions(1, Preprocessings.None, Rectangle.Empty, true, 1e7, Duration.Zero);
            private double similarity;
            private double downsizeTargetCosts;
            private Duration timeout;

            #region Constructors

            /// <summary>
            ///     Creates and initializes a new instance of the <see cref="FindOptions" />
            ///     class with the default settings.
            /// </summary>
            public FindOptions()
                : this(Default)
            {
            }

            /// <summary>
            ///     Creates and initializes a new instance of the <see cref="FindOptions" />
            ///     class with the default options where the similarity has been replaced
            ///     by the specified value.
            /// </summary>
            /// <param name="similarity">The required similarity.</param>
            public FindOptions(double similarity)
                : this(Default)
            {
                Similarity = similarity;
            }

            /// <summary>
            ///     Creates and initializes a new instance of the <see cref="FindOptions" />
            ///     class with the default options where the preprocessing has been replaced
            ///     by the specified value.
            /// </summary>
            /// <param name="preprocessing">The required preprocessing.</param>
            public FindOptions(Preprocessings preprocessing)
                : this(Default)
            {
                Preprocessing = preprocessing;
            }

            /// <summary>
            ///     Creates and initializes a new instance of the <see cref="FindOptions" />
            ///     class with the default options where the clipping has been replaced
            ///     by the specified value.
            /// </summary>
            /// <param name="clipping">The required clipping.</param>
            public FindOptions(Rectangle clipping)
                : this(Default)
            {
                Clipping = clipping;
            }

            /// <summary>
            ///     Creates and initializes a new instance of the <see cref="FindOptions" />
            ///     class with the default options where the similarity and the
            ///     preprocessing have been replaced by the specified values.
            /// </summary>
            /// <param name="similarity">The required similarity.</param>
            /// <param name="preprocessing">The required preprocessing.</param>
            public FindOptions(double similarity, Preprocessings preprocessing)
                : this(Default)
            {
                Similarity = similarity;
                Preprocessing = preprocessing;
            }

            /// <summary>
            ///     Creates and initializes a new instance of the <see cref="FindOptions" />
            ///     class with the default options where similarity, preprocessing and clipping
            ///     has been replaced by the specified values.
            /// </summary>
            /// <param name="similarity">The required similarity.</param>
            /// <param name="preprocessing">The required preprocessing.</param>
            /// <param name="clipping">The required clipping.</param>
            public FindOptions(double similarity, Preprocessings preprocessing, Rectangle clipping)
                : this(Default)
            {
                Similarity = similarity;
                Preprocessing = preprocessing;
                Clipping = clipping;
            }

            /// <summary>
            /// Creates and initializes a new instance of the <see cref="FindOptions"/>
            /// class with the default options where similarity, preprocessing, clpping and best match
            /// has been replaced by the specified values.
            /// </summary>
            /// <param name="similarity">The required similarity.</param>
            /// <param name="preprocessing">The required preprocessing.</param>
            /// <param name="clipping">The required clipping.</param>
            /// <param name="bestMatch">Retrieve only best matches or not.</param>
            public FindOptions(double similarity, Preprocessings preprocessing, Rectangle clipping, bool bestMatch)
                : this(Default)
            {
                Similarity = similarity;
                Preprocessing = preprocessing;
                Clipping = clipping;
                BestMatch = bestMatch;
            }

            /// <summary>
            /// Creates and initializes a new instance of the <see cref="FindOptions"/>
            /// class with the default options where similarity, preprocessing, clpping, best match and downsize target costs
            /// has been replaced by the specified values.
            /// </summary>
            /// <param name="similarity">The required similarity.</param>
            /// <param name="preprocessing">The required preprocessing.</param>
            /// <param name="clipping">The required clipping.</param>
            /// <param name="bestMatch">Retrieve only best matches or not.</param>
            /// <param name="downsizeTargetCosts">Target costs (could be exceeded) which is reference point for downsizing costs. The higher the slower the search. The lower the less accurate. Default value is 10,000,000.</param>
            public FindOptions(double similarity, Preprocessings preprocessing, Rectangle clipping, bool bestMatch,
                double downsizeTargetCosts)
                : this(Default)
            {
                Similarity = similarity;
                Preprocessing = preprocessing;
                Clipping = clipping;
                BestMatch = bestMatch;
                DownsizeTargetCosts = downsizeTargetCosts;
            }

            [DisplayName("Ignore rectangles")]
            [TypeConverter(typeof(CollectionConverter))]
            [Editor("Ranorex.Controls.RectangleCollectionEditor, Ranorex.Controls", typeof(UITypeEditor))]
            public IList<Rectangle> IgnoreRectangles { get; } = new List<Rectangle>();

            /// <summary>
            ///     Creates and initializes a new instance of the <see cref="FindOptions" />
            ///     class with the specified values.
            /// </summary>
            /// <param name="similarity">The required similarity.</param>
            /// <param name="preprocessing">The required preprocessing.</param>
            /// <param name="clipping">The required clipping.</param>
            /// <param name="bestMatch">Retrieve only best matches or not.</param>
            /// <param name="downsizeTargetCosts">Target costs (could be exceeded) which is reference point for downsizing costs. The higher the slower the search. The lower the less accurate. Default value is 10,000,000.</param>
            /// <param name="timeout">
            /// The period of time, relative to the point in time that the
            /// image search starts, at which the image search is to end.
            /// </param>
            public FindOptions(double similarity, Preprocessings preprocessing, Rectangle clipping, bool bestMatch, double downsizeTargetCosts, Duration timeout)
            {
                Similarity = similarity;
                Preprocessing = preprocessing;
                Clipping = clipping;
                BestMatch = bestMatch;
                DownsizeTargetCosts = downsizeTargetCosts;
                Timeout = timeout;
            }

            /// <summary>
            ///     Creates and initializes a new instance of the <see cref="FindOptions" />
            ///     class with the specified values.
            /// </summary>
            /// <param name="similarity">The required similarity.</param>
            /// <param name="preprocessing">The required preprocessing.</param>
            /// <param name="clipping">The required clipping.</param>
            /// <param name="bestMatch">Retrieve only best matches or not.</param>
            /// <param name="downsizeTargetCosts">Target costs (could be exceeded) which is reference point for downsizing costs. The higher the slower the search. The lower the less accurate. Default value is 10,000,000.</param>
            /// <param name="timeout">
            /// The period of time, relative to the point in time that the
            /// image search starts, at which the image search is to end.
            /// </param>
            /// <param name="ignoreRectangles">The rectangles to ignore during search</param>
            public FindOptions(double similarity, Preprocessings preprocessing, Rectangle clipping,
                bool bestMatch, double downsizeTargetCosts, Duration timeout, IList<Rectangle> ignoreRectangles)
            {
                Similarity = similarity;
                Preprocessing = preprocessing;
                Clipping = clipping;
                BestMatch = bestMatch;
                DownsizeTargetCosts = downsizeTargetCosts;
                Timeout = timeout;
                IgnoreRectangles = new List<Rectangle>(ignoreRectangles);
            }

            // Used for cloning.
            private FindOptions(FindOptions original)
                : this(original.similarity, original.Preprocessing, original.Clipping, original.BestMatch, original.downsizeTargetCosts, original.timeout, original.IgnoreRectangles)
            {
            }

            #endregion Constructors

            #region Default

            private static readonly int typeHashCode = typeof(FindOptions).GetHashCode();

            /// <summary>
            ///     Gets or sets the default <see cref="FindOptions" />.
            /// </summary>
            public static FindOptions Default
            {
                get { return Core.Configuration.Current.Imaging.DefaultFindOptions; }
                set { Core.Configuration.Current.Imaging.DefaultFindOptions = value; }
            }

            #endregion Default

            #region Properties

            /// <summary>
            /// The find image operation will look for the most similar image if true, otherwise only the first found image is returned.
            /// </summary>
            [DisplayName("Best match")]
            public bool BestMatch { get; set; }

            /// <summary>
            ///     Gets or sets the clipping.
            /// </summary>
            /// <remarks>
            /// The value <c>Rectangle.Empty</c> indicates no clipping (default).
            /// </remarks>
            public Rectangle Clipping { get; set; }

            /// <summary>
            ///     Gets or sets the preprocessing.
            /// </summary>
            [Browsable(false)]
            public Preprocessings Preprocessing { get; set; }

            /// <summary>
            ///     Gets or sets the similarity.
            /// </summary>
            /// <exception cref="T:System.ArgumentOutOfRangeException">
            ///     The value is less than 0.0 or greater than 1.0.
            /// </exception>
            [Browsable(false)]
            public double Similarity
            {
                get { return similarity; }
                set
                {
                    if (value < 0 || value > 1)
                        throw new ArgumentOutOfRangeException("value", "must lie between 0.0 and 1.0 (inclusive).");

                    similarity = value;
                }
            }

            /// <summary>
            /// Target costs for downsizing feature and image. The higher the slower the search. Default value is 10,000,000.
            /// </summary>
            [DisplayName("Downsize quality")]
            public double DownsizeTargetCosts
            {
                get { return downsizeTargetCosts; }
                set
                {
                    if (value < 0)
                        throw new ArgumentOutOfRangeException("value", "must be positive");

                    downsizeTargetCosts = value;
                }
            }

            /// <summary>
            /// Gets or sets the timeout to retry to find a specified image
            /// </summary>
            /// <exception cref="ArgumentOutOfRangeException">
            ///  Timeout property is negative.
            /// </exception>
            [Browsable(false)]
            public Duration Timeout
            {
                get { return timeout; }
                set
                {
                    if (value == null) value = Duration.Zero;

                    if (value.TimeSpan < TimeSpan.Zero)
                        throw new ArgumentOutOfRangeException("value", "must not be negative.");
                    timeout = value;
                }
            }
            #endregion Properties

            #region Operators

            /// <summary>
            ///     Determines whether the specified instances of <see cref="FindOptions" />
            ///     are equal.
            /// </summary>
            /// <param name="a">The first instance.</param>
            /// <param name="b">The second instance.</param>
            /// <returns><c>true</c> if the instances are equal; otherwise, <c>false</c>.</returns>
            public static bool operator ==(FindOptions a, FindOptions b)
            {
                return Equals(a, b);
            }

            /// <summary>
            ///     Determines whether the specified instances of <see cref="FindOptions" />
            ///     are different.
            /// </summary>
            /// <param name="a">The first instance.</param>
            /// <param name="b">The second instance.</param>
            /// <returns><c>true</c> if the instances are different; otherwise, <c>false</c>.</returns>
            public static bool operator !=(FindOptions a, FindOptions b)
            {
                return !Equals(a, b);
            }

            #endregion Operators

            #region Equality

            /// <summary>
            ///     Determines whether the specified object is equal to the
            ///     current instance.
            /// </summary>
            /// <param name="obj">
            ///     The object to compare with the current instance.
            /// </param>
            /// <returns>
            ///     <c>true</c> if the specified object is equal to the current instance;
            ///     otherwise, <c>false</c>.
            /// </returns>
            public override bool Equals(object obj)
            {
                return Equals(this, obj as FindOptions);
            }

            /// <summary>
            ///     Determines whether the specified options are equal to this instance.
            /// </summary>
            /// <param name="other">The instance to compare.</param>
            /// <returns><c>true</c> if the options are equal; otherwise, <c>false</c>.</returns>
            public bool Equals(FindOptions other)
            {
                return Equals(this, other);
            }

            /// <summary>
            ///     Serves as a hash function for a particular type.
            /// </summary>
            /// <returns>
            ///     A hash code for the current <see cref="Object" />.
            /// </returns>
            public override int GetHashCode()
            {
                return typeHashCode;
            }

            /// <summary>
            ///     Determines whether the specified <see cref="FindOptions" />
            ///     instances are considered equal.
            /// </summary>
            /// <param name="a">The first instance.</param>
            /// <param name="b">The second instance.</param>
            /// <returns><c>true</c> if the instances are equal; otherwise, <c>false</c>.</returns>
            public static bool Equals(FindOptions a, FindOptions b)
            {
                if (ReferenceEquals(a, b))
                    return true;
                if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                    return false;

                return a.similarity == b.similarity &&
                    a.Preprocessing == b.Preprocessing &&
                    a.Clipping == b.Clipping &&
                    a.IgnoreRectangles.SequenceEqual(b.IgnoreRectangles) &&
                    a.BestMatch == b.BestMatch &&
                    a.downsizeTargetCosts == b.downsizeTargetCosts &&
                    a.timeout == b.timeout;
            }

            #endregion Equality

            /// <summary>
            /// Create a shallow copy of the instance.
            /// </summary>
            /// <returns>A shallow copy of the instance.</returns>
            public FindOptions Clone()
            {
                return new FindOptions(this);
            }

            /// <summary>
            /// Returns the string representation of this find options instance.
            /// </summary>
            public override string ToString()
            {
                return ToString("g");
            }

            /// <summary>
            /// Returns the string representation of this find options instance using the <paramref name="format"/>:
            /// <list type="bullet">
            /// <item><term>g</term><description>General format to display the class instance's values.</description></item>
            /// <item><term>s</term><description>Standard format designated for the <see cref="Parse(string)"/> method.</description></item>
            /// <item><term>r</term><description>Round-trip format.</description></item>
            /// </list>
            /// </summary>
            public string ToString(string format)
            {
                return ToString(format, null);
            }

            /// <summary>
            /// Returns the string representation of this find options instance using the <paramref name="format"/>:
            /// <list type="bullet">
            /// <item><term>g</term><description>General format to display the class instance's values.</description></item>
            /// <item><term>s</term><description>Standard format designated for the <see cref="Parse(string)"/> method.</description></item>
            /// <item><term>r</term><description>Round-trip format.</description></item>
            /// </list>
            /// </summary>
            public string ToString(string format, IFormatProvider formatProvider)
            {
                var givenFormat = format;

                if (string.IsNullOrEmpty(format))
                    format = "g";

                format = format.ToLowerInvariant();

                if (format == "g")
                {
                    var ignoreStrings = IgnoreRectangles.Select(rectangle => rectangle.ToString());
                    return $"{{Similarity={similarity}; Preprocessing={Preprocessing}; Clipping={Clipping}; BestMatch={BestMatch}; DownsizeTargetCosts={downsizeTargetCosts}; Timeout={timeout}; IgnoreRectangles={{{string.Join(", ", ignoreStrings)}}}}}";
                }
                
                if (format == "s" || format == "r")
                {
                    const string separator = ";";
                    return string.Join(separator, ValueConverter.ToString(similarity),
                                                  ValueConverter.ToString(Preprocessing),
                                                  ValueConverter.ToString(Clipping),
                                                  ValueConverter.ToString(BestMatch),
                                                  ValueConverter.ToString(downsizeTargetCosts),
                                                  ValueConverter.ToString(timeout)) +
                                                  (IgnoreRectangles.Any()? $"{separator}{string.Join("|", IgnoreRectangles.Select(rectangle => ValueConverter.ToString(rectangle)))}" : "");
                }

                throw new FormatException($"Invalid format string '{givenFormat}'.");
            }

            /// <summary>
            /// Parses the given string and converts into a new <see cref="FindOptions"/> instance.
            /// </summary>
            /// <exception cref="ArgumentNullException">
            ///  <paramref name="findOptionsString"/> is <code>null</code>.
            /// </exception>
            /// <exception cref="FormatException">
            ///  <paramref name="findOptionsString"/> has an invalid format.
            /// </exception>
            public static FindOptions Parse(string findOptionsString)
            {
                FindOptions findOptions;
                Exception innerException = TryParseInternal(findOptionsString, out findOptions);

                if (innerException != null)
                {
                    throw innerException;
                }

                return findOptions;
            }

            /// <summary>
            /// Performs a parsing conversion from a string to find options.
            /// </summary>
            /// <param name="findOptionsString">
            /// A string containing a struct to convert.
            /// </param>
            /// <param name="findOptions">The parsed find options.</param>
            /// <returns>
            /// <c>true</c> if the value was converted successfully; otherwise,
            /// <c>false</c>.
            /// </returns>
            public static bool TryParse(string findOptionsString, out FindOptions findOptions)
            {
                return TryParseInternal(findOptionsString, out findOptions) == null;
            }

            private static Exception TryParseInternal(string findOptionsString, out FindOptions findOptions)
            {
                string originalFindOptionsString = findOptionsString;
                findOptions = null;
                Exception innerException = null;

                if (findOptionsString == null)
                {
                    return new ArgumentNullException("findOptionsString");
                }

                FindOptions result = new FindOptions(defaultInit);
                try
                {
                    string[] parts = StringTools2.SplitAndRemoveNominations(findOptionsString, ';');

                    if (parts.Length < 5 || parts.Length > 7)
                        throw new ArgumentException("Find options string must have 5 to 7 parts.");

                    result.Similarity = ValueConverter.FromString<double>(parts[0]);
                    result.Preprocessing = ValueConverter.FromString<Preprocessings>(parts[1]);
                    result.Clipping = ValueConverter.FromString<Rectangle>(parts[2]);
                    result.BestMatch = ValueConverter.FromString<bool>(parts[3]);
                    result.DownsizeTargetCosts = ValueConverter.FromString<double>(parts[4]);

                    if (parts.Length > 5)
                    {
                        var formatException = false;
                        try
                        {
                            result.Timeout = ValueConverter.FromString<Duration>(parts[5]);
                        }
                        catch (FormatException)
                        {
                            formatException = true;
                        }

                        if (formatException || parts.Length == 7)
                        {
                            var rects = parts[parts.Length - 1];
                            foreach (var rectStr in StringTools2.SplitAndRemoveNominations(rects, '|'))
                                result.IgnoreRectangles.Add(ValueConverter.FromString<Rectangle>(rectStr));
                        }
                    }

                    findOptions = result;
                }
                catch (Exception exception)
                {
                    innerException = new FormatException("Invalid string format for find options: '" + originalFindOptionsString + "'.", exception);
                }

                return innerException;
            }
        }

        /// <summary>
        /// Defines preprocessings to be applied on search operations.
        /// </summary>
        [Editor("Ranorex.Controls.FlagsEnumUIEditor, Ranorex.Controls", typeof(UITypeEditor))]
        [Flags]
        public enum Preprocessings
        {
            /// <summary>
            /// No preprocessing.
            /// </summary>
            None = 0,

            /// <summary>
            /// The images are converted into grayscale images.
            /// </summary>
            Grayscale = 1,

            /// <summary>
            /// The edges within the images are detected.
            /// </summary>
            Edges = 2 + Grayscale,

            /// <summary>
            /// Edges within the image are detected by using the sobel operator.
            /// See: https://en.wikipedia.org/wiki/Sobel_operator
            /// </summary>
            EdgesSobel = 16 + Edges,

            /// <summary>
            /// The images are scaled down before searching,
            /// so that the overall search is faster.
            /// </summary>
            Downsize = 4,

            /// <summary>
            /// Images are treated as black and white images, so that every pixel having at least
            /// grey value 128 is considered as white, otherwise it is treated as black.
            /// </summary>
            Threshold = 8 + Grayscale
        }

        /// <summary>
        ///     Represents a match. The match contains the location of the image match
        ///     and the similarity.
        /// </summary>
        public class Match
        {
            private Rectangle rect;
            private readonly double similarity;

            /// <summary>
            ///     Initializes a new instance of the <see cref="T:Match" /> class.
            /// </summary>
            /// <param name="x">The x coordinate of the best match rectangle.</param>
            /// <param name="y">The y coordinate of the best match rectangle.</param>
            /// <param name="width">The width of the best match rectangle.</param>
            /// <param name="height">The height of the best match rectangle.</param>
            /// <param name="similarity">The similarity of the best match.</param>
            public Match(int x, int y, int width, int height, double similarity)
                : this(new Rectangle(x, y, width, height), similarity)
            {
            }

            /// <summary>
            ///     Initializes a new instance of the <see cref="T:Match" /> class.
            /// </summary>
            /// <param name="location">The location of the best match rectangle.</param>
            /// <param name="size">The size of the best match rectangle.</param>
            /// <param name="similarity">The similarity of the best match.</param>
            public Match(Point location, Size size, double similarity)
                : this(new Rectangle(location, size), similarity)
            {
            }

            /// <summary>
            ///     Initializes a new instance of the <see cref="T:Match" /> class.
            /// </summary>
            /// <param name="rect">The best match rectangle.</param>
            /// <param name="similarity">The similarity of the best match.</param>
            public Match(Rectangle rect, double similarity)
            {
                this.rect = rect;
                this.similarity = similarity;
            }

            /// <summary>
            ///     Gets the location of the best match rectangle.
            /// </summary>
            public Point Location
            {
                get { return rect.Location; }
            }

            /// <summary>
            ///     Gets the size of the best match rectangle.
            /// </summary>
            public Size Size
            {
                get { return rect.Size; }
                internal set { rect.Size = value; }
            }

            /// <summary>
            ///     Gets the similarity of the best match.
            /// </summary>
            public double Similarity
            {
                get { return similarity; }
            }

            /// <summary>
            /// Returns a string that represents the current instance.
            /// </summary>
            public override string ToString()
            {
                return rect + " " + ValueConverter.ToString(similarity);
            }


            /// <summary>
            /// Sorts a list of matches in-place according to the <paramref name="comparer"/> object.
            /// </summary>
            /// <param name="matches">List of matches to sort.</param>
            /// <param name="comparer">The sorting algorithm to use.</param>
            public static void Sort(List<Match> matches, IComparer<Match> comparer)
            {
                matches.Sort(comparer);
            }

            /// <summary>Converts a match value to an equivalent location value.</summary>
            /// <returns>A location value equivalent to the input match value.</returns>
            /// <param name="match">The match to convert.</param>
            public static implicit operator Location(Match match)
            {
                return ToLocation(match);
            }

            /// <summary>Converts a match value to an equivalent location value.</summary>
            /// <returns>A location value equivalent to the input match value.</returns>
            /// <param name="match">The match to convert.</param>
            public static Location ToLocation(Match match)
            {
                var matchedRect = match.rect;

                matchedRect.Offset(Convert.ToInt32(matchedRect.Width * 0.5),
                                   Convert.ToInt32(matchedRect.Height * 0.5));

                return new Location(matchedRect.Location);
            }

            /// <summary>
            /// Adjust the <see cref="Location"/> by scaling the values and offset it, so the changes are
            /// relative to the global image.
            /// </summary>
            /// <param name="xOffset">The x offset.</param>
            /// <param name="yOffset">The y offset.</param>
            /// <param name="widthScale">The width scale.</param>
            /// <param name="heightScale">The height scale.</param>
            internal void OffsetScaleLocation(double xOffset, double yOffset, double widthScale, double heightScale)
            {
                rect.X = Convert.ToInt32(rect.X * widthScale + xOffset);
                rect.Y = Convert.ToInt32(rect.Y * heightScale + yOffset);
            }
        }

        /// <summary>
        /// Provides a similarity comparator for comparing two <see cref="Match"/> objects.
        /// </summary>
        public class MatchSimilarityComparer : IComparer<Match>
        {
            private readonly bool descending;

            /// <summary>
            /// Initializes a new instance of the <see cref="MatchSimilarityComparer"/> object with descending sorting order.
            /// </summary>
            public MatchSimilarityComparer()
                : this(true)
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="MatchSimilarityComparer"/> object.
            /// </summary>
            /// <param name="descending">Sets a value that indicates descending sorting order or not.</param>
            public MatchSimilarityComparer(bool descending)
            {
                this.descending = descending;
            }

            /// <summary>
            /// Compares two <see cref="Match"/> object according to their similarity property.
            /// </summary>
            public int Compare(Match x, Match y)
            {
                int result;
                if (x.Similarity == y.Similarity)
                {
                    result = 0;
                }
                else if (x.Similarity < y.Similarity)
                {
                    result = -1;
                }
                else
                {
                    result = 1;
                }
                return descending ? result * -1 : result;
            }

            /// <summary>
            /// Sorts <paramref name="matches"/> matches according to their <see cref="Match.Similarity"/>.
            /// </summary>
            /// <param name="matches">List of <see cref="Match"/> results.</param>
            /// <param name="descending">Sets a value wether the order is descending or ascending.</param>
            public static void Sort(List<Match> matches, bool descending)
            {
                Match.Sort(matches, new MatchSimilarityComparer(descending));
            }
        }

        public class Processing
        {
            internal class Functions{
                public static readonly Functions Instance = new Functions();
                public static byte Sum(int a, int b)
                {
                    if (a < 0)
                        a = -a;
                    if (b < 0)
                        b = -b;
                    int c = a + b;
                    if (c > 255)
                        c = 255;
                    return (byte)c;
                }

                public static byte GetFirstByte(int value)
                {
                    return (byte)(255 & value);
                }

                public byte Crop(int value)
                {
                    if (value > 255)
                        value = 255;
                    if (value < 0)
                        value = 0;
                    return (byte)value;
                }
            }

            /// <summary>
            /// Scales filter results into the byte range.
            /// </summary>
            private class Scale
            {
                private readonly int offset;
                private readonly int factor;

                public Scale(int offset, int factor)
                {
                    this.offset = offset;
                    this.factor = factor;
                }

                public byte ScaleDown(int value)
                {
                    return (byte)(value / factor + offset);
                }

                public byte ScaleUp(int value)
                {
                    return (byte)(value * factor + offset);
                }
            }

            private delegate void ApplyFilterDelegate(BitmapData inputData, BitmapData outputData, int[,] coeffs);

            /// <summary>
            /// The size (no of squared rows and columns) of the Laplace kernel matrix.
            /// </summary>
            private const int KernelSize = 3;

            /// <summary>
            /// The Laplace kernel matrix.
            /// </summary>
            public static int[,] LaplaceKernel3x3
            {
                get
                {
                    return new int[,]
                        {
                            { -1, -2, -1 },
                            { -2, 12, -2 },
                            { -1, -2, -1 }
                        };
                }
            }

            /// <summary>
            /// The size (no of squared rows and columns) of the Laplace kernel matrix.
            /// </summary>
            private const int KernelSize5x5 = 5;

            /// <summary>
            /// The Laplace kernel matrix.
            /// </summary>
            public static int[,] LaplaceKernel5x5
            {
                get
                {
                    return new int[,]
                        {
                            { -1, -1, -1, -1, -1 },
                            { -1, -2, -4, -2, -1 },
                            { -2, -4, 42, -4, -2 },
                            { -1, -2, -4, -2, -1},
                            { -1, -1, -1, -1, -1}
                        };
                }
            }

            /// <summary>
            /// Performs a color 2 grayscale and an edge detection transformation
            /// if required. Furthermore the image is scaled if required.
            /// </summary>
            public static Bitmap Preprocess(Bitmap image, bool grayscale, bool edges, bool threshold, double scaleWidth, double scaleHeight)
            {
                Point offset;
                return Preprocess(image, grayscale, ref edges, threshold, scaleWidth, scaleHeight, out offset);
            }

            public static Bitmap Preprocess(Bitmap image, bool grayscale, ref bool edges, bool threshold, double scaleWidth, double scaleHeight, out Point offset)
            {
                return Preprocess(image, grayscale, ref edges, false, threshold, scaleWidth, scaleHeight, out offset);
            }

            public static Bitmap Preprocess(Bitmap image, bool grayscale, ref bool edges, bool useSobel, bool threshold, double scaleWidth, double scaleHeight, out Point offset)
            {
                if (image == null)
                    throw new ArgumentNullException("image");

                Bitmap output = null;
                offset = Point.Empty;
                // Non-indexed image received
                if (grayscale && image.PixelFormat != PixelFormat.Format8bppIndexed)
                    output = ConvertRgbToGrayscaleImage(image);

                if (edges)
                {
                    int width = (output ?? image).Width;
                    int height = (output ?? image).Height;
                    if (width >= KernelSize && height >= KernelSize)
                    {
                        int outXAndY;
                        Bitmap edgDet;
                        if (useSobel)
                        {
                            edgDet = DetectEdgesSobel(output ?? image);
                            outXAndY = 1;
                        }
                        else
                        {
                            edgDet = DetectEdgesLaplace(output ?? image, false, out outXAndY);
                        }

                        var edges2 = Crop(edgDet, new Rectangle(outXAndY, outXAndY, width - (2 * outXAndY), height - (2 * outXAndY)));
                        offset.Offset(-outXAndY, -outXAndY);
                        edgDet.Dispose();
                        TryDispose(output);
                        output = edges2;
                    }
                    else
                    {
                        edges = false;
                    }
                }

                if (threshold)
                {
                    var thresholdImage = Threshold(output ?? image, 128);
                    TryDispose(output);
                    output = thresholdImage;
                }

                if (scaleWidth != 1 || scaleHeight != 1)
                {
                    var scaled = Resize(output ?? image, scaleWidth, scaleHeight);
                    TryDispose(output);
                    output = scaled;
                }

                return BitmapMemoryPressure.Add(output ?? ImagingUnsafe.Copy(image));
            }


            /// <summary>
            /// Performs color2grayscale transformation.
            /// </summary>
            public static Bitmap ConvertRgbToGrayscaleImage(Bitmap input)
            {
                return ConvertRgbToGrayscaleImageY(input);
            }

            /// <summary>
            /// Performs color2grayscale transformation with the Y of YV algorithm.
            /// </summary>
            public static Bitmap ConvertRgbToGrayscaleImageY(Bitmap input)
            {
                return ConvertRgbToGrayscaleImage(input, 0.299, 0.587, 0.114);
            }

            /// <summary>
            /// Performs color2grayscale transformation with the ITU-R BT.709 coefficients.
            /// </summary>
            public static Bitmap ConvertRgbToGrayscaleImageBT709(Bitmap input)
            {
                return ConvertRgbToGrayscaleImage(input, 0.2126, 0.7152, 0.0722);
            }

            /// <summary>
            /// Performs color2grayscale transformation with the RMY coefficients.
            /// </summary>
            public static Bitmap ConvertRgbToGrayscaleImageRMY(Bitmap input)
            {
                return ConvertRgbToGrayscaleImage(input, 0.5, 0.419, 0.081);
            }

            /// <summary>
            /// Performs color2grayscale transformation with the given coefficients.
            /// </summary>
            public static Bitmap ConvertRgbToGrayscaleImage(Bitmap input, double coeffR, double coeffG, double coeffB)
            {
                if (input == null)
                    throw new ArgumentNullException("input");

                int width = input.Width;
                int height = input.Height;
                var rect = new Rectangle(0, 0, width, height);
                Bitmap grayscaled = CreateGrayscaleImage(width, height);

                BitmapData cleared;
                try
                {
                    cleared = input.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                }
                catch (Exception ex)
                {
                    throw new ArgumentException("Cannot convert input bitmap to " + PixelFormat.Format24bppRgb.ToString() + " pixel format.", ex);
                }
                var grayed = grayscaled.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);

                ImagingUnsafe.Convert24bppRgbTo8bppIndexed(cleared, grayed, coeffB, coeffG, coeffR);
                input.UnlockBits(cleared);
                grayscaled.UnlockBits(grayed);

                return grayscaled;
            }

            public static Bitmap Threshold(Bitmap input, byte threshold)
            {
                if (input == null)
                    throw new ArgumentNullException("input");

                var tmpImg = false;
                if (input.PixelFormat != PixelFormat.Format8bppIndexed)
                {
                    input = ConvertRgbToGrayscaleImage(input);
                    tmpImg = true;
                }

                int width = input.Width;
                int height = input.Height;
                var rect = new Rectangle(0, 0, width, height);
                var output = BitmapMemoryPressure.Add(ImagingUnsafe.Create(width, height, input));

                var src = input.LockBits(rect, ImageLockMode.ReadOnly, input.PixelFormat);
                var dst = output.LockBits(rect, ImageLockMode.WriteOnly, output.PixelFormat);

                ImagingUnsafe.ApplyFunction(src, dst, value => value < threshold ? (byte)0 : (byte)255);

                input.UnlockBits(src);
                if (tmpImg)
                {
                    input.Dispose();
                }

                output.UnlockBits(dst);

                return output;
            }

            /// <summary>
            /// Edge detection using laplace filter
            /// </summary>
            public static Bitmap DetectEdges(Bitmap input)
            {
                return DetectEdgesLaplace(input);
            }

            public static Bitmap DetectEdgesSobel(Bitmap input)
            {
                if (input == null)
                    throw new ArgumentNullException("input");

                var tmpImg = false;
                if (input.PixelFormat != PixelFormat.Format8bppIndexed)
                {
                    input = ConvertRgbToGrayscaleImage(input);
                    tmpImg = true;
                }

                int width = input.Width;
                int height = input.Height;
                var rect = new Rectangle(0, 0, width, height);

                var xMat = new Bitmap(width, height, PixelFormat.Format32bppRgb);
                var yMat = new Bitmap(width, height, PixelFormat.Format32bppRgb);
                var retImg = CreateGrayscaleImage(width, height);

                // Create a BitmapData and Lock all pixels to be written
                var src = input.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format8bppIndexed);
                var srcDataX = xMat.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format32bppRgb);
                var srcDataY = yMat.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format32bppRgb);
                var dst = retImg.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);

                ImagingUnsafe.Apply3x3Filter32bppRgbOutput(src, srcDataX, new[,] { { 1, 0, -1 }, { 2, 0, -2 }, { 1, 0, -1 } });
                ImagingUnsafe.Apply3x3Filter32bppRgbOutput(src, srcDataY, new[,] { { 1, 2, 1 }, { 0, 0, 0 }, { -1, -2, -1 } });
                ImagingUnsafe.ApplyFunction(srcDataX, srcDataY, dst, Functions.Sum);

                input.UnlockBits(src);
                if (tmpImg)
                    input.Dispose();

                xMat.UnlockBits(srcDataX);
                yMat.UnlockBits(srcDataY);
                xMat.Dispose();
                yMat.Dispose();

                retImg.UnlockBits(dst);

                return retImg;
            }

            /// <summary>
            /// Edge detection using laplace filter
            /// </summary>
            public static Bitmap DetectEdgesLaplace(Bitmap input)
            {
                int margin;
                return DetectEdgesLaplace(input, false, out margin);
            }

            /// <summary>
            /// Edge detection using laplace filter
            /// </summary>
            public static Bitmap DetectEdgesLaplace(Bitmap input, bool scale, out int margin)
            {
                if (input == null)
                    throw new ArgumentNullException("input");

                int[,] kernel;

                if (input.Width >= KernelSize5x5 && input.Height >= KernelSize5x5)
                {
                    kernel = LaplaceKernel5x5;
                    margin = 2;
                }
                else
                {
                    kernel = LaplaceKernel3x3;
                    margin = 1;
                }

                if (scale)
                    return FilterScaled(input, kernel);

                return Filter(input, kernel);
            }

            public static Bitmap Filter(Bitmap input, int[,] filterKernel)
            {
                if (input == null)
                    throw new ArgumentNullException("input");

                var tmpImg = false;
                if (input.PixelFormat != PixelFormat.Format8bppIndexed)
                {
                    input = ConvertRgbToGrayscaleImage(input);
                    tmpImg = true;
                }

                int width = input.Width;
                int height = input.Height;
                var rect = new Rectangle(0, 0, width, height);
                Bitmap output = CreateGrayscaleImage(width, height);

                // Create a BitmapData and Lock all pixels to be written
                BitmapData src = input.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format8bppIndexed);
                BitmapData dst = output.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);

                if (filterKernel.Rank == 2 && filterKernel.GetLength(0) == KernelSize && filterKernel.GetLength(1) == KernelSize)
                {
                    ImagingUnsafe.Apply3x3Filter8bbbIndexedOutput(src, dst, filterKernel);
                }
                else if (filterKernel.Rank == 2 && filterKernel.GetLength(0) == KernelSize5x5 && filterKernel.GetLength(1) == KernelSize5x5)
                {
                    ImagingUnsafe.Apply5x5Filter8bbbIndexedOutput(src, dst, filterKernel);
                }
                else
                {
                    throw new ArgumentException("Filter kernel must have size 3x3 or 5x5.", "filterKernel");
                }

                input.UnlockBits(src);
                if (tmpImg)
                    input.Dispose();

                output.UnlockBits(dst);

                return output;
            }

            public static Bitmap FilterScaled(Bitmap input, int[,] filterKernel)
            {
                if (input == null)
                    throw new ArgumentNullException("input");

                var tmpImg = false;
                if (input.PixelFormat != PixelFormat.Format8bppIndexed)
                {
                    input = ConvertRgbToGrayscaleImage(input);
                    tmpImg = true;
                }

                ApplyFilterDelegate applyMethod;
                if (filterKernel.Rank == 2 && filterKernel.GetLength(0) == KernelSize &&
                    filterKernel.GetLength(1) == KernelSize)
                {
                    applyMethod = ImagingUnsafe.Apply3x3Filter32bppRgbOutput;
                }
                else if (filterKernel.Rank == 2 && filterKernel.GetLength(0) == KernelSize5x5 &&
                         filterKernel.GetLength(1) == KernelSize5x5)
                {
                    applyMethod = ImagingUnsafe.Apply5x5Filter32bppRgbOutput;
                }
                else
                {
                    throw new ArgumentException("Filter kernel must have size 3x3 or 5x5.", "filterKernel");
                }

                int width = input.Width;
                int height = input.Height;
                var rect = new Rectangle(0, 0, width, height);
                var intermediate = new Bitmap(width, height, PixelFormat.Format32bppRgb);
                Bitmap output = CreateGrayscaleImage(width, height);

                // Create a BitmapData and Lock all pixels to be written
                BitmapData src = input.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format8bppIndexed);
                BitmapData nrmdst = intermediate.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format32bppRgb);
                BitmapData dst = output.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);

                applyMethod.Invoke(src, nrmdst, filterKernel);

                int max = 0;
                int min = 0;

                // find max and min
                foreach (int val in filterKernel)
                {
                    max += Math.Abs(val);
                }
                foreach (int val in filterKernel)
                {
                    min += Math.Min(0, val);
                }

                var scale = new Scale(255 * min / max, max);
                ImagingUnsafe.ApplyFunction(nrmdst, dst, scale.ScaleDown);

                input.UnlockBits(src);
                if (tmpImg)
                    input.Dispose();

                intermediate.UnlockBits(nrmdst);
                intermediate.Dispose();
                output.UnlockBits(dst);

                return output;
            }
            /// <summary>
            /// Searches for a given image in an another image.
            /// </summary>
            /// <remarks>
            ///     Image format must be PixelFormat.Format8bppIndexed.
            /// </remarks>
            /// <param name="image">The image in which the feature is searched for.</param>
            /// <param name="feature">The feature to search for.</param>
            /// <param name="similarityThreshold">The similarity threshold.</param>
            /// <param name="windowRadius">The window radius.</param>
            /// <param name="maxMatches">The maximum number of matches in the results to be returned by this function.</param>
            /// <param name="ignoreMap">The image regions that can be ignored during find</param>
            /// <returns>A list of <see cref="Match"/>es containing all matches.</returns>
            public static List<Match> FindImage(
                Bitmap image,
                Bitmap feature,
                double similarityThreshold,
                int windowRadius,
                int maxMatches,
                bool[,] ignoreMap = null)
            {
                if (image == null)
                    throw new ArgumentNullException("image");

                if (feature == null)
                    throw new ArgumentNullException("feature");

                double[,] similarityMap = CreateSimilarityMap(image, feature, similarityThreshold, windowRadius, maxMatches, ignoreMap);
                return ProcessSimilarityMap(similarityMap, windowRadius, feature.Size);
            }

            /// <summary>
            /// Sums up the image elements until a value equal 0 is found,
            /// while one of the parameter values denote the starting point.
            /// </summary>
            /// <param name="startRect">The start area.</param>
            /// <param name="input">The image to search in.</param>
            /// <param name="result">The bounding rectangle.</param>
            /// <returns>
            /// The clicked area.
            /// </returns>
            public static Bitmap DetectClickRegion(Bitmap input, Rectangle startRect, out Rectangle result)
            {
                var gray = ConvertRgbToGrayscaleImage(input);
                var laplaced = Filter(input, LaplaceKernel3x3);
                gray.Dispose();
                var rect = new Rectangle(0, 0, laplaced.Width, laplaced.Height);
                BitmapData data = laplaced.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format8bppIndexed);
                result = ImagingUnsafe.DetectClickRegion(startRect, data);
                laplaced.UnlockBits(data);
                return laplaced;
            }

            internal static double[,] CreateSimilarityMap(
                    Bitmap image,
                    Bitmap feature,
                    double similarityThreshold,
                    int windowRadius,
                    int maxMatches,
                    bool[,] ignoreMap
                )
            {
                if (similarityThreshold < 0 || similarityThreshold > 1)
                    throw new ArgumentOutOfRangeException("similarityThreshold", "must lie between 0.0 and 1.0 (inclusive).");

                if (maxMatches < 0)
                    throw new ArgumentOutOfRangeException("maxMatches", "must not be negative.");

                if (feature.Width > image.Width || feature.Height > image.Height)
                    throw new ArgumentException("Feature size must not be greater than image size.");

                PixelFormat format = image.PixelFormat;

                BitmapData featureData;
                try
                {
                    featureData = feature.LockBits(new Rectangle(0, 0, feature.Width, feature.Height), ImageLockMode.ReadOnly, format);
                }
                catch (Exception ex)
                {
                    throw new ArgumentException("Cannot convert feature bitmap to the pixel format (" + format.ToString() + ") of the image.", ex);
                }
                // ReSharper disable once AssignNullToNotNullAttribute
                BitmapData imageData = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadOnly, format);


                double[,] similarityMap = ImagingUnsafe.FindImage(imageData, featureData, similarityThreshold, windowRadius, (uint)maxMatches, ignoreMap);

                image.UnlockBits(imageData);
                // ReSharper disable once AssignNullToNotNullAttribute
                feature.UnlockBits(featureData);
                return similarityMap;
            }

            internal static List<Match> ProcessSimilarityMap(
                double[,] similarityMap,
                int windowRadius,
                Size feature)
            {
                var result = new List<Match>();

                for (int y = windowRadius,
                         lengthY = similarityMap.GetLength(1) - windowRadius; y < lengthY; ++y)
                {
                    for (int x = windowRadius,
                             lengthX = similarityMap.GetLength(0) - windowRadius; x < lengthX; ++x)
                    {
                        double val = similarityMap[x, y];
                        if (val != 0 /* == no match */)
                        {
                            // Optimize by checking neighbours
                            for (int i = y - windowRadius, tempLengthY = y + windowRadius;
                                 i <= tempLengthY; ++i)
                            {
                                for (int j = x - windowRadius, tempLengthX = x + windowRadius;
                                     j <= tempLengthX; ++j)
                                {
                                    if (similarityMap[j, i] > val)
                                    {
                                        // --> i, outer loop be aborted
                                        val = -1; // done
                                        i = int.MaxValue - 1;
                                        break;
                                    }
                                }
                            }

                            // Was there an higher neighbour nearby?
                            if (val != -1)
                            {
                                result.Add(new Match(x - windowRadius,
                                                     y - windowRadius,
                                                     feature.Width,
                                                     feature.Height,
                                                     val));
                            }
                        }
                    }
                }
                return result;
            }

            /// <summary>
            /// <para>Returns an image displaying the differences between two images.</para>
            /// <para>
            /// Note that this method does not perform any checking whether the <paramref name="actualImage"/>
            /// fits at the given location. A good way for assuring this if using this method together
            /// with <see cref="FindImage"/> is to create the <c>actualImage</c> from the <c>origImage</c>
            /// with the method <see cref="Resize"/> using the sizes of the feature being searched for.
            /// </para>
            /// </summary>
            /// <param name="refImage">The original image, e. g., the image searched in.</param>
            /// <param name="actualImage">
            ///     The actual image. If its size is different from <paramref name="refImage"/>, then the
            ///     comparing region within <paramref name="refImage"/> starts at the location of <paramref name="match"/>.
            /// </param>
            /// <param name="match">match point region</param>
            /// <param name="clipping">ignored clipping region</param>
            /// <param name="diffImageType">
            /// The differences image type.
            /// See <see cref="Processing.DifferencesImageType"/> for details.
            /// </param>
            /// <returns>The differences image.</returns>
            internal static Bitmap GetDifferencesImage(Bitmap refImage, Bitmap actualImage, Match match, Rectangle clipping, DifferencesImageType diffImageType)
            {
                if (refImage == null)
                    throw new ArgumentNullException("refImage");
                if (actualImage == null)
                    throw new ArgumentNullException("actualImage");
                if (match == null)
                    throw new ArgumentNullException("match");

                if (clipping.Width > 0 && clipping.Height > 0)
                {
                    // adjust match point coordinates, if clipping was applied
                    var p = match.Location;
                    p.Offset(clipping.Location);
                    match = new Match(p, match.Size, match.Similarity);
                }

                var rect = new Rectangle(0, 0, refImage.Width, refImage.Height);

                Bitmap adjActualImage = null;
                if (refImage.Width != actualImage.Width || refImage.Height != actualImage.Height)
                {
                    adjActualImage = ImagingUnsafe.Create(rect.Width, rect.Height, actualImage);
                    BitmapData source = actualImage.LockBits(new Rectangle(0, 0, actualImage.Width, actualImage.Height), ImageLockMode.ReadOnly, actualImage.PixelFormat);
                    BitmapData dest = adjActualImage.LockBits(rect, ImageLockMode.WriteOnly, adjActualImage.PixelFormat);
                    ImagingUnsafe.Crop(source, dest, new Rectangle(match.Location.X, match.Location.Y, refImage.Width, refImage.Height));
                    actualImage.UnlockBits(source);
                    adjActualImage.UnlockBits(dest);
                }

                PixelFormat pixelFormat = (diffImageType == DifferencesImageType.EqualityMask) ? PixelFormat.Format32bppRgb : refImage.PixelFormat;
                BitmapData actualImgBmpData = null,
                refImgBmpData = null,
                diffImgBmpData = null;
                Bitmap diffImage = null;

                try
                {
                    actualImgBmpData = (adjActualImage ?? actualImage).LockBits(rect, ImageLockMode.ReadOnly, pixelFormat);
                    refImgBmpData = refImage.LockBits(rect, ImageLockMode.ReadOnly, pixelFormat);

                    diffImage = BitmapMemoryPressure.Add(new Bitmap(refImage.Width, refImage.Height, pixelFormat));
                    diffImgBmpData = diffImage.LockBits(rect, ImageLockMode.WriteOnly, pixelFormat);

                    if (diffImageType == DifferencesImageType.EqualityMask)
                    {
                        UInt32 pixelMask = GetPixelFormatMask(pixelFormat);
                        UInt32 whiteValue = All32BitsSet & pixelMask; // white color respecting bits per pixel
                                                                      // the actual difference image on all left-hand pixels
                        ImagingUnsafe.ApplyFunction(refImgBmpData, actualImgBmpData, diffImgBmpData,
                            new ImagingUnsafe.FunctionTwoArguments<UInt32, UInt32>((imgA, imgB) => (imgA & pixelMask) == (imgB & pixelMask) ? 0u : whiteValue));
                    }
                    else if (diffImageType == DifferencesImageType.Differential)
                    {
                        ImagingUnsafe.ApplyFunctionOnEveryByte(refImgBmpData, actualImgBmpData, diffImgBmpData,
                            new ImagingUnsafe.FunctionTwoArguments<byte, byte>((a, b) => (byte)(127 + (a - b) / 2)));
                    }
                    else
                        throw new ArgumentException("Unhandled differences image type '" + diffImageType + "'.", "diffImageType");
                }
                finally // pro unlocking:
                {
                    TryUnlockBits(adjActualImage ?? actualImage, actualImgBmpData);
                    TryUnlockBits(refImage, refImgBmpData);
                    TryUnlockBits(diffImage, diffImgBmpData);

                    if (adjActualImage != null)
                    {
                        adjActualImage.Dispose();
                    }
                }
                return diffImage;
            }

            internal enum DifferencesImageType { EqualityMask, Differential }

            internal static uint GetPixelFormatMask(PixelFormat pixelFormat)
            {
                bool isAlpha = (Image.IsAlphaPixelFormat(pixelFormat));
                int relevantPixelFormatSize = GetRelevantPixelFormatSize(pixelFormat) - ((isAlpha) ? 8 : 0);
                return (uint)~((relevantPixelFormatSize % BITS_PER_UINT == 0) ? 0 : (-1 << relevantPixelFormatSize));
            }

            /// <summary>
            /// Number of bits in an unsigned integer.
            /// </summary>
            private const int BITS_PER_UINT = 32;

            private const uint All32BitsSet = uint.MaxValue;

            /// <summary>
            /// Gets the relevant number of bits per pixel for a given pixel format.
            /// </summary>
            /// <param name="pixelFormat">
            /// A pixel format for which the relevant bits per pixel has to be found.
            /// </param>
            /// <returns>
            /// An integer indicating how many bits in the format are relevant.
            /// </returns>
            /// <remarks>
            /// "Relevant bits" means those in each byte, which actually define the pixels and
            /// not those which are just wasted for alignment reasons.
            /// </remarks>
            private static int GetRelevantPixelFormatSize(PixelFormat pixelFormat)
            {
                int rpfs = Image.GetPixelFormatSize(pixelFormat);
                // Format32bppRgb carries 8 bits that are not used
                if (pixelFormat == PixelFormat.Format32bppRgb)
                {
                    rpfs -= 8;
                }
                return rpfs;
            }

            private static Bitmap CreateGrayscaleImage(int width, int height)
            {
                Bitmap p = BitmapMemoryPressure.Add(new Bitmap(width, height, PixelFormat.Format8bppIndexed));
                // Modify the bitmap's palette to become all shades of gray
                var c = p.Palette;
                Color[] f = c.Entries;

                // Initialize all shades of gray
                for (int i = 0, entriesLength = f.Length; i < entriesLength; ++i)
                {
                    f[i] = Color.FromArgb(i, i, i);
                }

                // Assign the new bitmap the modified palette
                p.Palette = c;
                return p;
            }

        }

        /// <summary>
        /// Represents a bitmap source for bitmap refreshing.
        /// </summary>
        internal abstract class BitmapSource
        {
            private static readonly NLog.Logger logger = LogManager.GetCurrentClassLogger();

            public Bitmap Image { get; private set; }

            public static BitmapSource Create(Bitmap image)
            {
                return new SimpleBitmapSource(image);
            }

            public static BitmapSource Create(Element element)
            {
                return new ElementBitmapSource(element);
            }

            /// <summary>
            /// Refreshes the bitmap from its source.
            /// </summary>
            /// <returns>True, if the image has been refreshed from the source. Otherwise false is returned.</returns>
            public bool Refresh()
            {
                try
                {
                    var image = RefreshImpl();
                    if (image != null)
                    {
                        Image.Dispose();
                        Image = image;
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    logger.Warn(() => "Failed to refresh bitmap from source. " + ex);
                }

                return false;
            }

            protected abstract Bitmap RefreshImpl();

            protected BitmapSource(Bitmap image)
            {
                Image = image ?? throw new ArgumentNullException("image");
            }

            public class SimpleBitmapSource : BitmapSource
            {
                public SimpleBitmapSource(Bitmap image)
                    : base(image)
                {
                }

                protected override Bitmap RefreshImpl()
                {
                    return null;
                }
            }

            public class ElementBitmapSource : BitmapSource
            {
                private readonly Element element;

                public ElementBitmapSource(Element element)
                    : base(Capture(element))
                {
                    this.element = element;
                }

                protected override Bitmap RefreshImpl()
                {
                    return Capture(element);
                }

                private static Bitmap Capture(Element element)
                {
                    if (element == null)
                        throw new ArgumentNullException("element");

                    var image = CaptureImageAuto(element, true);
                    if (image == null)
                        throw new RanorexException("Failed to capture an image of element " + element + ".");

                    return image;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Imaging"/> class.
        /// </summary>
        public Imaging()
        {
        }

        /// <summary>
        /// <para>
        /// Informs the garbage collector about the unmanaged memory held by bitmaps.
        /// </para>
        /// <para>
        /// An instance is attached as tag to a bitmap. It adds memory pressure based on the
        /// bitmap size and removes it again once it is finalized.
        /// </para>
        /// </summary>
        [Serializable]
        public class BitmapMemoryPressure
        {
            private readonly long pressureBytes;

            private BitmapMemoryPressure(Bitmap b)
            {
                try
                {
                    var size = b.Size;

                    pressureBytes = size.Width
                                    *
                                    size.Height
                                    *
                                    (Image.GetPixelFormatSize(b.PixelFormat) / 8);

                    // AddMemoryPressure() MUST be >= 100:
                    pressureBytes = Math.Max(100, pressureBytes);

                    AddPressure();
                }
                catch (Exception ex)
                {
                    // avoid invoking the destructor:
                    GC.SuppressFinalize(this);

                    logger.Debug(() => "Failed to add memory pressure. " + ex);
                }
            }

            /// <summary>
            /// Finalizes an instance of the <see cref="BitmapMemoryPressure"/> class.
            /// </summary>
            ~BitmapMemoryPressure()
            {
                if (pressureBytes > 0)
                    GC.RemoveMemoryPressure(pressureBytes);
            }

            /// <summary>
            /// Reserves memory for the image only if it is a bitmap. This function
            /// avoids unnecessary cast operations by accepting any type of image.
            /// </summary>
            /// <param name="image">The image.</param>
            /// <returns>The same <paramref name="image"/>.</returns>
            public static Image Add(Image image)
            {
                Add(image as Bitmap);
                return image;
            }

            /// <summary>
            /// Reserves memory based on bitmap size.
            /// </summary>
            /// <param name="b">The allocated bitmap.</param>
            /// <returns>The same <paramref name="b"/>.</returns>
            public static Bitmap Add(Bitmap b)
            {
                if (b != null && b.Tag == null)
                {
                    // associate a tag with each bitmap to track its memory pressure
                    b.Tag = new BitmapMemoryPressure(b);
                }

                return b;
            }

            /// <summary>
            /// Restore memory pressure after deserialization.
            /// </summary>
            /// <param name="context">Streaming ctx</param>
            [OnDeserialized]
            private void OnDeserialized(StreamingContext context)
            {
                AddPressure();
            }

            /// <summary>
            /// Little wrapper to add memory pressure to the GC
            /// </summary>
            private void AddPressure()
            {
                GC.AddMemoryPressure(pressureBytes);
            }
        }

        #endregion
    }
}
