// Stand-in of the IDE framework's code editor add-in (ICSharpCode.AvalonEdit.AddIn, not served): a control of the code editor that follows the debugger's state.
namespace ICSharpCode.AvalonEdit.AddIn
{
    public interface IDebuggerObserver
    {
        bool IsDebuggerRunning { set; }

        bool RunWithDebugger { set; }

        bool IsDebuggerRunningDetached { set; }
    }
}
