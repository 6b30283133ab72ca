using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Debugging;
using ICSharpCode.SharpDevelop.Project;

using Ranorex.Core.Recorder;
using Ranorex.Controls;
using Ranorex.Addins;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Reporting;
using Ranorex.Sharpdevelop;

namespace Ranorex.Addins
{
    /// <summary>
    /// SharpDevelop command of the view code command.
    /// </summary>
    public class ViewCodeCommand : AbstractCommand
    {
        /// <summary>
        /// Runs the command.
        /// </summary>
        public override void Run()
        {
            var fileNode = Owner as FileNode;
            if (fileNode != null
                && fileNode.FileName != null
                && fileNode.Project != null)
            {
                // recorder item CSX file node with recorder primary content: Try to find the user code comment file item ...
                FileProjectItem userCodeFpi = RecorderUtil.GetUserCodeFpi(fileNode.FileName);
                // ... if there is a no user code fpi it must be an RXT or CSX file node: all related code files
                if (userCodeFpi != null)
                    FileService.OpenFile(userCodeFpi.FileName, true);
                // C# and project file item: open
                else
                {
                    foreach (var codeFile in ProjectService.GetRelatedCodeFiles(fileNode.FileName))
                        FileService.OpenFile(codeFile, true);
                }
                   
            }
        }
    }
}
