// Stand-in of the IDE framework fork's source control (ICSharpCode.SharpDevelop.SourceControl, not served): registers custom merge tools with Team Foundation version control: for each
// installed Visual Studio version (HKCU\Software\Microsoft\VisualStudio\<version>\TeamFoundation), the merge tool of
// the extension (SourceControl\MergeTools\<extension>: Command, Arguments).
using System.Collections.Generic;
using Microsoft.Win32;

namespace ICSharpCode.SharpDevelop.SourceControl
{
    public class TFSCustomMergeResolver : ICustomMergeResolver
    {
        const string VisualStudioKey = @"Software\Microsoft\VisualStudio";

        public IList<ICustomMergeTool> Tools { get; } = new List<ICustomMergeTool>();

        public void Register(ICustomMergeTool tool)
        {
            Tools.Add(tool);
            using (var visualStudio = Registry.CurrentUser.OpenSubKey(VisualStudioKey))
            {
                if (visualStudio == null)
                    return;
                foreach (var version in visualStudio.GetSubKeyNames())
                {
                    using (var teamFoundation = visualStudio.OpenSubKey(version + @"\TeamFoundation"))
                    {
                        if (teamFoundation == null)
                            continue;
                    }
                    using (var mergeTool = Registry.CurrentUser.CreateSubKey(VisualStudioKey + @"\" + version + @"\TeamFoundation\SourceControl\MergeTools\" + tool.Extension))
                    {
                        mergeTool.SetValue("Command", tool.ToolLocation);
                        mergeTool.SetValue("Arguments", string.Join(" ", tool.Parameter));
                    }
                }
            }
        }
    }
}
