using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Ranorex.Libs.WinApi
{
    /// <summary>
    /// The member order must match the native vtable. Reordering or removing a member calls the
    /// wrong slot.
    /// </summary>
    [ComImport]
    [Guid("D332DB9E-B9B3-4125-8207-A14884F53216")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICLRMetaHost
    {
        /// <summary>
        /// With PreserveSig, a failing HRESULT is not thrown, and the method returns null instead.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [PreserveSig]
        object GetRuntime(string version,
                          in Guid iid);

        /// <summary>
        /// pcchBuffer is in characters, not bytes, and it is updated on return.
        /// </summary>
        void GetVersionFromFile
            ([In]  [MarshalAs(UnmanagedType.LPWStr)]  string pwzFilePath,
             [Out] [MarshalAs(UnmanagedType.LPWStr)]  StringBuilder pwzBuffer,
             [In] [Out]              ref uint        pcchBuffer);

        IEnumUnknown EnumerateInstalledRuntimes();

        IEnumUnknown EnumerateLoadedRuntimes([In]  IntPtr hndProcess);

        void RequestRuntimeLoadedNotification
            ([In]  [MarshalAs(UnmanagedType.Interface)]  ICLRMetaHost pCallbackFunction);

        void QueryLegacyV2RuntimeBinding([In]  ref Guid riid);

        /// <summary>
        /// This ends the whole process, not just the runtime.
        /// </summary>
        void ExitProcess([In] int iExitCode);
    }
}
