// Stand-in of the IDE framework fork's debugger service (ICSharpCode.SharpDevelop, not served): the current debugger
// (the fork's host loads its .NET debugger add-in, so the current debugger is a `WindowsDebugger`: the add-in casts it
// so), the run-with-debugger switch and the debug and detached-run events.
using System;
using ICSharpCode.SharpDevelop.Services;

namespace ICSharpCode.SharpDevelop.Debugging
{
    public static class DebuggerService
    {
        static bool runWithDebugger;

        public static IDebugger CurrentDebugger { get; } = new WindowsDebugger();

        public static bool IsDebuggerLoaded => true;

        public static bool IsDebuggerStarted => CurrentDebugger.IsDebugging;

        public static bool RunWithDebugger
        {
            get => runWithDebugger;
            set
            {
                if (runWithDebugger != value)
                {
                    runWithDebugger = value;
                    RunWithDebuggerChanged?.Invoke(null, EventArgs.Empty);
                }
            }
        }

        public static event EventHandler RunWithDebuggerChanged;
        public static event EventHandler DebugStarted;
        public static event EventHandler DebugStopped;
        public static event EventHandler RunDetachedStarted;
        public static event EventHandler RunDetachedStopped;
    }
}
