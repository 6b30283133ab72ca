/*
 * Bridges from native window handles and HTML COM objects to the Internet Explorer browser,
 * document and accessibility interfaces. A handle is turned into an HTML document by sending a
 * registered window message, and the document's parent window is then asked through
 * IServiceProvider.QueryService for the hosting IWebBrowser2. Frame elements are resolved to their
 * document element along three fallback paths, and HTML elements and MSAA accessibles are
 * converted into each other the same way. Most failures are logged at trace level and reported as
 * null rather than thrown.
 */
using Accessibility;
using mshtml;
using NLog;
using SHDocVw;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ranorex.Core;
using Ranorex.Core.WinApi;

namespace Ranorex.Plugin
{
    [CLSCompliant(false)]
    public class ComUtil
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Registered at type initialization; stays zero if the static constructor fails.
        /// </summary>
        private static readonly uint WM_HTML_GETOBJECT;
        private static Guid iidHTMLDocument2;
        private static Guid IID_IWebBrowserApp = new Guid("0002DF05-0000-0000-C000-000000000046");
        private static Guid IID_IWebBrowser2 = new Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E");
        private static Guid IID_IAccessible = new Guid("618736E0-3C3D-11CF-810C-00AA00389B71");
        private static Guid IID_IHTMLElement = new Guid("3050F1FF-98B5-11CF-BB82-00AA00BDCE0B");

        /// <summary>
        /// A failure here is only logged, so later calls run with whatever fields were set before
        /// the exception.
        /// </summary>
        static ComUtil()
        {
            try
            {
                WM_HTML_GETOBJECT = Win32.RegisterWindowMessage("WM_HTML_GETOBJECT");
                iidHTMLDocument2 = Marshal.GenerateGuidForType(typeof(IHTMLDocument));
            }
            catch (Exception e)
            {
                logger.Warn("ComUtil.cctor failed: " + e);
            }
        }

        public static IWebBrowser2 GetBrowserFromHandle(IntPtr handle, out IHTMLDocument2 doc)
        {
            doc = null;

            try
            {
                doc = GetHtmlDocumentFromHandle(handle);

                if (doc == null)
                    return null;

                return GetBrowserFromHtmlWindow(doc.parentWindow);
            }
            catch (Exception exc)
            {
                logger.Trace("GetBrowserFromHandle ({0} failed: {1}", handle, exc);
            }
            return null;
        }

        public static IHTMLDocument2 GetHtmlDocumentFromHandle(IntPtr ieHandle)
        {
            IntPtr result = IntPtr.Zero;

            // SmtoAbortIfHung with a 2000 ms timeout returns false rather than blocking when the
            // window's thread hangs, and the method then yields null.
            if (!Win32.SendMessageWithTimeout(ieHandle,
                                              WM_HTML_GETOBJECT,
                                              IntPtr.Zero,
                                              IntPtr.Zero,
                                              Win32.SendMessageTimeoutFuFlags.SmtoAbortIfHung,
                                              2000,
                                              out result))
            {
                return null;
            }

            // ObjectFromLresult turns the message result into a COM reference requested with the
            // IHTMLDocument IID computed in the static constructor.
            return (IHTMLDocument2)Win32.ObjectFromLresult(result, ref iidHTMLDocument2, IntPtr.Zero);
        }

        public static IWebBrowser2 GetBrowserFromHtmlWindow(IHTMLWindow2 htmlWindow)
        {
            if (htmlWindow == null)
            {
                return null;
            }
            try
            {
                object browser;
                ((IServiceProvider)htmlWindow).QueryService(ref IID_IWebBrowserApp, ref IID_IWebBrowser2, out browser);

                if (browser == null)
                    return null;

                var ieObject = (IWebBrowser2)browser;

                // workaround for ie 11
                if (HostMachineInformation.GetRealOSVersion().Major < 10)
                {
                    // The value read is discarded; which property is read depends on the reported
                    // OS major version, below 10 or not.
                    var ieType = ieObject.Type;
                }
                else
                {
                    var ieTop = ieObject.Top;
                }

                return ieObject;
            }
            catch (Exception exc)
            {
                logger.Trace(exc, "GetBrowserFromHtmlWindow failed");
            }
            return null;
        }

        // Prerequisite: Frame is in the same domain or a subdomain of the parent document.
        public static IHTMLElement GetDocumentElementFromFrameElement(IHTMLFrameBase2 frameElem)
        {
            IHTMLElement frameDocumentElement = null;

            try
            {
                IWebBrowser2 webBrowser = GetBrowserFromHtmlWindow(frameElem.contentWindow);

                // Second path, used when the content window yields no browser: read the content
                // window's document directly.
                if (webBrowser == null)
                {
                    try
                    {
                        IHTMLDocument2 iHTMLDocument2 = frameElem.contentWindow.document;
                        // A document still loading, with a readyState other than interactive or
                        // complete, yields null instead of its element.
                        if (!CheckReadyState(iHTMLDocument2)) return null;
                        frameDocumentElement = ((IHTMLDocument3)iHTMLDocument2).documentElement;
                        return frameDocumentElement;
                    }
                    catch (Exception exc)
                    {
                        logger.Trace(exc, "GetDocumentElementFromFrameElement() non browser fallback failed.");
                        // Rethrowing hands control to the outer catch, which tries the frame
                        // element itself as an IWebBrowser2.
                        throw;
                    }
                }

                try
                {
                    IHTMLDocument2 iHTMLDocument2 = webBrowser.Document as IHTMLDocument2;
                    if (!CheckReadyState(iHTMLDocument2)) return null;
                    frameDocumentElement = ((IHTMLDocument3)iHTMLDocument2).documentElement;
                    return frameDocumentElement;
                }
                catch (Exception ex)
                {
                    logger.Trace(() => "GetDocumentElementFromFrameElement() with browser failed: " + ex);
                    throw;
                }
            }
            catch (Exception)
            {
                // Last path: the frame element's COM object may itself expose IWebBrowser2.
                IWebBrowser2 webBrowser2 = frameElem as IWebBrowser2;

                if (webBrowser2 != null)
                {
                    IHTMLDocument2 iHTMLDocument2 = webBrowser2.Document as IHTMLDocument2;
                    if (!CheckReadyState(iHTMLDocument2)) return null;
                    return ((IHTMLDocument3)iHTMLDocument2).documentElement;
                }
                logger.Trace("GetDocumentElementFromFrameElement() with Frame to IWebBrowser2 failed.");
            }
            // Reached only from the outer catch when the frame is not an IWebBrowser2;
            // frameDocumentElement is set only just before a return, so this returns null.
            return frameDocumentElement;
        }

        public static IAccessible GetAccessibleFromHtmlElement(IHTMLElement elem)
        {
            if (elem == null)
            {
                return null;
            }
            try
            {
                object o;
                ((IServiceProvider)elem).QueryService(ref IID_IAccessible, ref IID_IAccessible, out o);
                return (IAccessible)o;
            }
            catch (Exception exc)
            {
                logger.Trace(exc, "GetAccessibleFromHtmlElement failed");
            }
            return null;
        }

        public static IHTMLElement GetHtmlElementFromAccessible(IAccessible acc)
        {
            if (acc == null)
            {
                return null;
            }
            try
            {
                object o;
                ((IServiceProvider)acc).QueryService(ref IID_IHTMLElement, ref IID_IHTMLElement, out o);
                return (IHTMLElement)o;
            }
            catch (Exception exc)
            {
                logger.Trace(exc, "GetHtmlElementFromAccessible failed");
            }
            return null;
        }

        private static bool CheckReadyState(IHTMLDocument2 theDoc)
        {
            string readyState = theDoc.readyState;
            // Exact, case-sensitive comparison against the two states in which callers go on to
            // read the document element.
            return (readyState == "interactive") || (readyState == "complete");
        }

        [SuppressMessage("Microsoft.Interoperability", "CA1409:ComVisibleTypesShouldBeCreatable")]
        [ComImport]
        [ComVisible(true)]
        [Guid("6D5140C1-7436-11CE-8034-00AA006009FA")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IServiceProvider
        {
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [return: MarshalAs(UnmanagedType.I4)]
            int QueryService(ref Guid guidService, ref Guid riid,
                [MarshalAs(UnmanagedType.Interface)]out object ppvObject);
        }
    }
}
