using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Ranorex.Core.Injection.Pipes;
using Ranorex.Core.WinApi;
using Ranorex.Libs;

namespace Ranorex.Core.Injection
{
    /// <summary>
    /// Injects the managed endpoint into the process of a window: the native injector of this bitness (beside the
    /// core) hooks the window's thread, starts the .NET runtime there and serves the endpoint on the process's native
    /// pipe, which <see cref="PipeBackedDotNetThingy"/> talks to. A process of the other bitness is injected by the
    /// bridge of that bitness (see <see cref="CommonControlsFactory"/>).
    /// </summary>
    public static class Injector
    {
        /// <summary>What the injection loads into the process.</summary>
        [Flags]
        public enum InjectionFlags
        {
            None = 0,
            /// <summary>The managed endpoint.</summary>
            Managed = 1,
            /// <summary>The endpoint runs on the .NET Framework.</summary>
            NetFramework = 2,
            /// <summary>The Visual C++ runtime is loaded first.</summary>
            LoadVCRedist = 4
        }

        private const string Native32Name = "Ranorex.Injector32.dll";
        private const string Native64Name = "Ranorex.Injector64.dll";
        private const int EndpointTimeoutMs = 10000;

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate void InjectDelegate(IntPtr hwnd, int callerProcessId, InjectionFlags injectionFlags, out HookResult result);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr LoadLibrary(string fileName);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        private static extern IntPtr GetProcAddress(IntPtr module, string procName);

        /// <summary>
        /// Injects the endpoint, which serves <paramref name="callerProcessId"/>, into the process of the window;
        /// the id of that process, or the error.
        /// </summary>
        internal static Result<int> Inject(IntPtr hwnd, int callerProcessId, InjectionFlags injectionFlags)
        {
            int processId;
            if (Win32.GetWindowThreadProcessId(hwnd, out processId) == 0)
                return Result<int>.Error("The window 0x" + hwnd.ToString("X") + " does not exist.");

            var path = System.IO.Path.Combine(RanorexEnvironment.GetRanorexAssemblyDir(), IntPtr.Size == 4 ? Native32Name : Native64Name);
            var module = LoadLibrary(path);
            if (module == IntPtr.Zero)
                return Result<int>.Error("LoadLibrary failed: " + new Win32Exception(Marshal.GetLastWin32Error()).Message + ". Path='" + path + "'");
            var entry = GetProcAddress(module, "InjectManagedEndpoint");
            if (entry == IntPtr.Zero)
                return Result<int>.Error("The injector '" + path + "' has no entry point InjectManagedEndpoint.");

            HookResult hook;
            Marshal.GetDelegateForFunctionPointer<InjectDelegate>(entry)(hwnd, callerProcessId, injectionFlags, out hook);
            return hook.IsSuccess()
                ? Result<int>.Ok(processId)
                : Result<int>.Error("Injection into process " + processId + " failed: " + new Win32Exception(hook.Win32Error).Message);
        }

        /// <summary>Connects to the endpoint of the injected process over its native pipe.</summary>
        internal static Result<IDotNetThingy> Connect(Result<int> injected)
        {
            if (injected.HasError)
                return Result<IDotNetThingy>.Error(injected.ErrorMessage);
            var client = NativePipeClient.TryConnect(injected.Value, EndpointTimeoutMs);
            return client == null
                ? Result<IDotNetThingy>.Error("The managed endpoint of process " + injected.Value + " does not answer.")
                : Result<IDotNetThingy>.Ok(new PipeBackedDotNetThingy(client));
        }
    }
}
