using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using Microsoft.Office.Interop.Word;
using Ranorex.Core;
using Ranorex.Core.WinApi;
using Rectangle = System.Drawing.Rectangle;

namespace Ranorex.Plugin
{
    /// <summary>
    /// A FlavorElement for <see cref="Win32FlavorElement"/> that has as main window a Word application.
    /// </summary>
    public abstract class WordWin32FlavorElement : Win32FlavorElement
    {
        private Microsoft.Office.Interop.Word.Application _wordApp;

        /// <summary>
        /// Initializes a new instance of the <see cref="WordWin32FlavorElement"/> class.
        /// </summary>
        /// <param name="handle">The handle.</param>
        public WordWin32FlavorElement(IntPtr handle) : base(handle, OfficeFlavor.FlavorName)
        {
        }

        /// <summary>
        /// The Word Application
        /// </summary>
        /// <value>
        /// The Word Application.</value>
        public Microsoft.Office.Interop.Word.Application WordApp
        {
            get
            {
                try
                {
                    if (Valid)
                    {
                        if (_wordApp == null)
                        {
                            _wordApp = WordAppFromHWin(Handle);
                        }
                        return _wordApp;
                    }
                }
                catch
                {
                }
                return null;
            }
        }

        /// <summary>
        /// Retrieves a Word.Application object from the hwnd giving.
        /// </summary>
        /// <param name="handle">The HWND handle.</param>
        /// <returns>The application object associated with the handle, or null if it can't be retrieved.</returns>
        public static Microsoft.Office.Interop.Word.Application WordAppFromHWin(IntPtr handle)
        {
            var appWinHandle = IntPtr.Zero;
            return WordAppFromHWin(handle, ref appWinHandle);
        }

        /// <summary>
        /// Retrieves a Word.Application object from the hwnd giving.
        /// </summary>
        /// <param name="handle">The HWND handle.</param>
        /// <param name="appWinHandle">The HWND handle for the Word Application.</param>
        /// <returns>The application object associated with the handle, or null if it can't be retrieved.</returns>
        public static Microsoft.Office.Interop.Word.Application WordAppFromHWin(IntPtr handle, ref IntPtr appWinHandle)
        {
            Microsoft.Office.Interop.Word.Application wordApp = null;
            try
            {
                Microsoft.Office.Interop.Word.Window window = null;
                if (Win32Flavor.GetClassName(handle) == "_WwG")
                {
                    window = WordWindowFromHWnd(handle);
                }
                else
                {
                    int pid;
                    Win32.GetWindowThreadProcessId(handle, out pid);
                    using (var process = Process.GetProcessById(pid))
                    {
                        window = WordWindowFromHWnd(WordWindowHwndFromHWnd(process.MainWindowHandle));
                    }
                }
                if (window != null)
                {
                    wordApp = window.Application;
                }
            }
            catch
            {
            }
            return wordApp;
        }

        /// <summary>
        /// Returns the Word Window object of the application in focus.
        /// </summary>
        /// <param name="handle">The window handle.</param>
        /// <returns></returns>
        public static Microsoft.Office.Interop.Word.Window WordWindowFromHWnd(IntPtr handle)
        {
            Microsoft.Office.Interop.Word.Window window = null;
            try
            {
                window = (Microsoft.Office.Interop.Word.Window) Msaa.AccessibleObjectFromWindow(handle, Msaa.ObjectId.NativeOM);
            }
            catch
            {
            }
            return window;
        }

        /// <summary>
        /// Retrieves the Word Window HWND from a word window or application.
        /// </summary>
        /// <param name="handle">The handle.</param>
        /// <returns></returns>
        public static IntPtr WordWindowHwndFromHWnd(IntPtr handle)
        {
            if (Win32Flavor.GetClassName(handle) == "_WwG")
                return handle;
            
            var found = new IntPtr[1];
            Win32.EnumChildWindows(handle, IsWordWindow, found);
            return found[0];
        }

        private static bool IsWordWindow(IntPtr hwnd, object state)
        {
            var found = (IntPtr[]) state;
            if (Win32Flavor.GetClassName(hwnd) == "_WwG")
            {
                found[0] = hwnd;
                return false;
            }
            return true;
        }
    }
}
