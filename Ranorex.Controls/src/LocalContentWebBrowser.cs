/*
 * Hosts a WebBrowser whose site supplies its own internet security manager, which allows URL
 * actions for local content and leaves every other decision to the browser's default handling.
 * CreateWebBrowserSiteBase attaches the custom site. When the browser asks that site for the
 * security manager through QueryService, the site returns a COM interface pointer to its
 * LocalContentSecurityManager. The browser then calls that manager for each URL action. Any method
 * that returns INET_E_DEFAULT_ACTION tells the browser to make that decision itself.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Ranorex.Controls
{
    public class LocalContentWebBrowser : WebBrowser
    {
        /// <summary>
        /// The base WebBrowser calls this factory when it creates its site, so this override is the
        /// only step needed to attach the custom site.
        /// </summary>
        protected override WebBrowserSiteBase CreateWebBrowserSiteBase()
        {
            return new LocalContentWebBrowserSite(this);
        }

        /// <summary>
        /// The IServiceProvider declared at the end of this class is the COM interface that the
        /// browser queries on its site to get services such as the security manager.
        /// </summary>
        private sealed class LocalContentWebBrowserSite : WebBrowserSite, IServiceProvider
        {
            /// <summary>
            /// Each site owns one manager, and every QueryService call that matches hands out a
            /// pointer to this same object.
            /// </summary>
            private readonly LocalContentSecurityManager securityManager = new LocalContentSecurityManager();
            public LocalContentWebBrowserSite(WebBrowser host)
                : base(host)
            {
            }

            /// <summary>
            /// Returns S_OK only when both the requested service identifier and the interface
            /// identifier match the stored ones. Any other request gets a null pointer and
            /// E_NOINTERFACE, so this site provides no other service.
            /// </summary>
            public int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
            {
                if (guidService == SID_SInternetSecurityManager &&
                    riid == IID_IInternetSecurityManager)
                {
                    // GetComInterfaceForObject returns a pointer whose reference count has been
                    // raised, so the caller is responsible for releasing it.
                    ppvObject = Marshal.GetComInterfaceForObject(securityManager, typeof(IInternetSecurityManager));
                    return NativeMethods.S_OK;
                }

                ppvObject = IntPtr.Zero;
                return NativeMethods.E_NOINTERFACE;
            }

            private static readonly Guid SID_SInternetSecurityManager = new Guid("79EAC9EE-BAF9-11CE-8C82-00AA004BA90B");
            private static readonly Guid IID_IInternetSecurityManager = new Guid("79EAC9EE-BAF9-11CE-8C82-00AA004BA90B");
        }

        private sealed class LocalContentSecurityManager : IInternetSecurityManager
        {
            public int SetSecuritySite(IntPtr pSite)
            {
                return NativeMethods.INET_E_DEFAULT_ACTION;
            }

            public int GetSecuritySite(out IntPtr ppSite)
            {
                ppSite = IntPtr.Zero;
                return NativeMethods.INET_E_DEFAULT_ACTION;
            }

            /// <summary>
            /// The zone output is set to 0, but the default-action return code leaves the zone
            /// mapping to the browser.
            /// </summary>
            public int MapUrlToZone([MarshalAs(UnmanagedType.LPWStr)] string pwszUrl, out int pdwZone, int dwFlags)
            {
                pdwZone = 0;
                return NativeMethods.INET_E_DEFAULT_ACTION;
            }

            public int GetSecurityId([MarshalAs(UnmanagedType.LPWStr)] string pwszUrl, IntPtr pbSecurityId, ref int pcbSecurityId, int dwReserved)
            {
                return NativeMethods.INET_E_DEFAULT_ACTION;
            }

            public int ProcessUrlAction([MarshalAs(UnmanagedType.LPWStr)] string pwszUrl, int dwAction, IntPtr pPolicy, int cbPolicy, IntPtr pContext, int cbContext, int dwFlags, int dwReserved)
            {
                if (cbPolicy >= sizeof(int) && pPolicy != IntPtr.Zero && IsLocalContentUrl(pwszUrl))
                {
                    Marshal.WriteInt32(pPolicy, NativeMethods.URLPOLICY_ALLOW);
                    return NativeMethods.S_OK;
                }

                return NativeMethods.INET_E_DEFAULT_ACTION;
            }

            private static bool IsLocalContentUrl(string url)
            {
                if (string.IsNullOrEmpty(url))
                {
                    return false;
                }

                if (url.StartsWith("about:", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }

                Uri uri;
                return Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile && !uri.IsUnc;
            }

            /// <summary>
            /// The output values are cleared so the caller never sees uninitialized pointers
            /// alongside the default-action code.
            /// </summary>
            public int QueryCustomPolicy([MarshalAs(UnmanagedType.LPWStr)] string pwszUrl, ref Guid guidKey, out IntPtr ppPolicy, out int pcbPolicy, IntPtr pContext, int cbContext, int dwReserved)
            {
                ppPolicy = IntPtr.Zero;
                pcbPolicy = 0;

                return NativeMethods.INET_E_DEFAULT_ACTION;
            }

            public int SetZoneMapping(int dwZone, [MarshalAs(UnmanagedType.LPWStr)] string lpszPattern, int dwFlags)
            {
                return NativeMethods.INET_E_DEFAULT_ACTION;
            }

            public int GetZoneMappings(int dwZone, out IntPtr ppenumString, int dwFlags)
            {
                ppenumString = IntPtr.Zero;

                return NativeMethods.INET_E_DEFAULT_ACTION;
            }
        }

        private static class NativeMethods
        {
            // ReSharper disable InconsistentNaming
            internal const int S_OK = 0;
            /// <summary>
            /// The unchecked casts are needed because these HRESULT values, read as unsigned hex
            /// literals, exceed int.MaxValue.
            /// </summary>
            internal const int E_NOINTERFACE = unchecked((int)0x80004002);
            internal const int INET_E_DEFAULT_ACTION = unchecked((int)0x800C0011);
            internal const int URLPOLICY_ALLOW = 0x00;
            // ReSharper restore InconsistentNaming
        }

        // doc is at: http://msdn.microsoft.com/workshop/networking/wininet/reference/interfaces/iinternetsecuritymanager.asp
        [ComImport]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        [Guid("79EAC9EE-BAF9-11CE-8C82-00AA004BA90B")]
        private interface IInternetSecurityManager
        {
            /// <summary>
            /// PreserveSig keeps each HRESULT as the plain int return value instead of turning
            /// failure codes into exceptions, so INET_E_DEFAULT_ACTION reaches the browser
            /// unchanged.
            /// </summary>
            [PreserveSig]
            int SetSecuritySite(IntPtr pSite);
            [PreserveSig]
            int GetSecuritySite(out IntPtr ppSite);
            [PreserveSig]
            int MapUrlToZone([MarshalAs(UnmanagedType.LPWStr)] string pwszUrl, out int pdwZone, int dwFlags);
            [PreserveSig]
            int GetSecurityId([MarshalAs(UnmanagedType.LPWStr)] string pwszUrl, IntPtr pbSecurityId, ref int pcbSecurityId, int dwReserved);
            [PreserveSig]
            int ProcessUrlAction([MarshalAs(UnmanagedType.LPWStr)] string pwszUrl, int dwAction, IntPtr pPolicy, int cbPolicy, IntPtr pContext, int cbContext, int dwFlags, int dwReserved);
            [PreserveSig]
            int QueryCustomPolicy([MarshalAs(UnmanagedType.LPWStr)] string pwszUrl, ref Guid guidKey, out IntPtr ppPolicy, out int pcbPolicy, IntPtr pContext, int cbContext, int dwReserved);
            [PreserveSig]
            int SetZoneMapping(int dwZone, [MarshalAs(UnmanagedType.LPWStr)] string lpszPattern, int dwFlags);
            [PreserveSig]
            int GetZoneMappings(int dwZone, out IntPtr ppenumString, int dwFlags);
        }

        // http://msdn.microsoft.com/library/default.asp?url=/library/en-us/com/html/iservprov.asp
        [ComImport]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        [Guid("6d5140c1-7436-11ce-8034-00aa006009fa")]
        private interface IServiceProvider
        {
            /// <summary>
            /// PreserveSig here lets E_NOINTERFACE be returned as a value instead of being thrown.
            /// </summary>
            [PreserveSig]
            int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject);
        }
    }
}
