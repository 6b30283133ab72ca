using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Accessibility;

namespace Ranorex.Core.WinApi
{
    /// <summary>
    /// Microsoft Active Accessibility functions (oleacc) the plug-ins use.
    /// </summary>
    public static class Msaa
    {
        /// <summary>The child id that names the accessible object itself.</summary>
        public const int ChildIdSelf = 0;

        /// <summary>Flags of IAccessible.accSelect.</summary>
        [Flags]
        public enum SelectFlags
        {
            None = 0,
            TakeFocus = 0x1,
            TakeSelection = 0x2,
            ExtendSelection = 0x4,
            AddSelection = 0x8,
            RemoveSelection = 0x10
        }

        /// <summary>HRESULTs that accessible servers answer with.</summary>
        public enum ErrorCode
        {
            NotImplemented = unchecked((int)0x80004001),
            Fail = unchecked((int)0x80004005),
            UnsupportedOperation = unchecked((int)0x80020003),
            ElementNotAvailable = unchecked((int)0x80040201),
            SelectFailed = unchecked((int)0x80070057),
            Cancelled = unchecked((int)0x800704C7)
        }

        /// <summary>Object ids of AccessibleObjectFromWindow.</summary>
        public enum ObjectId
        {
            Window = 0,
            TitleBar = -2,
            Menu = -3,
            Client = -4,
            NativeOM = -16
        }

        private static readonly Guid IID_IAccessible = new Guid("618736E0-3C3D-11CF-810C-00AA00389B71");
        private static readonly Guid IID_IDispatch = new Guid("00020400-0000-0000-C000-000000000046");

        /// <summary>Returns the accessible object at the screen location and the child id within it, or null.</summary>
        public static IAccessible AccessibleObjectFromPoint(Point screenLocation, out int childId)
        {
            childId = ChildIdSelf;
            IAccessible acc;
            object child;
            if (AccessibleObjectFromPointNative(new POINT { X = screenLocation.X, Y = screenLocation.Y }, out acc, out child) != 0)
            {
                return null;
            }
            if (child is int)
            {
                childId = (int)child;
            }
            return acc;
        }

        /// <summary>Returns the accessible object of the window part, or null.</summary>
        public static object AccessibleObjectFromWindow(IntPtr hwnd, ObjectId objectId)
        {
            var iid = objectId == ObjectId.NativeOM ? IID_IDispatch : IID_IAccessible;
            object result;
            return AccessibleObjectFromWindowNative(hwnd, (uint)objectId, ref iid, out result) == 0 ? result : null;
        }

        /// <summary>Returns the window of the accessible object.</summary>
        public static IntPtr WindowFromAccessibleObject(IAccessible acc)
        {
            IntPtr hwnd;
            return WindowFromAccessibleObjectNative(acc, out hwnd) == 0 ? hwnd : IntPtr.Zero;
        }

        /// <summary>Reads the children of the accessible object into the array; false on failure.</summary>
        public static bool AccessibleChildren(IAccessible acc, int start, int count, object[] children, out int obtained)
        {
            return AccessibleChildrenNative(acc, start, count, children, out obtained) == 0;
        }

        /// <summary>Returns the identity string of the accessible object's child as hex digits, or null.</summary>
        public static string GetIdentityString(IAccessible acc, int childId)
        {
            var identity = acc as IAccIdentity;
            if (identity == null)
            {
                return null;
            }
            IntPtr buffer;
            int length;
            identity.GetIdentityString(childId, out buffer, out length);
            if (buffer == IntPtr.Zero)
            {
                return null;
            }
            try
            {
                var bytes = new byte[length];
                Marshal.Copy(buffer, bytes, 0, length);
                return BitConverter.ToString(bytes).Replace("-", string.Empty);
            }
            finally
            {
                Marshal.FreeCoTaskMem(buffer);
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X;
            public int Y;
        }

        [ComImport, Guid("7852B78D-1CFD-41C1-A615-9C0C85960B5F"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IAccIdentity
        {
            void GetIdentityString(int childId, out IntPtr identityString, out int length);
        }

        [DllImport("oleacc.dll", EntryPoint = "AccessibleObjectFromPoint")]
        private static extern int AccessibleObjectFromPointNative(POINT point,
            [MarshalAs(UnmanagedType.Interface)] out IAccessible acc, out object child);

        [DllImport("oleacc.dll", EntryPoint = "AccessibleObjectFromWindow")]
        private static extern int AccessibleObjectFromWindowNative(IntPtr hwnd, uint objectId, ref Guid iid,
            [MarshalAs(UnmanagedType.IUnknown)] out object result);

        [DllImport("oleacc.dll", EntryPoint = "WindowFromAccessibleObject")]
        private static extern int WindowFromAccessibleObjectNative(IAccessible acc, out IntPtr hwnd);

        [DllImport("oleacc.dll", EntryPoint = "AccessibleChildren")]
        private static extern int AccessibleChildrenNative(IAccessible container, int start, int count,
            [In, Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] object[] children, out int obtained);
    }
}
