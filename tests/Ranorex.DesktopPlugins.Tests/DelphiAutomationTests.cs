/*
 * Drives DelphiAutomation without a Delphi process. Register is pointed at a folder that lacks the
 * native library, and some calls go to a window handle that does not exist. Invoke is sent to a
 * plain Win32 window that this test creates, with the library's Invoke delegate swapped for
 * NativeInvoke so the marshalled parameter block can be read back. Static fields carry what
 * NativeInvoke saw to the asserting test, and the original delegate is restored afterwards.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Ranorex.DelphiInjector;
using Xunit;

namespace Ranorex.DesktopPlugins.Tests
{
    public class DelphiAutomationTests
    {
        [Fact]
        public void RegisterReportsTheNativeLibraryItCouldNotLoad()
        {
            // The folder is never created, so loading the native library from it has to fail.
            var dir = Path.Combine(Path.GetTempPath(), "no-delphi-native");
            var result = new DelphiAutomation().Register(dir);

            Assert.True(result.HasError);
            Assert.StartsWith("LoadLibrary failed", result.ErrorMessage);
            // The library file name depends on process bitness: IntPtr.Size is 4 in a 32-bit
            // process and 8 in a 64-bit one.
            Assert.Contains(Path.Combine(dir, IntPtr.Size == 4 ? "Ranorex.DelphiNative32.dll" : "Ranorex.DelphiNative64.dll"), result.ErrorMessage);
        }

        [Fact]
        public void CallsOnAWindowThatDoesNotExistReturnAnErrorResult()
        {
            var automation = new DelphiAutomation();

            // 0x1234 is used as the handle of a window that does not exist, so both calls must
            // return an error result instead of throwing.
            var root = automation.GetRoot(new IntPtr(0x1234), new DelphiInjectInfo(), IntPtr.Zero);
            var children = automation.GetChildren(new IntPtr(0x1234), IntPtr.Zero);

            Assert.True(root.HasError);
            Assert.StartsWith("DelphiAutomation.GetRoot: ", root.ErrorMessage);
            Assert.True(children.HasError);
            Assert.StartsWith("DelphiAutomation.GetChildren: ", children.ErrorMessage);
        }

        /// <summary>
        /// Matches the signature Windows uses when it calls a window procedure.
        /// </summary>
        delegate IntPtr WndProc(IntPtr hwnd, uint message, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Laid out sequentially with Unicode strings so that it matches the native WNDCLASSEXW
        /// structure field for field.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        struct WNDCLASSEX
        {
            public int cbSize, style;
            public WndProc lpfnWndProc;
            public int cbClsExtra, cbWndExtra;
            public IntPtr hInstance, hIcon, hCursor, hbrBackground;
            public string lpszMenuName, lpszClassName;
            public IntPtr hIconSm;
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        static extern ushort RegisterClassExW(ref WNDCLASSEX windowClass);

        [DllImport("user32.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        static extern IntPtr CreateWindowExW(int exStyle, string className, string windowName, int style,
            int x, int y, int width, int height, IntPtr parent, IntPtr menu, IntPtr instance, IntPtr param);

        [DllImport("user32.dll", ExactSpelling = true)]
        static extern IntPtr DefWindowProcW(IntPtr hwnd, uint message, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        static extern bool DestroyWindow(IntPtr hwnd);

        /// <summary>
        /// Held in a static field so the delegate stays reachable for as long as Windows may call
        /// it through the registered class.
        /// </summary>
        static readonly WndProc defaultProcedure = (hwnd, message, wParam, lParam) => DefWindowProcW(hwnd, message, wParam, lParam);

        // what the native library's Invoke entry point received: per value its result kind (0 none, 1 int, 3 string)
        // and payload, read from the interop block (ResultType, TypeKind, IntValue, FloatValue, StringValue)
        static int receivedCount;
        static int[] receivedKinds;
        static long receivedInt;
        static string receivedString;

        /// <summary>
        /// Takes the place of the native Invoke entry point and only records what it was given. Its
        /// reads assume at least two values, as the test sends, and it returns 0.
        /// </summary>
        public static int NativeInvoke(IntPtr objPtr, IntPtr methodName, IntPtr values, int valueCount, IntPtr resultPtr, IntPtr fetchOptions)
        {
            receivedCount = valueCount;
            receivedKinds = new int[valueCount];
            for (int i = 0; i < valueCount; ++i)
                receivedKinds[i] = Marshal.ReadInt32(values + i * 32);
            // The first value's payload, the int 48, read as 64 bits at offset 8 of the first
            // block.
            receivedInt = Marshal.ReadInt64(values + 8);
            // The second value starts at byte 32, and its string pointer sits 24 bytes into that
            // block, 56 in all; the pointer refers to UTF-16 text.
            receivedString = Marshal.PtrToStringUni(Marshal.ReadIntPtr(values + 32 + 24));
            return 0;
        }

        [Fact]
        public void InvokeHandsTheGivenParametersToTheNativeLibrary()
        {
            // the test thread owns the window, so the call runs on it; the native library's entry point is this test's
            var windowClass = new WNDCLASSEX
            {
                cbSize = Marshal.SizeOf(typeof(WNDCLASSEX)),
                lpfnWndProc = defaultProcedure,
                lpszClassName = "TDelphiTestForm"
            };
            RegisterClassExW(ref windowClass);
            // A top-level window of the registered class, 100 by 100, with no style, parent, menu
            // or instance handle.
            var hwnd = CreateWindowExW(0, windowClass.lpszClassName, "Delphi application", 0, 0, 0, 100, 100,
                IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            // The native entry point is held in a static field named Invoke on DelphiLib, found by
            // name through reflection on the automation assembly.
            var invokeField = typeof(DelphiAutomation).Assembly.GetType("Ranorex.DelphiInjector.DelphiLib").GetField("Invoke");
            // The previous delegate is kept so that the finally block can restore it for later
            // tests.
            var previous = invokeField.GetValue(null);
            // CreateDelegate builds a delegate of the field's own type over NativeInvoke, so
            // NativeInvoke's parameters must match that type.
            invokeField.SetValue(null, Delegate.CreateDelegate(invokeField.FieldType, typeof(DelphiAutomationTests).GetMethod(nameof(NativeInvoke))));
            try
            {
                // 0x10 is passed as the object pointer, and two values go out: the int 48 and the
                // string ok.
                var result = new DelphiAutomation().Invoke(hwnd, new IntPtr(0x10), "Perform",
                    new[] { new DelphiValue { TypeKind = typeof(int), Value = 48 }, new DelphiValue { TypeKind = typeof(string), Value = "ok" } });

                Assert.False(result.HasError, result.ErrorMessage);
                Assert.Equal(2, receivedCount);
                // The int value arrives as kind 1 and the string as kind 3.
                Assert.Equal(new[] { 1, 3 }, receivedKinds);
                Assert.Equal(48, receivedInt);
                Assert.Equal("ok", receivedString);
            }
            finally
            {
                // Restore the library's delegate and then destroy the window, even when an assert
                // has failed.
                invokeField.SetValue(null, previous);
                DestroyWindow(hwnd);
            }
        }
    }
}
