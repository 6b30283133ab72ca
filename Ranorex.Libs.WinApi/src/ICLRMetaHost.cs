/*
 * COM interface, identified by its IID, for querying installed and loaded .NET runtimes and their
 * versions. The methods are declared in native vtable order without PreserveSig, so a failing
 * HRESULT is raised as an exception and a final out parameter becomes the return value.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Ranorex.Libs.WinApi
{
    [ComImport]
    [Guid("D332DB9E-B9B3-4125-8207-A14884F53216")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICLRMetaHost
    {
        /// <summary>
        /// The runtime interface is the native out parameter; a failing HRESULT is thrown as a COMException.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        object GetRuntime(string version,
                          in Guid iid);

        /// <summary>
        /// pcchBuffer carries the buffer capacity in and the written length out, so pwzBuffer must
        /// have at least that capacity.
        /// </summary>
        void GetVersionFromFile
            ([In]  [MarshalAs(UnmanagedType.LPWStr)]  string pwzFilePath,
             [Out] [MarshalAs(UnmanagedType.LPWStr)]  StringBuilder pwzBuffer,
             [In] [Out]              ref uint        pcchBuffer);

        IEnumUnknown EnumerateInstalledRuntimes();

        /// <summary>
        /// hndProcess is a handle to the process whose loaded runtimes are enumerated.
        /// </summary>
        IEnumUnknown EnumerateLoadedRuntimes([In]  IntPtr hndProcess);

        void RequestRuntimeLoadedNotification
            ([In]  IntPtr pCallbackFunction);

        [return: MarshalAs(UnmanagedType.Interface)]
        object QueryLegacyV2RuntimeBinding([In]  ref Guid riid);

        void ExitProcess([In] int iExitCode);
    }
}
