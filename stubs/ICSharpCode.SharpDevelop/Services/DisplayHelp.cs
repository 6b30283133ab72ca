// Stand-in of the IDE's help add-in (MSHelpSystem.Core, not served): help for a .NET keyword is the online library
// page of that name (with the framework version's suffix), opened in the default browser.
using System.Diagnostics;
using ICSharpCode.Core;

namespace MSHelpSystem.Core
{
    public static class DisplayHelp
    {
        public static void DisplayHelpOnMSDN(string keyword, string versionUrlString)
        {
            var url = "https://msdn.microsoft.com/library/" + keyword + versionUrlString + ".aspx";
            LoggingService.Info("[help] " + url);
            Process.Start(url);
        }
    }
}
