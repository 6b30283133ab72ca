// Stand-in of the IDE framework fork's .NET Framework detection (ICSharpCode.SharpDevelop, not served; a sibling of
// ICSharpCode.SharpDevelop's MsBuild16Detection): reads the installed .NET Framework 4 release from the registry.
using Microsoft.Win32;

namespace ICSharpCode.SharpDevelop
{
    public static class DotnetDetection
    {
        const int Release472 = 461808;

        public static bool IsDotnet472Installed()
        {
            using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full"))
            {
                return key?.GetValue("Release") is int release && release >= Release472;
            }
        }
    }
}
