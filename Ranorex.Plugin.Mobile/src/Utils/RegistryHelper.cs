/*
 * Declares Advapi32 registry calls. HasRegKey64 and HasRegKey32 tell whether a key exists by
 * opening it for query in the 64-bit or 32-bit registry view, then closing any handle they got.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Ranorex.Plugin.Mobile.Utils
{
    internal static class RegistryHelper
    {
        [DllImport("Advapi32", CharSet = CharSet.Unicode)]
        public static extern int RegQueryValueEx(int hKey, string lpValueName, int lpReserved, ref UInt32 lpType, StringBuilder lpData, ref UInt32 lpcbData);

        public static class RegHive
        {
            public static UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002u);
            public static UIntPtr HKEY_CURRENT_USER = new UIntPtr(0x80000001u);
        }

        [DllImport("Advapi32.dll", CharSet = CharSet.Auto)]
        private static extern uint RegOpenKeyEx(nuint hKey, string lpSubKey, uint ulOptions, Int32 samDesired, out nint phkResult);

        [DllImport("Advapi32.dll")]
        private static extern uint RegCloseKey(nint hKey);

        public static bool HasRegKey64(nuint inHive, string inKeyName)
        {
            return HasRegKey64(inHive, inKeyName, RegSAM.WOW64_64Key);
        }

        /// <summary>
        /// Calls the private overload named HasRegKey64, passing the 32-bit view flag.
        /// </summary>
        public static bool HasRegKey32(nuint inHive, string inKeyName)
        {
            return HasRegKey64(inHive, inKeyName, RegSAM.WOW64_32Key);
        }

        private static bool HasRegKey64(nuint inHive, string inKeyName, RegSAM in32or64key)
        {
            // Zero means no handle was opened, so only a nonzero handle is closed, even when the
            // open call throws.
            nint hOut = 0;
            try
            {
                // Success is a return code of 0. The access mask joins QueryValue with the view
                // flag, for example 0x1 | 0x100 = 0x101 for the 64-bit view.
                return RegOpenKeyEx(inHive, inKeyName, 0, (int)RegSAM.QueryValue | (int)in32or64key, out hOut) == 0;
            }
            finally
            {
                if (hOut != 0)
                {
                    RegCloseKey(hOut);
                }
            }
        }

        public enum RegSAM
        {
            QueryValue              = 0x00000001,
            SetValue                = 0x00000002,
            CreateSubKey            = 0x00000004,
            EnumerateSubKeys        = 0x00000008,
            Notify                  = 0x00000010,
            CreateLink              = 0x00000020,
            WOW64_32Key             = 0x00000200,
            WOW64_64Key             = 0x00000100,
            WOW64_Res               = 0x00000300,
            /// <summary>
            /// Read works out to 0x20019 (0x20000 | 0x1 | 0x8 | 0x10), and Write works out to
            /// 0x20006.
            /// </summary>
            Read = 0x00020000 | QueryValue | EnumerateSubKeys | Notify,
            Write = 0x00020000 | CreateSubKey | SetValue,
            Execute = Read,
            AllAccess = 0x000f003f
        }
    }
}
