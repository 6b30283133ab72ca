/*
 * Binds the exports of the native Delphi library as managed delegates kept in static fields. Every
 * call uses the stdcall convention, and all but FreeMem return an int. Collection calls take a
 * caller-owned buffer pointer with an allocSize, which DelphiScope provides. Fetch options and
 * names arrive as unmanaged pointers from FetchOptionsScope and StringScope.
 */
using System;
using System.Runtime.InteropServices;

namespace Ranorex.DelphiInjector {
    /// <summary>
    /// Entry points of the native Delphi library, bound by <see cref="DelphiAutomation.Register"/>.
    /// </summary>
    internal static class DelphiLib {
        /// <summary>
        /// Only GetRoot takes a managed string, so only it needs CharSet.Unicode to marshal
        /// loggingPath as UTF-16; the other delegates receive names already marshaled as pointers.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public delegate int GetRootDelegate(IntPtr objPtr, int featureFlags, string loggingPath, int logLevel, IntPtr rootPtr);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate int GetChildrenDelegate(IntPtr objPtr, int allocSize, IntPtr childrenPtr, IntPtr fetchOptions);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate int GetPropertyDescriptorsDelegate(IntPtr objPtr, int allocSize, IntPtr propertiesPtr, IntPtr fetchOptions);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate int GetMethodDescriptorsDelegate(IntPtr objPtr, int allocSize, IntPtr methodsPtr, IntPtr fetchOptions);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate int GetValueDelegate(IntPtr objPtr, IntPtr name, IntPtr valuePtr, IntPtr fetchOptions);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate int SetValueDelegate(IntPtr objPtr, IntPtr name, IntPtr valuePtr, IntPtr fetchOptions);
        /// <summary>
        /// Unlike the other element calls, this one takes no fetch options pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate int GetLineageFromPointDelegate(IntPtr objPtr, int x, int y, int allocSize, IntPtr elementsPtr);
        /// <summary>
        /// values is a pointer to valueCount interop values, and resultPtr receives the result.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate int InvokeDelegate(IntPtr objPtr, IntPtr methodName, IntPtr values, int valueCount, IntPtr resultPtr, IntPtr fetchOptions);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate int TrySetFocusDelegate(IntPtr objPtr, IntPtr fetchOptions);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate int GetElementRectangleDelegate(IntPtr objPtr, IntPtr rectPtr, IntPtr fetchOptions);
        /// <summary>
        /// The only delegate with no int result; it hands a pointer back to the native library.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void FreeMemDelegate(IntPtr ptr);

        /// <summary>
        /// These fields stay null until bound, and invoking one earlier throws
        /// NullReferenceException.
        /// </summary>
        public static GetRootDelegate GetRoot;
        public static GetChildrenDelegate GetChildren;
        public static GetPropertyDescriptorsDelegate GetPropertyDescriptors;
        public static GetMethodDescriptorsDelegate GetMethodDescriptors;
        public static GetValueDelegate GetValue;
        public static SetValueDelegate SetValue;
        public static GetLineageFromPointDelegate GetLineageFromPoint;
        public static InvokeDelegate Invoke;
        public static TrySetFocusDelegate TrySetFocus;
        public static GetElementRectangleDelegate GetElementRectangle;
        public static FreeMemDelegate FreeMem;
    }
}
