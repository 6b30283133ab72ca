// Stand-in of the IDE framework's debugger (ICSharpCode.SharpDevelop, not served).
namespace ICSharpCode.SharpDevelop.Debugging
{
    public interface IDebugger
    {
        bool IsDebugging { get; }
        bool IsProcessRunning { get; }
        void Start(System.Diagnostics.ProcessStartInfo processStartInfo);
        void StartWithoutDebugging(System.Diagnostics.ProcessStartInfo processStartInfo);
        void Stop();
    }
}
