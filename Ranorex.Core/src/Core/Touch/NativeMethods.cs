/*
 * Declares the user32 pointer and touch functions for marking a window as pointer input target,
 * starting touch injection, injecting contacts and reading a pointer's touch data. It also
 * declares the structs, flags and message ids these calls use. The structs use sequential layout,
 * so their field order and sizes must match the native ones, or marshaling passes shifted data.
 * Their ToString overrides only format field values for logs.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;

namespace Ranorex.Core.Touch
{
    internal unsafe static class NativeMethods
    {

        public enum POINTER_INPUT_TYPE
        {
            POINTER = 0x00000001,
            TOUCH = 0x00000002,
            PEN = 0x00000003,
            MOUSE = 0x00000004,
            TOUCHPAD = 0x00000005
        }


        /// <summary>
        /// SetLastError = true keeps the native error code, so after a false return
        /// Marshal.GetLastWin32Error gives the reason.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool RegisterPointerInputTarget(IntPtr hwnd, POINTER_INPUT_TYPE pointerType);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool UnregisterPointerInputTarget(IntPtr hwnd, POINTER_INPUT_TYPE pointerType);



        /// <summary>
        /// The fields are readonly and are set only by the constructor; two 32-bit ints in x, y
        /// order form the native point.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public readonly int x;
            public readonly int y;

            public POINT(int x, int y)
            {
                this.x = x;
                this.y = y;
            }

            public override string ToString()
            {
                return "{" + this.x + "," + this.y + "}";
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int l;
            public int t;
            public int r;
            public int b;

            public RECT(int l, int t, int r, int b)
            {
                this.l = l;
                this.t = t;
                this.r = r;
                this.b = b;
            }

            public override string ToString()
            {
                // Prints left, top, width and height rather than the four edges, e.g. RECT(10, 20,
                // 110, 70) gives "{10,20,100,50}".
                return "{" + this.l + "," + this.t + "," + (this.r - this.l) + "," + (this.b - this.t) + "}";
            }
        }

        /// <summary>
        /// Any field added, removed or reordered here breaks InjectTouchInput and
        /// GetPointerTouchInfo, since the struct is embedded in POINTER_TOUCH_INFO.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct POINTER_INFO
        {
            public POINTER_INPUT_TYPE pointerType;
            public int pointerId;
            public int frameId;
            public POINTER_FLAGS pointerFlags;
            public IntPtr sourceDevice;
            public IntPtr hwndTarget;
            public POINT ptPixelLocation;
            public POINT ptHimetricLocation;
            public POINT ptPixelLocationRaw;
            public POINT ptHimetricLocationRaw;
            public int dwTime;
            public int historyCount;
            public int inputData;
            public int dwKeyStates;
            /// <summary>
            /// This is the only 64-bit integer field, which affects the native offsets of the
            /// fields after it.
            /// </summary>
            public long PerformanceCount;
            public PointerButtonChangeType ButtonChangeType;

            public override string ToString()
            {
                // The doubled braces in the interpolated string come out as single braces, so the
                // result is a plain format string with placeholders 0 to 15 filled by
                // String.Format; flags and key states are printed in hex.
                var format = $"POINTER_INFO: pointerType={{0}} pointerId={{1}} frameId={{2}} pointerFlags={{3:X}} sourceDevice={{4:X}} hwndTarget={{5:X}} ptPixelLocation={{6}} ptHimetricLocation={{7}} ptPixelLocationRaw={{8}} ptHimetricLocationRaw={{9}} dwTime={{10}} historyCount={{11}} inputData={{12}} dwKeyStates={{13:X}} PerformanceCount={{14}} ButtonChangeType={{15}}";
                return String.Format(format, pointerType, pointerId, frameId, pointerFlags, sourceDevice, hwndTarget, ptPixelLocation, ptHimetricLocation, ptPixelLocationRaw, ptHimetricLocationRaw, dwTime, historyCount, inputData, dwKeyStates, PerformanceCount, ButtonChangeType);
            }
        } ;

        /// <summary>
        /// Values combine bitwise, e.g. DOWN | INRANGE | INCONTACT is 0x00010006.
        /// </summary>
        [Flags]
        public enum POINTER_FLAGS
        {
            NONE = 0x00000000,
            NEW = 0x00000001,
            INRANGE = 0x00000002,
            INCONTACT = 0x00000004,
            FIRSTBUTTON = 0x00000010,
            SECONDBUTTON = 0x00000020,
            THIRDBUTTON = 0x00000040,
            OTHERBUTTON = 0x00000080,
            PRIMARY = 0x00002000,
            CONFIDENCE = 0x00004000,
            CANCELED = 0x00008000,
            DOWN = 0x00010000,
            UPDATE = 0x00020000,
            UP = 0x00040000,
            WHEEL = 0x00080000,
            HWHEEL = 0x00100000,
            CAPTURECHANGED = 0x00200000,
            MaskRelevant = 0x7FFF9FFF,
        }

        public enum TouchMessage
        {
            WM_NCPOINTERUPDATE = 0x0241,
            WM_NCPOINTERDOWN = 0x0242,
            WM_NCPOINTERUP = 0x0243,
            WM_POINTERUPDATE = 0x0245,
            WM_POINTERDOWN = 0x0246,
            WM_POINTERUP = 0x0247,
            WM_POINTERENTER = 0x0249,
            WM_POINTERLEAVE = 0x024A,
            WM_POINTERACTIVATE = 0x024B,
            WM_POINTERCAPTURECHANGED = 0x024C,
            WM_TOUCHHITTESTING = 0x024D,
            WM_POINTERWHEEL = 0x024E,
            WM_POINTERHWHEEL = 0x024F,
        }

        /// <summary>
        /// Members take implicit values from 0, so NONE is 0, FIRSTBUTTON_DOWN is 1 and each button
        /// has a down value followed by its up value.
        /// </summary>
        public enum PointerButtonChangeType
        {
            NONE,
            FIRSTBUTTON_DOWN,
            FIRSTBUTTON_UP,
            SECONDBUTTON_DOWN,
            SECONDBUTTON_UP,
            THIRDBUTTON_DOWN,
            THIRDBUTTON_UP,
            FOURTHBUTTON_DOWN,
            FOURTHBUTTON_UP,
            FIFTHBUTTON_DOWN,
            FIFTHBUTTON_UP,
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct POINTER_TOUCH_INFO
        {
            /// <summary>
            /// The pointer data is embedded inline as the first field, not referenced by pointer.
            /// </summary>
            public POINTER_INFO pointerInfo;
            public TOUCH_FLAGS touchFlags;
            public TOUCH_MASK touchMask;
            public RECT rcContact;
            public RECT rcContactRaw;
            public int orientation;
            public int pressure;



            public override string ToString()
            {
                var format = $"POINTER_TOUCH_INFO: pointerInfo={{0}} touchFlags={{1:X}} touchMask={{2:X}} rcContact={{3}} rcContactRaw={{4}}orientation={{5}} pressure={{6}}";
                return String.Format(format, pointerInfo, touchFlags, touchMask, rcContact, rcContactRaw, orientation, pressure);
            }
        }

        public enum TOUCH_FLAGS
        {
            NONE = 0x00000000,
        }

        [Flags]
        public enum TOUCH_MASK
        {
            /// <summary>
            /// The mask tells which of contact area, orientation and pressure hold meaningful
            /// values in a contact.
            /// </summary>
            TOUCH_MASK_NONE = 0x00000000,
            TOUCH_MASK_CONTACTAREA = 0x00000001,
            TOUCH_MASK_ORIENTATION = 0x00000002,
            TOUCH_MASK_PRESSURE = 0x00000004,
        }


        public enum TOUCH_FEEDBACK
        {
            DEFAULT = 0x1,
            INDIRECT = 0x2,
            NONE = 0x3
        }

        /// <summary>
        /// Touch injection has to be initialized before InjectTouchInput is called; by default up
        /// to 256 contacts are allowed.
        /// </summary>
        [DllImport("user32.dll"), SuppressUnmanagedCodeSecurity]
        public static extern bool InitializeTouchInjection(int maxCount = 256, TouchFeedback feedbackMode = TouchFeedback.DEFAULT);

        /// <summary>
        /// The array is passed as a pointer to its first element and only read by the native side;
        /// count gives how many contacts it holds.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true), SuppressUnmanagedCodeSecurity]
        public static extern bool InjectTouchInput(int count, [In, MarshalAs(UnmanagedType.LPArray)] POINTER_TOUCH_INFO[] contacts);

        /// <summary>
        /// The struct is filled by the native call; its contents are only meaningful when the call
        /// returns true.
        /// </summary>
        [DllImport("user32.dll"), SuppressUnmanagedCodeSecurity]
        public static extern bool GetPointerTouchInfo(int pointerId, out POINTER_TOUCH_INFO pointerTouchInfo);
    }
}
