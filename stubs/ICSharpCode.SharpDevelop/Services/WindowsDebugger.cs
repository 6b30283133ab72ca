// Stand-in of the IDE's .NET debugger add-in (ICSharpCode.SharpDevelop.Services, not served): the debugger engine is
// not rebuilt, so a program is only started without a debugger attached (Start does the same); the process and its end
// are reported as the add-in does.
using System;
using System.Diagnostics;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Debugging;

namespace ICSharpCode.SharpDevelop.Services
{
    public class WindowsDebugger : IDebugger
    {
        Process process;
        bool coreLaunchedProcessRunning;

        public event EventHandler ProcessSelected;
        public event EventHandler DebugStopped;
        public event EventHandler RunDetachedStopped;

        public bool IsDebugging => false;

        public bool IsProcessRunning => coreLaunchedProcessRunning || (process != null && !process.HasExited);

        public int DebuggedProcessID => process?.Id ?? 0;

        public void Start(ProcessStartInfo processStartInfo)
        {
            LoggingService.Warn("No debugger in this host: " + processStartInfo.FileName + " runs without one.");
            StartWithoutDebugging(processStartInfo);
        }

        public void StartWithoutDebugging(ProcessStartInfo processStartInfo)
        {
            process = Process.Start(processStartInfo);
            if (process == null)
                return;
            process.EnableRaisingEvents = true;
            process.Exited += (s, e) => RunDetachedStopped?.Invoke(this, EventArgs.Empty);
            ProcessSelected?.Invoke(this, EventArgs.Empty);
        }

        public void SetIsCoreLaunchedProcessRunning(bool isRunning)
        {
            coreLaunchedProcessRunning = isRunning;
        }

        public void Stop()
        {
            if (IsProcessRunning)
                process.Kill();
        }
    }
}
