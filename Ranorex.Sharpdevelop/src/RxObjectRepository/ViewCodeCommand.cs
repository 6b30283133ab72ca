/*
 * Opens the code files that belong to the selected repository file node. The project service
 * collects the related code files, and each file that FpiUtil reports as repository code is
 * opened; if none is found, nothing happens.
 */
using System.Collections.Generic;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Sharpdevelop;

namespace RxObjectRepository
{
    public class ViewCodeCommand : AbstractCommand
    {
        public override void Run()
        {
            var fn = Owner as FileNode;
            if (fn != null) {
                var items = new List<ProjectItem>();
                ProjectService.GetRelatedCodeFiles(fn.Project, fn.FileName, items);

                foreach(var item in items)
                {
                    if(FpiUtil.IsRepoCodeFpi(item)) {
                        FileService.OpenFile(item.FileName, true);
                    }
                }
            }
        }
    }
}
