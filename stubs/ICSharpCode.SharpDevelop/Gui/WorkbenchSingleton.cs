// Stand-in of the IDE framework's workbench singleton (ICSharpCode.SharpDevelop, not served): the one workbench, its
// created/unloaded events (the workbench's service container is registered with the service manager; a created handler
// that fails is logged and the others still run) and the calls
// onto the main thread (the host's thread: a call runs at once).
using System;
using System.Windows.Forms;
using ICSharpCode.Core.Services;

namespace ICSharpCode.SharpDevelop.Gui
{
    public static class WorkbenchSingleton
    {
        public static Workbench Workbench { get; private set; }

        public static event EventHandler WorkbenchCreated;
        public static event EventHandler WorkbenchUnloaded;

        public static bool WorkBenchLoaded => Workbench != null;

        public static System.Windows.Window MainWindow => Workbench?.MainWindow;

        public static IWin32Window MainWin => Workbench?.MainWin;

        public static IWin32Window MainWin32Window => MainWin;

        public static SdStatusBar StatusBar => Workbench?.StatusBar;

        public static bool InvokeRequired => false;

        public static void InitializeWorkbench(Workbench workbench)
        {
            Workbench = workbench;
            if (ServiceManager.Instance.GetService(typeof(ThreadSafeServiceContainer)) == null)
                ServiceManager.Instance.AddService(typeof(ThreadSafeServiceContainer), new ThreadSafeServiceContainer());
            foreach (EventHandler handler in WorkbenchCreated?.GetInvocationList() ?? new Delegate[0])
            {
                try
                {
                    handler(null, EventArgs.Empty);
                }
                catch (Exception e)
                {
                    ICSharpCode.Core.LoggingService.Error("A handler of the created workbench failed", e);
                }
            }
        }

        public static void OnWorkbenchUnloaded()
        {
            WorkbenchUnloaded?.Invoke(null, EventArgs.Empty);
            Workbench = null;
        }

        public static void AssertMainThread()
        {
        }

        public static void SafeThreadCall(Action method)
        {
            method();
        }

        public static void SafeThreadCall<A>(Action<A> method, A arg1)
        {
            method(arg1);
        }

        public static void SafeThreadCall<A, B>(Action<A, B> method, A arg1, B arg2)
        {
            method(arg1, arg2);
        }

        public static R SafeThreadFunction<R>(Func<R> method)
        {
            return method();
        }

        public static R SafeThreadFunction<A, R>(Func<A, R> method, A arg1)
        {
            return method(arg1);
        }

        public static void SafeThreadAsyncCall(Action method)
        {
            method();
        }

        public static void SafeThreadAsyncCall<A>(Action<A> method, A arg1)
        {
            method(arg1);
        }

        public static void SafeThreadAsyncCall<A, B>(Action<A, B> method, A arg1, B arg2)
        {
            method(arg1, arg2);
        }

        public static void SafeThreadAsyncCall<A, B, C>(Action<A, B, C> method, A arg1, B arg2, C arg3)
        {
            method(arg1, arg2, arg3);
        }

        public static void SafeThreadCall<A, B, C>(Action<A, B, C> method, A arg1, B arg2, C arg3)
        {
            method(arg1, arg2, arg3);
        }

        public static void SafeThreadCall<A, B, C, D>(Action<A, B, C, D> method, A arg1, B arg2, C arg3, D arg4)
        {
            method(arg1, arg2, arg3, arg4);
        }

        public static R SafeThreadFunction<A, B, R>(Func<A, B, R> method, A arg1, B arg2)
        {
            return method(arg1, arg2);
        }

        public static R SafeThreadFunction<A, B, C, D, R>(Func<A, B, C, D, R> method, A arg1, B arg2, C arg3, D arg4)
        {
            return method(arg1, arg2, arg3, arg4);
        }

        /// <summary>Runs the code after the delay (milliseconds): at once here, the host has no message loop.</summary>
        public static void SafeThreadAsyncCall(int delay, Action code)
        {
            code();
        }

        public static void SafeThreadAsyncCall<A>(int delay, Action<A> code, A arg1)
        {
            code(arg1);
        }

        /// <summary>Runs the method after the delay (milliseconds): at once here, as above.</summary>
        public static void CallLater(int delay, Action method)
        {
            method();
        }
    }
}
