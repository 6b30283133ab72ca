/*
 * Exposes an mshtml (Trident) DOM to callers through opaque integer handles: GetHandleForObject
 * stores each COM object under a new counter value, and every public method takes such handles
 * back and resolves them with GetObjectForHandle, throwing RanorexException for unknown ones.
 * Handles stay in one dictionary until ReleaseRefCounts brings their count back to zero. Geometry
 * and hit-testing use a list of frame-element handles ordered outermost first, where Head takes
 * the innermost frame and Tail the frames around it, so GetRect and GetWindowPos recurse outward
 * until they reach the top window's screen position. Zoom comes from the screen's DPI ratio and
 * scales client coordinates to screen pixels, and most COM failures are swallowed into empty, null
 * or "false" results.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using static Ranorex.Core.IpcRemotingService;
using Ranorex.Core;
using Ranorex.Core.WinApi;
using WinInterop = Ranorex.Core.WinApi;
using System.Threading;
using Ranorex.Core.Injection;
using Ranorex.Libs.Threading;

namespace Ranorex.Plugin.TridentIpc
{
	/// <summary>
	/// Implements ITridentDom and IPingable on a single instance; the handle table is instance
	/// state, so handles issued by one instance mean nothing to another.
	/// </summary>
	public class TridentDomImpl : ITridentDom, IPingable
	{
        /// <summary>
        /// Pairs a handle value with a count that AddRefCounts raises and ReleaseRefCounts lowers;
        /// the table entry is dropped when the count returns to exactly zero.
        /// </summary>
        private class RefCountedHandle
        {
            public readonly IntPtr Handle;
            /// <summary>
            /// Starts at zero when GetHandleForObject creates the entry, so a handle released
            /// without a prior AddRefCounts goes to -1, misses the equality test at zero and stays
            /// in the table.
            /// </summary>
            public int RefCnt;
            public RefCountedHandle(IntPtr handle)
            {
                Handle = handle;
                RefCnt = 0;
            }
        }

        /// <summary>
        /// Maps each handed-out handle to the COM object it stands for plus its count record; keys
        /// come only from idCnt, so the same DOM node fetched twice is stored twice under different
        /// keys.
        /// </summary>
        private readonly Dictionary<IntPtr, KeyValuePair<object, RefCountedHandle>> handleToObject = new Dictionary<IntPtr, KeyValuePair<object, RefCountedHandle>>();
        /// <summary>
        /// Next handle value; starting at 1 keeps IntPtr.Zero out of the table, which lets the
        /// public methods use zero to mean no browser, element or frame.
        /// </summary>
        private int idCnt = 1;
        mshtml.IHTMLWindow3 htmlWindow;

        /// <summary>
        /// Increments the ref count of given handle, so it won't get released even if
        /// the other end says it can be released.
        /// </summary>
        /// <param name="ptrs"></param>
        public void AddRefCounts(IntPtr[] ptrs)
        {
            // Handles not in the table are ignored, and a handle listed several times is raised
            // once per occurrence.
            foreach (var ptr in ptrs)
            {
                KeyValuePair<object, RefCountedHandle> pair;
                if (handleToObject.TryGetValue(ptr, out pair))
                {
                    pair.Value.RefCnt++;
                }
            }
        }

        /// <summary>
        /// Decrements ref counts again after client is done
        /// </summary>
        /// <param name="ptrs"></param>
        public void ReleaseRefCounts(IntPtr[] ptrs)
        {
            // Decrements each known handle and removes it once it reaches exactly zero; after
            // removal GetObjectForHandle throws for that handle. Unknown handles are ignored.
            foreach (var ptr in ptrs)
            {
                KeyValuePair<object, RefCountedHandle> pair;
                if (handleToObject.TryGetValue(ptr, out pair))
                {
                    pair.Value.RefCnt--;
                    if (pair.Value.RefCnt == 0)
                    {
                        handleToObject.Remove(ptr);
                    }
                }
            }
        }

        #region Native handle resolution methods

        /// <summary>
        /// Resolves a handle to its stored COM object; callers cast the result themselves, so a
        /// handle of the wrong kind surfaces as an InvalidCastException at the caller.
        /// </summary>
        private object GetObjectForHandle(IntPtr ptr)
        {
            KeyValuePair<object, RefCountedHandle> pair;
            if (handleToObject.TryGetValue(ptr, out pair))
            {
                return pair.Key;
            }
            // Also reached for IntPtr.Zero, since no key is ever zero.
            throw new RanorexException("Web element is invalid.");
        }

        /// <summary>
        /// Always allocates a fresh handle with a count of zero, even for an object that is already
        /// in the table.
        /// </summary>
        private IntPtr GetHandleForObject(object obj)
        {
            var ptr = new IntPtr(idCnt++);
            var refHandle = new RefCountedHandle(ptr);
            handleToObject[ptr] = new KeyValuePair<object, RefCountedHandle>(obj, refHandle);
            return refHandle.Handle;
        }

        /// <summary>
        /// Returns the screen position of a document's top-left corner. For the top document it
        /// scales the window's screenLeft/screenTop by zoom z, e.g. screenLeft 100 at z 1.25 gives
        /// 125; inside frames it uses the screen rectangle of the innermost frame element, located
        /// through the frames around it.
        /// </summary>
        private Point GetWindowPos(mshtml.IHTMLWindow3 wnd, List<IntPtr> currentParentFrameElementRef, IntPtr ieHandle, double z)
        {
            try
            {
                if (currentParentFrameElementRef.Count <= 0)
                    return new Point((int)(wnd.screenLeft * z), (int)(wnd.screenTop * z));
                // Head is the last list entry, the innermost frame; Tail hands the remaining outer
                // frames to GetRect for its own recursion.
                var elem = (mshtml.IHTMLElement)GetObjectForHandle(Head(currentParentFrameElementRef));
                var pos = GetRect(elem, Tail(currentParentFrameElementRef), ieHandle);
                return pos.Location;
            }
            catch (Exception)
            {
                // message pump activation and weird column widths result in this exception sometimes
                if (currentParentFrameElementRef.Count > 0)
                {
                    // Second attempt at the same frame lookup; an exception here is not caught and
                    // leaves the method.
                    var elem = (mshtml.IHTMLElement)GetObjectForHandle(Head(currentParentFrameElementRef));
                    return GetRect(elem, Tail(currentParentFrameElementRef), ieHandle).Location;
                }
                else
                {
                    Rectangle rect;
                    // Without frames the fallback is the IE server window's own screen rectangle,
                    // which ignores zoom.
                    Win32.GetWindowRect(ieHandle, out rect);
                    return rect.Location;
                }
            }
        }

        /// <summary>
        /// Computes an element's screen rectangle. Options and optgroups are measured through MSAA
        /// on the rendered list, map and area through the image that uses the map, and all other
        /// elements from getBoundingClientRect scaled by zoom and shifted by their window's screen
        /// position or, inside frames, by the enclosing frame's rectangle from a recursive call.
        /// Any exception yields an empty rectangle.
        /// </summary>
        private Rectangle GetRect(mshtml.IHTMLElement htmlElement, List<IntPtr> parentFrameElements, IntPtr ieHandle)
        {
            try
            {
                // The innermost frame (Head) is the frame that holds htmlElement; IntPtr.Zero
                // marks the top document, leaving parentFrameEle null.
                IntPtr currentFrameElement = parentFrameElements.Count > 0 ? Head(parentFrameElements) : IntPtr.Zero;
                var parentFrameEle = currentFrameElement != IntPtr.Zero ? (mshtml.IHTMLElement)GetObjectForHandle(currentFrameElement) : null;
                var currentElement = htmlElement as mshtml.IHTMLElement2;

                // A null tagName throws here, and the outer catch then returns an empty rectangle.
                string tag = htmlElement.tagName.ToLowerInvariant();
                if (tag == "option" || tag == "optgroup")
                {
                    Rectangle parentRect;
                    // An option inside an optgroup is measured against the enclosing select two
                    // levels up, not against the optgroup.
                    if (htmlElement.parentElement.tagName.ToLowerInvariant() == "optgroup")
                    {
                        parentRect = GetRect(htmlElement.parentElement.parentElement, parentFrameElements, ieHandle);
                    }
                    else
                    {
                        parentRect = GetRect(htmlElement.parentElement, parentFrameElements, ieHandle);
                    }
                    // Probes 4 pixels right and down from the select's top-left corner, e.g. a
                    // select at (200,300) is probed at (204,304), so the point falls inside the
                    // control rather than on its edge.
                    var checkPoint = parentRect.Location;
                    checkPoint.Offset(4, 4);
                    try
                    {
                        int element;
                        var className = Win32Flavor.GetClassName(Win32.WindowFromPoint(checkPoint, ieHandle, false));
                        // Only the IE content window or its list-box popup is inspected; any other
                        // window class at the probe point means the list is not shown there and
                        // the rectangle is empty.
                        if (className != "Internet Explorer_Server" && className != "Internet Explorer_TridentLstBox")
                            return Rectangle.Empty;

                        // element receives the MSAA child id under the point; zero means the point
                        // hit a full accessible object rather than a simple child.
                        var window = Msaa.AccessibleObjectFromPoint(checkPoint, out element);
                        var accRole = (AccessibleRole)window.get_accRole(element);
                        // A hit on a list-item object itself is moved up to its parent, so the
                        // role tested below is that of the list.
                        if (accRole == AccessibleRole.ListItem && element == 0)
                        {
                            window = (Accessibility.IAccessible)window.accParent;
                            accRole = (AccessibleRole)window.get_accRole(element);
                        }

                        // For a simple child the role of its container (child id 0) is used
                        // instead of the child's own role.
                        if (element != 0)
                            accRole = (AccessibleRole)window.get_accRole(0);

                        if (accRole == AccessibleRole.List || accRole == AccessibleRole.ComboBox)
                        {

                            // MSAA child ids start at 1, hence the loop runs from 1 to count
                            // inclusive.
                            var count = window.accChildCount;
                            var children = new Dictionary<string, int>();

                            for (var index = 1; index < count + 1; index++)
                            {
                                var name = window.get_accName(index);
                                int winx, winy, winwidth, winheight;
                                window.accLocation(out winx, out winy, out winwidth, out winheight, index);

                                // Only named children with a positive width and height are
                                // indexed, under their lower-cased, trimmed name; a later child
                                // with the same name overwrites an earlier one.
                                if (name != null && winwidth > 0 && winheight > 0)
                                {
                                    children[name.ToLowerInvariant().Trim()] = index;
                                }
                            }

                            // determine text for lookup
                            var lookupKey = tag == "option" ? htmlElement.innerText.ToLowerInvariant().Trim() : htmlElement.getAttribute("label", 2).ToString().ToLowerInvariant().Trim();
                            // An option is looked up by its inner text and an optgroup by its
                            // label attribute; for an optgroup without a label the key line above
                            // throws, and the inner catch returns an empty rectangle.
                            var labelKey = htmlElement.getAttribute("label", 2);
                            var label = labelKey != null ? htmlElement.getAttribute("label", 2).ToString().ToLowerInvariant().Trim() : null;

                            // The text key is tried first and the label second; when label is null
                            // the second ContainsKey throws ArgumentNullException, which the empty
                            // catch also turns into an empty rectangle.
                            if (children.ContainsKey(lookupKey))
                            {
                                int x, y, width, height;
                                // accLocation reports screen coordinates, so this rectangle gets
                                // no zoom scaling or window offset, unlike the general path below.
                                window.accLocation(out x, out y, out width, out height, children[lookupKey]);
                                return new Rectangle(x, y, width, height);
                            }
                            else if (children.ContainsKey(label))
                            {
                                int x, y, width, height;
                                window.accLocation(out x, out y, out width, out height, children[label]);
                                return new Rectangle(x, y, width, height);
                            }
                        }
                    }
                    catch (Exception) { }
                    // Also reached when the list has another role or the item is not among the
                    // indexed children.
                    return new Rectangle();
                }

                if (tag == "map" || tag == "area")
                {
                    // A map is matched by its own name attribute, an area by its parent map's
                    // name; both are lower-cased for comparison with usemap.
                    var name = tag == "map" ? htmlElement.getAttribute("name", 2).ToString().ToLowerInvariant() : htmlElement.parentElement.getAttribute("name", 2).ToString().ToLowerInvariant();
                    var zoom = GetZoom(htmlElement);
                    var imgList = (htmlElement.document as mshtml.IHTMLDocument2).all.tags("img") as mshtml.IHTMLElementCollection;
                    var leng = imgList.length;

                    for (int i = 0; i < leng; i++)
                    {
                        var img = imgList.item(i, i) as mshtml.IHTMLImgElement;
                        // usemap holds a fragment reference such as "#nav"; Substring(1) drops the
                        // first character so "nav" is compared with the map name. The first
                        // matching image wins.
                        if (img != null && img.useMap != null && img.useMap.Substring(1).ToLowerInvariant() == name)
                        {
                            // currentElement is the map or area itself, so its own client
                            // rectangle is zoom-scaled and then shifted by the matched image's
                            // screen location from a recursive GetRect call.
                            var rect = currentElement.getBoundingClientRect();
                            var bounds = new Rectangle(rect.left, rect.top, rect.right - rect.left, rect.bottom - rect.top);
                            bounds = WebFlavor.TransformToScreen(zoom, bounds); // zoom adjustment
                            var r = GetRect(img as mshtml.IHTMLElement, parentFrameElements, ieHandle);
                            bounds.Location += new Size(r.Left, r.Top);
                            return bounds;
                        }
                    }
                    // No image uses this map, so there is nothing on screen to measure.
                    return new Rectangle();
                }

                // General path: the client rectangle is relative to the element's own document
                // viewport and is then transformed with that document's zoom.
                var rect2 = currentElement.getBoundingClientRect();
                var bound = new Rectangle(rect2.left, rect2.top, rect2.right - rect2.left, rect2.bottom - rect2.top);
                var z = GetZoom(htmlElement);
                bound = WebFlavor.TransformToScreen(z, bound);
                // finished stays true only if the offset step below throws, which switches to the
                // fallback offsets after the catch; a successful offset sets it false and skips
                // them.
                var finished = true;

                try
                {
                    // Also stores the element's window in the htmlWindow field; the failure path
                    // resets that field to null.
                    htmlWindow = (mshtml.IHTMLWindow3)(htmlElement.document as mshtml.IHTMLDocument2).parentWindow;
                    if (parentFrameElements.Count == 0)
                    {
                        // Top document: screenLeft and screenTop are multiplied by zoom and
                        // truncated to int before offsetting, e.g. screenLeft 100 at zoom 1.25
                        // adds 125.
                        bound.Offset((int)(htmlWindow.screenLeft * z), (int)(htmlWindow.screenTop * z));
                    }
                    else
                    {
                        // Inside a frame the offset is the frame element's own screen rectangle,
                        // computed recursively against the outer frames, followed by WebFlavor's
                        // frame content offset.
                        var ret = GetRect(parentFrameEle, Tail(parentFrameElements), ieHandle);
                        bound.Offset(ret.Location);
                        WebFlavor.ApplyFrameContentOffset(ref bound, parentFrameEle);
                    }
                    finished = false;
                }
                catch (Exception)
                {
                    htmlWindow = null;
                    // Pumps pending window messages and sleeps 1 ms before the fallback offsets
                    // are applied.
                    Application.DoEvents();
                    ThreadOps.TracedSleep(1);
                }

                if (finished)
                {
                    // The fallback for frames repeats the frame-rectangle recursion; for the top
                    // document it uses the IE server window's screen rectangle, so
                    // screenLeft/screenTop and their zoom scaling are not applied.
                    if (parentFrameEle != null)
                    {
                        var r = GetRect(parentFrameEle, Tail(parentFrameElements), ieHandle);
                        bound.Offset(r.Location);
                        WebFlavor.ApplyFrameContentOffset(ref bound, parentFrameEle);
                    }
                    else
                    {
                        Rectangle rect;
                        Win32.GetWindowRect(ieHandle, out rect);
                        bound.Offset(rect.Left, rect.Top);
                    }
                }

                return bound;
            }
            catch (COMException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (Exception)
            {
            }

            // Reached from every catch above; callers such as CalculateVisibility read IsEmpty on
            // this result.
            return new Rectangle();
        }

        /// <summary>
        /// Decides whether an element counts as visible. It rejects elements with a zero-sized
        /// client rectangle, elements outside the viewport and, when requireTotalVisibility is set,
        /// elements clipped by a scrolling ancestor; it then walks up through inherited visibility
        /// styles. Map and area elements always count as visible, options only when GetRect finds
        /// them on screen.
        /// </summary>
        private bool CalculateVisibility(mshtml.IHTMLElement elem, List<IntPtr> parentFrameList, IntPtr ieHandle, bool requireTotalVisibility)
        {
            try
            {
                mshtml.IHTMLElement2 current = (mshtml.IHTMLElement2)elem;
                var tag = elem.tagName.ToLowerInvariant();

                if ((tag == "map" || tag == "area"))
                {
                    return true;
                }

                if ((tag == "option" || tag == "optgroup"))
                {
                    // Options need an IE window handle for the MSAA lookup in GetRect; with
                    // IntPtr.Zero they are reported invisible.
                    return ieHandle != IntPtr.Zero ? !GetRect(elem, parentFrameList, ieHandle).IsEmpty : false;
                }

                mshtml.IHTMLRect rect = current.getBoundingClientRect();
                int left = rect.left;
                int top = rect.top;
                Rectangle r = new Rectangle(left, top, rect.right - left, rect.bottom - top);
                // Only both sizes being zero rejects here; a zero-width but taller element
                // continues.
                if (r.Width == 0 && r.Height == 0)
                    return false;

                bool inView = false;
                // First pass: the element must reach the non-negative side on each axis, e.g. left
                // -20 with right 30 passes horizontally, while left -50 with right -10 fails.
                bool partlyInView = (r.Left >= 0 || r.Right >= 0) && (r.Top >= 0 || r.Bottom >= 0);
                if (partlyInView)
                {
                    // if it's too big or is not draw because of e.g. overflow:hidden don't treat it as visible, even it's part is in the screen
                    mshtml.IHTMLElement2 docRoot = (mshtml.IHTMLElement2)((mshtml.IHTMLDocument3)elem.document).documentElement;
                    if (docRoot == null)
                        return false;

                    // Viewport size comes from the root element's client area; if that is zero,
                    // the root's second child node (item(1)) is tried, and if that also fails or
                    // is zero, the root's bounding rectangle.
                    var screenWidth = docRoot.clientWidth;
                    var screenHeight = docRoot.clientHeight;
                    if (screenHeight == 0 || screenWidth == 0)
                    {
                        try
                        {
                            var bodyRoot = (mshtml.IHTMLElement2)(((mshtml.IHTMLDOMChildrenCollection)(((mshtml.IHTMLDOMNode)docRoot).childNodes)).item(1));
                            screenWidth = bodyRoot.clientWidth;
                            screenHeight = bodyRoot.clientHeight;
                        }
                        catch
                        { }

                        if (screenHeight == 0 || screenWidth == 0)
                        {
                            var docRect = docRoot.getBoundingClientRect();
                            screenWidth = docRect.right - docRect.left;
                            screenHeight = docRect.bottom - docRect.top;
                        }
                    }

                    var hasScrollableParents = false;

                    // only verify visibility of scrollable regions if actually asked for it, as we may get here often for the default verification
                    if (requireTotalVisibility)
                    {
                        // Walks ancestors up to but not including body or html, intersecting the
                        // element rectangle with every ancestor whose computed overflow starts
                        // with "scroll" or is "auto".
                        var parElem = elem.parentElement;
                        var cutAway = r;
                        while (parElem != null)
                        {
                            var ptag = (parElem.tagName ?? "").ToLowerInvariant();
                            if (ptag == "body" || ptag == "html")
                                break;

                            var elemStyle = parElem as mshtml.IHTMLElement2;
                            var htmlElement = elemStyle.currentStyle;
                            if (htmlElement != null)
                            {
                                // Reads overflow with flag 2 and retries with flag 0 only when the
                                // first read gives no string.
                                var overflowAttr = htmlElement.getAttribute("overflow", 2) as string;
                                if (overflowAttr == null)
                                    overflowAttr = htmlElement.getAttribute("overflow", 0) as string;

                                if (overflowAttr != null && (overflowAttr.StartsWith("scroll") || overflowAttr == "auto"))
                                {
                                    mshtml.IHTMLRect boundsRect = ((mshtml.IHTMLElement2)parElem).getBoundingClientRect();
                                    var l = boundsRect.left;
                                    var t = boundsRect.top;
                                    var bounds = new Rectangle(l, t, boundsRect.right - l, boundsRect.bottom - t);
                                    cutAway.Intersect(bounds);
                                    hasScrollableParents = true;

                                    // Once the accumulated clip is smaller than the element, the
                                    // element is tested against this container alone.
                                    if (cutAway.Width < r.Width || cutAway.Height < r.Height) // some relevant parts are cut off by whitelisted scroll contaienrs, e.g. option in a combobox
                                    {
                                        // Rectangle.inflate does not support infinity as value when parts are cut off
                                        var test = bounds;
                                        test.Intersect(r);
                                        // check if not the width/height matter has changed just because it is nested differently, but rather because it is really cut off -> less IPC calls
                                        if ((test.Width < r.Width && test.Width < bounds.Width && r.Width < bounds.Width) || (test.Height < r.Height && test.Height < bounds.Height && r.Height < bounds.Height))
                                        {
                                            return false;
                                        }
                                    }
                                }
                            }

                            parElem = parElem.parentElement;
                        }
                    }

                    // Adds 2 pixels to each viewport dimension, e.g. a reported 800x600 becomes
                    // 802x602, so elements touching the border still count as inside.
                    screenHeight += (2); // some leeway (borders) are needed as IE does not give us 100% correct screenheight
                    screenWidth += (2); // some leeway (borders) are needed as IE does not give us 100% correct screenheight
                    // Second pass: the element must also start before the right and bottom edges;
                    // together with the first pass this means some overlap with the viewport on
                    // each axis.
                    partlyInView = (r.Left <= screenWidth || r.Right <= screenWidth) && (r.Top <= screenHeight || r.Bottom <= screenHeight);
                    if (!requireTotalVisibility)
                    {
                        inView = partlyInView;
                    }
                    else
                    {
                        // Strict mode accepts an element lying fully inside 0..width and
                        // 0..height, or, when it is larger than the viewport in either dimension
                        // or has a scrolling ancestor that did not reject it, one that merely
                        // overlaps it.
                        inView = ((r.Left >= 0 && r.Right <= screenWidth && r.Top >= 0 && r.Bottom <= screenHeight) || ((screenHeight < r.Height || screenWidth < r.Width) || hasScrollableParents) && partlyInView);
                    }
                }

                if (!inView)
                    return false;

                // Climbs while the computed visibility is "inherit": "hidden" at any reached level
                // returns false, any other value stops the climb as visible, and a missing style
                // or parent also ends it as visible.
                while (true)
                {
                    mshtml.IHTMLCurrentStyle style = current.currentStyle;
                    if (style == null)
                        break;

                    string visibility = style.visibility;
                    if ("hidden" == visibility)
                        return false;

                    if ("visible" == visibility || "inherit" != visibility)
                        break;

                    elem = elem.parentElement;
                    if (elem == null)
                        break;

                    current = (mshtml.IHTMLElement2)elem;
                }

                return true;
            }
            catch (COMException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (Exception)
            {
            }


            // All exceptions, COM or otherwise, end up reporting the element as not visible.
            return false;
        }

        /// <summary>
        /// Will be used to query for some document attributes (title, url etc.) 
        /// and also for the default document element of any other documents.
        /// </summary>
        /// <param name="browserRef"></param>
        /// <returns></returns>
        private mshtml.IHTMLDocument2 GetDocumentFromBrowserOrWindow(IntPtr browserRef)
        {
            // IntPtr.Zero means no browser and yields null; ExecuteScript checks for that, and
            // GetDocumentValue's "valid" branch reports it as an empty string.
            if (browserRef == IntPtr.Zero)
            {
                return null;
            }

            // A handle of any object that is neither a WebBrowser nor an IHTMLWindow2 fails the
            // cast below with InvalidCastException.
            var obj = GetObjectForHandle(browserRef);
            // local referenced Shell.Explorer controls return not only the browser but also the document itself,
            // and not an IHTMLWindow to treat.
            var webBrowser = obj as global::SHDocVw.IWebBrowser2;
            if (webBrowser != null)
            {
                return (mshtml.IHTMLDocument2)webBrowser.Document;
            }
            else
            {
                return ((mshtml.IHTMLWindow2)obj).document;
            }
        }
        #endregion

        #region ITridentDom METHODS

        /// <summary>
        /// For an object element returns its hosted object, otherwise the element as
        /// IHTMLEmbedElement, which is null for any other tag.
        /// </summary>
        public object GetFlashProxy(IntPtr elemRef)
        {
            var elem = (mshtml.IHTMLElement)GetObjectForHandle(elemRef);
            var objectElem = elem as mshtml.IHTMLObjectElement;
            if (objectElem != null)
            {
                return objectElem.@object;
            }
            return elem as mshtml.IHTMLEmbedElement;
        }

        /// <summary>
        /// Hit-tests a screen point through nested documents. Each round converts the point into
        /// the current document's coordinates, takes the element there and records it with all its
        /// ancestors, root first; if the hit is a frame or carries its own HTML document, the round
        /// repeats inside that document. Each entry pairs a new element handle with the handle of
        /// the frame element it lives in, IntPtr.Zero for the top document.
        /// </summary>
        public LinkedList<KeyValuePair<IntPtr, IntPtr>> GetChildLineageFromPoint(IntPtr browserRef, Point screenLocation, IntPtr ieHandle)
        {
            var lineage = new LinkedList<KeyValuePair<IntPtr, IntPtr>>();
            var parentFrames = new List<IntPtr>();
            try
            {
                var doc = GetDocumentFromBrowserOrWindow(browserRef);
                var wnd = (mshtml.IHTMLWindow3)doc.parentWindow;
                var frameRef = IntPtr.Zero;
                var done = false;
                var skipRoot = false;
                // Zoom is read once from the top document and reused for every nested round.
                var zoom = GetZoom(doc);

                while (!done)
                {
                    var path = new LinkedList<KeyValuePair<IntPtr, IntPtr>>();
                    // parentFrames grows as frames are entered, so later rounds locate the nested
                    // window from the innermost frame's rectangle.
                    var wndPos = GetWindowPos(wnd, parentFrames, ieHandle, zoom);
                    // Screen point to document coordinates: subtract the window origin and divide
                    // by zoom, e.g. X 500 with origin 100 at zoom 1.25 gives (500-100)/1.25 = 320.
                    var hit = doc.elementFromPoint((int)((screenLocation.X - wndPos.X) / zoom), (int)((screenLocation.Y - wndPos.Y) / zoom));
                    // A point with no element, or over WinForms content embedded in the page,
                    // returns null rather than a partial lineage.
                    if (!(hit is mshtml.IHTMLElement2))
                        return null;

                    if (WebFlavor.IsWinformsEmbed(hit))
                        return null;

                    var current = hit;
                    do
                    {
                        // AddFirst while climbing puts the root first and the hit element last.
                        path.AddFirst(new KeyValuePair<IntPtr, IntPtr>(GetHandleForObject(current), frameRef));
                        current = current.parentElement;
                    } while (current != null);

                    // the root of a nested document is already part of the lineage as the frame element
                    if (skipRoot)
                    {
                        // Removes that root, which AddFirst placed at the front of path.
                        path.RemoveFirst();
                        skipRoot = false;
                    }

                    if (hit is mshtml.IHTMLFrameBase2)
                    {
                        // Switches to the framed document and its window for the next round; the
                        // frame element gets a second, separate handle that tags the nested
                        // entries and is pushed onto parentFrames.
                        doc = ComUtil.GetDocumentElementFromFrameElement((mshtml.IHTMLFrameBase2)hit).document as mshtml.IHTMLDocument2;
                        wnd = doc.parentWindow as mshtml.IHTMLWindow3;
                        skipRoot = true;
                        if (path.Count > 0)
                        {
                            frameRef = GetHandleForObject(hit);
                            parentFrames.Add(frameRef);
                        }
                    }
                    else if (!WebFlavor.IsMappedHtmlTag(hit))
                    {
                        // An element that is not a mapped HTML tag but has a nested HTML document
                        // element, as WebFlavor determines, is descended into like a frame, though
                        // wnd is kept from the previous document.
                        var htcDocElement = WebFlavor.GetHtmlHtcDocumentElement(hit);
                        if (htcDocElement != null)
                        {
                            doc = htcDocElement.document as mshtml.IHTMLDocument2;
                            skipRoot = true;
                            if (path.Count > 0)
                            {
                                frameRef = GetHandleForObject(hit);
                                parentFrames.Add(frameRef);
                            }
                        }
                        else
                        {
                            done = true;
                        }
                    }
                    else
                    {
                        done = true;
                    }

                    // Each round's path is appended after the previous one, so the lineage runs
                    // from the outer document down to the hit element of the innermost one.
                    foreach (var entry in path)
                    {
                        lineage.AddLast(entry);
                    }
                }
                // Removes the top document's root element. If an exception is thrown earlier this
                // step is skipped and whatever was collected, root included, is returned; on an
                // empty list it throws and is caught as well.
                lineage.RemoveFirst();
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (COMException)
            {
            }
            catch (Exception)
            {
            }
            return lineage;
        }

        /// <summary>
        /// Finds an element by id in a ready document and returns it with its ancestors, root
        /// first, each paired with frameElemRef. The document comes from browserRef when that is
        /// non-zero, otherwise from the frame element's content document.
        /// </summary>
        public LinkedList<KeyValuePair<IntPtr, IntPtr>> GetChildLineageFromUid(IntPtr browserRef, IntPtr frameElemRef, string uidValue)
        {
            mshtml.IHTMLDocument3 doc = null;
            if (browserRef != IntPtr.Zero)
            {
                doc = GetDocumentFromBrowserOrWindow(browserRef) as mshtml.IHTMLDocument3;
            }
            else if (frameElemRef != IntPtr.Zero)
            {
                doc = ComUtil.GetDocumentElementFromFrameElement((mshtml.IHTMLFrameBase2)GetObjectForHandle(frameElemRef)).document as mshtml.IHTMLDocument3;
            }

            // Both handles being zero gives null.
            if (doc == null)
                return null;

            var state = (doc as mshtml.IHTMLDocument2).readyState;
            // Null is also returned while the document is still loading; an id that is not found
            // yields an empty list instead.
            if (state == "complete" || state == "interactive")
            {
                var lineage = new LinkedList<KeyValuePair<IntPtr, IntPtr>>();
                for (var elem = doc.getElementById(uidValue); elem != null; elem = elem.parentElement)
                {
                    lineage.AddFirst(new KeyValuePair<IntPtr, IntPtr>(GetHandleForObject(elem), frameElemRef));
                }
                return lineage;
            }
            return null;
        }

        /// <param name="parentFrameList">a list with either IHTMLElement (frame) or IHTMLWindow object (the current window)</param>
        public string GetElementVisible(IntPtr elemRef, List<IntPtr> parentFrameList, IntPtr ieHandle)
        {
            // Uses the non-strict check: partial overlap with the viewport is enough and scrolling
            // ancestors are not inspected.
            var elem = (mshtml.IHTMLElement)GetObjectForHandle(elemRef);
            return CalculateVisibility(elem, parentFrameList, ieHandle, false) ? "true" : "false";
        }

        /// <param name="parentFrameElemRef">A path of frame elements, whose zero-based index 0 entry is the frame element of the 
        /// element with the handle elemRef.</param>
        public Rectangle GetElementRectangle(IntPtr elemRef, List<IntPtr> parentFrameElemRef, IntPtr ieHandle)
        {
            // With an IE window handle the result is in screen coordinates via GetRect; without
            // one it is the raw client rectangle, not zoom-transformed and relative to the
            // element's own viewport, and any failure gives Rectangle.Empty.
            var elem = (mshtml.IHTMLElement)GetObjectForHandle(elemRef);
            if (ieHandle != IntPtr.Zero)
                return GetRect(elem, parentFrameElemRef, ieHandle);
            
            try
            {
                var htmlRect = ((mshtml.IHTMLElement2)elem).getBoundingClientRect();
                return new Rectangle(htmlRect.left, htmlRect.top, htmlRect.right - htmlRect.left, htmlRect.bottom - htmlRect.top);
            }
            catch (Exception e)
            {
                return Rectangle.Empty;
            }
        }

        /// <summary>
        /// Extract the browser reference object from the given ie server hwnd.
        /// </summary>
        /// <param name="hwnd"></param>
        /// <returns></returns>
        public IntPtr GetBrowserRefFromHandle(IntPtr hwnd)
        {
            // Prefers the WebBrowser object behind the window; if none is found, falls back to the
            // document's parent window. Each call stores a new handle.
            mshtml.IHTMLDocument2 doc2;
            object obj = ComUtil.GetBrowserFromHandle(hwnd, out doc2);
            if (obj == null)
                obj = ComUtil.GetHtmlDocumentFromHandle(hwnd).parentWindow;
            return GetHandleForObject(obj);
        }

        public string GetDocumentValue(IntPtr browserRef, string name)
        {
            // For a zero browserRef doc is null: "valid" then returns an empty string and "zoom"
            // falls back inside GetZoom to 1, while the other known names throw.
            var doc = GetDocumentFromBrowserOrWindow(browserRef);

            if (name == "title")
            {
                return doc.title;
            }
            else if (name == "url")
            {
                return doc.url;
            }
            else if (name == "readystate")
            {
                return doc.readyState;
            }
            else if (name == "fullscreen")
            {
                var shell = GetObjectForHandle(browserRef) as global::SHDocVw.IWebBrowser2;
                // Only WebBrowser hosts report theater mode; window-backed handles always give
                // "False".
                return shell != null ? shell.TheaterMode.ToString() : "False";
            }
            else if (name == "valid")
            {
                try { return doc != null ? "valid" : ""; }
                catch (Exception e)
                {return "";}
            }
            else if (name == "innerhtml")
            {
                // Returns the outer HTML of the root element, so the html tag itself is included.
                return ((mshtml.IHTMLDocument3)doc).documentElement.outerHTML;
            }
            else if (name == "zoom")
            {
                try
                {
                    // Formats the value from ZoomFromScreen, e.g. 1.25 when deviceXDPI is 120 and
                    // logicalXDPI is 96.
                    return GetZoom(doc).ToString();
                }
                catch
                {
                    return "1.0";
                }
            }
            return null;
        }

        /// <summary>
        /// Retreives the specified attribute value of this element
        /// </summary>
        /// <param name="elemRef">The element whose attribute value to query</param>
        /// <param name="name">The name of the attribute. This may also be a special value like 'tag'</param>
        /// <param name="isSpecialValue">if true, then <paramref name="name"/> does not refer to an attribute but special objects like "outerHtml" or "tag"</param>
        /// <returns></returns>
        public string GetElementValue(IntPtr elemRef, string name, bool isSpecialValue)
        {
            var elem = (mshtml.IHTMLElement)GetObjectForHandle(elemRef);

            if (isSpecialValue)
            {
                if (name == "tag")
                {
                    // Tag names are reported lower-case; a null tag name becomes the literal
                    // "empty".
                    return elem.tagName == null ? "empty" : elem.tagName.ToLowerInvariant();
                }
                else if (name == "sourceindex")
                {
                    return elem.sourceIndex.ToString();
                }
                else if (name == "valid")
                {
                    try
                    {
                        // Param elements are reported valid without inspecting their document.
                        if (elem.tagName.ToLowerInvariant() == "param")
                            return "valid";

                        var docRoot = ((mshtml.IHTMLDocument3)elem.document).documentElement;
                        string state = ((mshtml.IHTMLDocument2)elem.document).readyState;
                        // A document still loading or uninitialized reports "false"; a ready one
                        // is "valid" when it has a root element, otherwise an empty string.
                        if (state == "loading" || state == "uninitialized") return "false";
                        return docRoot != null ? "valid" : "";
                    }
                    catch (Exception e)
                    {
                        return "false";
                    }
                }
                else if (name == "hasfocus")
                {
                    try
                    {
                        var doc = ((mshtml.IHTMLDocument2)elem.document).activeElement;
                        if (doc == null) return "false";
                        // Compares positions in the document (sourceIndex) rather than the objects
                        // themselves.
                        return elem.sourceIndex == doc.sourceIndex ? "true" : "false";
                    }
                    catch (Exception e)
                    {
                        return "false";
                    }
                }
                else if (name == "innertext") // only verification on text
                {
                    try
                    {
                        var elemAsDomNode = (mshtml.IHTMLDOMNode)elem;
                        // A leaf element returns its trimmed innerText, or null when that is
                        // empty.
                        if (!elemAsDomNode.hasChildNodes())
                        {
                            var innerTxt = elem.innerText;
                            // avoid null values which prevent the setter from being called
                            if (string.IsNullOrEmpty(innerTxt))
                                return null;
                            return innerTxt.Trim();
                        }

                        var childCollection = (mshtml.IHTMLDOMChildrenCollection)elemAsDomNode.childNodes;
                        var childCollectionLength = childCollection.length;
                        if (childCollectionLength == 0)
                            return null;
                        // With several child nodes that are all elements there is no own text and
                        // null is returned; otherwise only direct text nodes with non-blank
                        // content are concatenated, untrimmed. Example: for "<b>x</b> hello" the
                        // nodes are one element and one text node, so the result is " hello".
                        if (childCollectionLength > 1 &&
                            ((mshtml.IHTMLElementCollection)elem.children).length == childCollectionLength) return null;
                        var sb = new StringBuilder();
                        for (int i = 0; i < childCollectionLength; i++)
                        {
                            var node = (mshtml.IHTMLDOMNode)childCollection.item(i);
                            if (node.nodeType == (int)mshtml.tagDOMNodeType.NODE_TEXT && node.nodeValue?.ToString().Trim()?.Length > 0)
                            {
                                sb.Append(node.nodeValue);
                            }
                        }
                        if(sb.Length == 0) 
                            return null;
                        return sb.ToString();
                    }
                    catch (COMException ex)
                    { return string.Empty; }
                    catch (UnauthorizedAccessException ex)
                    { return null; }
                }
                else if (name == "innerhtml")
                {
                    return elem.innerHTML;
                }
                else if (name == "#FRAMEOUTERHTML") // get the outerhtml of the element itself (not its children)
                {
                    // The cast to IHTMLFrameBase2 limits this to frame and iframe elements; the
                    // markup returned is that of the framed document's root element.
                    var docElem = ComUtil.GetDocumentElementFromFrameElement((mshtml.IHTMLFrameBase2)elem);
                    if (docElem != null)
                        return docElem.outerHTML;
                    return null;
                }
                else if (name == "EXPANDO") // dynamically added attributes
                {
                    // Names of the dynamically added attributes, joined with semicolons.
                    return string.Join(";", WebFlavor.GetDynamicAttributes(elem as mshtml.IHTMLDOMNode).ToArray());
                }
                else if (name == "#WNDPOS") // only for intern IE taggin...
                {
                    var wnd = (elem.document as mshtml.IHTMLDocument2).parentWindow as mshtml.IHTMLWindow3;
                    // Reports the element window's unscaled screenLeft and screenTop as
                    // "left,top".
                    return wnd.screenLeft.ToString() + "," + wnd.screenTop.ToString();
                }
            }
            else
            {
                // ignore on... and placeholder attributes, they are injected internaly my the IpcTrident plugin to assist on exposing the event-handler and the placeholder attribute
                if (!name.StartsWith("on") && name != "placeholder")
                {
                    // Read with flag 0; the branches below only adjust the results for id, value
                    // and maxlength.
                    var value = elem.getAttribute(name, 0);

                    if (name == "id")
                    {
                        // returned id attributes are usually unmutated thus, we use derrive the id the traditional way
                        if (!(value is string))
                        {
                            return elem.id; // using elem.id is the only way to handle ids being set via Javascript 
                        }
                    }
                    else if (name == "value") // SPECIAL HANDLING : in case of an <input type="file" value="" /> we get null
                    {
                        if (value == null || value.ToString() == "")
                        {
                            // Only select elements get the extra lookup: first the value property
                            // through late-bound reflection, then WebFlavor.GetSelectValue when
                            // that is null as well. Other elements return null for a null value
                            // and an empty string for an empty one.
                            if (elem.tagName.ToLowerInvariant() == "select")
                            {
                                // we faked/patched default attribute values in ie, thus here we try querying explicitly the dom property directly and if not present falling back to the attribute value
                                value = elem.GetType().InvokeMember("value", BindingFlags.Instance | BindingFlags.GetProperty, null, elem, new object[0]);
                                if (value == null) return WebFlavor.GetSelectValue(elem);
                            }
                        }
                    }
                    else if (name == "maxlength" && (value == null || value.ToString() == ""))
                    {
                        // An empty maxlength attribute falls back to the maxLength DOM property,
                        // read through reflection.
                        value = elem.GetType().InvokeMember("maxLength", BindingFlags.Instance | BindingFlags.GetProperty, null, elem, new object[0]);
                    }

                    // Any non-null result goes through ToString, so numbers and booleans arrive in
                    // their string form.
                    return value == null ? null : value.ToString();
                }
                else
                {
                    // return event-handler & placeholder attribute (note: this is case insensitive when queried by ie)
                    return WebFlavorElement.ParseAttributeValueFromOuterHtml(name, elem.outerHTML);
                }
            }
            // Reached for special names that match none of the branches.
            return null;
        }

        /// <summary>
        /// Gets all element children in document order on a given document or element.
        /// Returned object[] is in order given as the handle, the tag name and the given id, if available.
        /// </summary>
        /// <param name="browserRef">The browser/document handle.</param>
        /// <param name="elemRef">The parent element.</param>
        /// <returns></returns>
        public List<object[]> GetDocumentOrElementChildren(IntPtr browserRef, IntPtr elemRef)
        {
            mshtml.IHTMLElement docElement = null;
            mshtml.IHTMLElement parentElement = null;

            var children = new List<object[]>(); // handle, tag, id, hashtmlwrapp

            // browserRef takes precedence: it yields the document's root element once the document
            // is interactive or complete, while elemRef yields that element itself and marks it as
            // parentElement for the frame checks below.
            if (browserRef != IntPtr.Zero)
            {
                var doc = GetDocumentFromBrowserOrWindow(browserRef);
                var state = doc.readyState;
                if (state == "complete" || state == "interactive")
                {
                    docElement = ((mshtml.IHTMLDocument3)doc).documentElement;
                }
            }
            else if (elemRef != IntPtr.Zero)
            {
                docElement = (mshtml.IHTMLElement)GetObjectForHandle(elemRef);
                parentElement = docElement;
            }

            if (docElement != null)
            {
                mshtml.IHTMLDOMNode node = docElement as mshtml.IHTMLDOMNode;
                if (node.nodeName.ToLowerInvariant() == "base") // we do NOT include base tags in the traversal, as they are not visible in the DOM
                {
                    return children;
                }

                bool isHtmlDoc = false;
                if (parentElement != null)
                {
                    // this is a workaround becase when clicking through the object explider we don't get the documentelement for type="text/html" in mshtml.document
                    // hypothesis: in time passing between (re-)loading thd document and accessing documentElement, we now need this special handing.
                    if ((parentElement.tagName.ToLowerInvariant() == "frame" || parentElement.tagName.ToLowerInvariant() == "iframe") && node is mshtml.IHTMLFrameBase2)
                    {
                        // For a frame or iframe, the children listed are those of the framed
                        // document's root element, such as head and body, not of the frame
                        // element.
                        node = ComUtil.GetDocumentElementFromFrameElement(node as mshtml.IHTMLFrameBase2) as mshtml.IHTMLDOMNode;
                        if (node == null) return children; // frame inaccessible
                    }
                    // check if the retrieved node is a new html document node (wrapped inside another placeholder node)
                    // this happens when: putting <!DOCTYPE html> into shell.explorer based apps
                    // look up the documents for details
                    else if (!WebFlavor.IsMappedHtmlTag(parentElement))
                    {
                        // When WebFlavor finds a nested HTML document element under an unmapped
                        // tag, its children are listed instead and every entry is flagged
                        // isHtmlDoc.
                        var checkNode = WebFlavor.GetHtmlHtcDocumentElement(docElement);
                        var doc = checkNode as mshtml.IHTMLDOMNode;
                        if (doc != null)
                        {
                            node = doc;
                            isHtmlDoc = true;
                        }
                    }
                }

                var allChildren = node.childNodes as mshtml.IHTMLDOMChildrenCollection;
                var childLength = allChildren.length;

                for (var x = 0; x < childLength; x++)
                {
                    try
                    {
                        var childNode = allChildren.item(x) as mshtml.IHTMLDOMNode;
                        // nodeType 1 is an element node; text, comment and other nodes are skipped
                        // but still advance the index.
                        if (childNode != null && childNode.nodeType == 1)
                        {
                            var childElem = childNode as mshtml.IHTMLElement;

                            // Each listed child gets a new handle, so two calls for the same
                            // parent yield different handles for the same nodes.
                            var childRef = GetHandleForObject(childElem);
                            string childTag = (childElem.tagName ?? "empty").ToLowerInvariant();
                            // use getAttribute with no iflags ("2") because we want to get back the value as given by the markup, and not the evaluated attribute, as IE displays to the javascript developer
                            var id = childElem.getAttribute("id", 2);
                            if (id == null)

                            {
                                // fallback to default flags
                                id = childElem.getAttribute("id", 0);
                            }

                            // A non-string id, including null, is replaced by the element's id
                            // property.
                            string idStr = id != null ? id.ToString() : null;
                            // if returned id attributes are mutated by ie 
                            if (!(id is string))
                            {
                                idStr = childElem.id;
                            }
                                
                            
                            // Entry layout: handle, lower-cased tag (or "empty"), id string and
                            // the isHtmlDoc flag as a boxed bool.
                            children.Add(new object[] { childRef, childTag, idStr, isHtmlDoc });
                        }
                    }
                    catch (ArgumentException e)
                    {
                        // IE internally some documents can change while being access, e.g. when calling some script methods.
                        break;
                    }
                }
            }
            // An empty list comes back for a document that is not ready, a base element or an
            // inaccessible frame.
            return children;
        }

        public bool SetDocumentValue(IntPtr browserRef, string name, string val)
        {
            // GetObjectForHandle throws RanorexException for an unknown handle before any name is
            // checked; browser is null for window-backed handles, which then use the window's own
            // navigate and close.
            var browser = GetObjectForHandle(browserRef) as global::SHDocVw.IWebBrowser2;
            var doc = GetDocumentFromBrowserOrWindow(browserRef);
            if (name == "url")
            {
                try
                {
                    // if a call to navigate fails due to modal window, 
                    // but the thread was put out of state, a document *without* script is returned
                    // solution: navigating by URL property and swallowing the exception.
                    // up until now, this exception is a COMException with Catastrophic Errors
                    // but to be safe, we catch a reference to Exception, as we don't know what to expect,
                    // as the exception may have been thrown into this level...
                    if (browser != null)
                    {
                        // Flags 0 with null target frame, post data and headers make this a plain
                        // navigation in the same browser.
                        object flags = 0;
                        object nulls = null;
                        browser.Navigate(val, ref flags, ref nulls, ref nulls, ref nulls);
                    }
                    else
                    {
                        doc.parentWindow.navigate(val);
                    }
                }
                catch (Exception)
                {
                    // The fallback assigns the document URL directly; an exception here is not
                    // caught.
                    doc.url = val;
                }
                // Reports success once navigation was started or the URL assigned, without waiting
                // for the page to load.
                return true;
            }
            else if (name == "fullscreen")
            {
                if (browser == null) return false;
                var browserInternal = browser;
                // TheaterMode is set on a separate STA thread that is started but not joined, so
                // true is returned before the mode has been applied; ValueConverter parses val as
                // a bool inside that thread.
                Thread t = new Thread(new ThreadStart(delegate
                {
                    browserInternal.TheaterMode = ValueConverter.FromString<bool>(val);
                }));
                t.SetApartmentState(ApartmentState.STA);
                t.Start();
                return true;
            }
            else if (name == "executescript")
            {
                // Runs the code as JavaScript in the document's window; the script's result is not
                // returned.
                doc.parentWindow.execScript(val, "javascript");
                return true;
            }
            else if (name == "close")
            {
                // WebBrowser hosts quit the whole browser; window-backed handles close only that
                // window.
                if (browser != null) browser.Quit();
                else doc.parentWindow.close();
                return true;
            }
            // Unknown names report false and change nothing.
            return false;
        }
        
        public List<IntPtr> GetElementFromPoint(IntPtr browserRef, int x, int y)
        {
            return null;
        }

        public IntPtr GetDomWindowFromHandle(IntPtr hwnd)
        {
            return IntPtr.Zero;
        }

        public string GetElementStyle(IntPtr elemRef, string name)
        {
            // An unknown handle throws before the try, so only the exception types caught inside
            // are mapped to null.
            var elem = (mshtml.IHTMLElement)GetObjectForHandle(elemRef);
            try
            {
                var style = ((mshtml.IHTMLElement2)elem).currentStyle;
                if (style == null) return null;

                // Reads the computed (current) style, so inherited and stylesheet values are
                // included, unlike SetElementStyle, which writes the inline style.
                var value = style.getAttribute(name, 2);
                // stupid fallback for value types. dunno a way to know in advance, so we simply try both variants
                // see DISPATCH types for details
                if (value == null)
                {
                    value = style.getAttribute(name, 0);
                }
                return value != null ? value.ToString() : null;
            }
            catch (InvalidCastException)
            {
                return null;
            }
            catch (NotImplementedException)
            {
                return null;
            }
            catch (COMException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
        }


        public bool SetElementStyle(IntPtr elemRef, string name, string value)
        {
            var elem = (mshtml.IHTMLElement)GetObjectForHandle(elemRef);
            // Writes the inline style with flag 0; exceptions from mshtml propagate, otherwise the
            // result is always true.
            elem.style.setAttribute(name, value, 0);
            return true;
        }

        public void SetElementValue(IntPtr elemRef, string name, string val)
        {
            var elem = (mshtml.IHTMLElement)GetObjectForHandle(elemRef);
            switch (name)
            {
                // Scrolls only when the strict visibility check fails; because IntPtr.Zero is
                // passed as window handle, options and optgroups always fail it and are always
                // scrolled. scrollIntoView(true) aligns the element with the top of its scrolling
                // area.
                case "RXENSUREVISIBLE":
                    if (!CalculateVisibility(elem, new List<IntPtr>(), IntPtr.Zero, true))
                    {
                        elem.scrollIntoView(true);
                        return;
                    }
                    return;

                case "RXFOCUS":
                    (elem as mshtml.IHTMLElement2).focus();
                    return;

                case "value":
                    // Select values go through WebFlavor.SetSelectValue; for every other element
                    // "value" falls through to setAttribute like any other name.
                    if (elem.tagName.ToLowerInvariant() == "select")
                    {
                        WebFlavor.SetSelectValue(elem, val, false);
                        return;
                    }
                    break;

            }

            // Plain attribute write with flag 0, used for every name not handled above.
            elem.setAttribute(name, val, 0);
        }

        public void PerformClick(IntPtr elemRef)
        {
            var elem = (mshtml.IHTMLElement)GetObjectForHandle(elemRef);
            // Skips the element at sourceIndex 0, the first entry of the document's element
            // collection.
            if (elem.sourceIndex != 0)
            {
                // click() only triggers the click handler, not the mousedown/mouseup events.
                // If you need those you would have to use fireEvent()
                elem.click();
            }
        }

        public string ExecuteScript(IntPtr browserRef, IntPtr elemRef, string code)
        {
            // browserRef runs the code in that document; otherwise elemRef must be a frame or
            // iframe element and the code runs in the framed document. Both handles zero return
            // null.
            if (browserRef != IntPtr.Zero)
            {
                var doc = GetDocumentFromBrowserOrWindow(browserRef);
                if (doc == null) return null;
                return WebFlavor.ExecuteUserScript(code, doc);
            }
            else if (elemRef != IntPtr.Zero)
            {
                var elem = (mshtml.IHTMLElement)GetObjectForHandle(elemRef);
                if (elem != null)
                {
                    // The cast to IHTMLFrameBase2 throws InvalidCastException for any non-frame
                    // element.
                    var docElem = ComUtil.GetDocumentElementFromFrameElement((mshtml.IHTMLFrameBase2)elem);
                    return WebFlavor.ExecuteUserScript(code, (mshtml.IHTMLDocument2)docElem.document);
                }
                return null;
            }
            return null;
        }

        public ITridentDom GetThreadDispatch(IntPtr hwnd)
        {
            // Out-of-process only
            throw new RanorexException("Cannot call GetThreadDispatch on TridentDomImpl.");
        }
        #endregion

        #region PINGING STUFF
        public void Ping()
        {
        }
        #endregion

        #region private support methods
        /// <summary>
        /// Zoom of the element's document via its window's screen; any failure, or a screen without
        /// IHTMLScreen2, counts as 1.0, which leaves coordinates unscaled.
        /// </summary>
        internal static double GetZoom(mshtml.IHTMLElement elem)
        {
            try
            {
                var screen = ((mshtml.IHTMLDocument2)elem.document).parentWindow.screen as IHTMLScreen2;
                if (screen != null)
                    return ZoomFromScreen(screen);
                else
                    return 1d;
            }
            catch (Exception)
            {
                return 1d;
            }
        }

        /// <summary>
        /// Same lookup starting from a document; a null doc throws inside the try and also yields
        /// 1.0.
        /// </summary>
        internal static double GetZoom(mshtml.IHTMLDocument2 doc)
        {
            try
            {
                var screen = doc.parentWindow.screen as IHTMLScreen2;
                if (screen != null)
                    return ZoomFromScreen(screen);
                else
                    return 1d;
            }
            catch (Exception)
            {
                return 1d;
            }
        }

        /// <summary>
        /// All entries except the last, e.g. [A,B,C] gives [A,B]; one or zero entries give a new
        /// empty list. The input list is not changed.
        /// </summary>
        private static List<IntPtr> Tail(List<IntPtr> list)
        {
            return list.Count > 1 ? list.GetRange(0, list.Count - 1) : new List<IntPtr>();
        }

        /// <summary>
        /// The last entry, the innermost frame, e.g. C for [A,B,C]; IntPtr.Zero for an empty list.
        /// </summary>
        private static IntPtr Head(List<IntPtr> list)
        {
            return list.Count > 0 ? list[list.Count - 1] : IntPtr.Zero;
        }

        /// <summary>
        /// Ratio of device to logical DPI, truncated to two decimals after adding 0.4 to the device
        /// DPI: 96/96 gives trunc(100*96.4/96) = trunc(100.42) = 100, so 1.0; 120/96 gives
        /// trunc(125.42) = 125, so 1.25.
        /// </summary>
        private static double ZoomFromScreen(IHTMLScreen2 scr)
        {
            // logicalXDPI can range from 24 to 400
            // Math.Truncate is used, so that possible rounding errors are not
            // passed through - which would cause a zoom that is not 1 to be detected as 1,
            // causing unwanted offsets
            return (Math.Truncate(100d * (scr.deviceXDPI + 0.4) / scr.logicalXDPI) / 100d);
        }
        #endregion
    }
}
