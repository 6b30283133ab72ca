// Stand-in of the IDE framework's debugger (ICSharpCode.SharpDevelop, not served): this host has no debugger, so
// nothing is ever being debugged.
namespace ICSharpCode.SharpDevelop.Debugging
{
    public class NoDebugger : IDebugger
    {
        public bool IsDebugging => false;

        public bool IsProcessRunning => false;

        public void Stop()
        {
        }
    }
}
