// Stand-in of the IDE framework fork's file copy handler (ICSharpCode.SharpDevelop, not served): moves or copies a file
// into a folder of a project (or links it from where it is) and adds it as a project item; a file of that name there is
// updated when asked, else kept.
using System.IO;
using ICSharpCode.Core;

namespace ICSharpCode.SharpDevelop.Project
{
    public class FileCopyHandler
    {
        DirectoryNode targetNode;
        string sourceFileName;
        bool isMove;
        bool asLink;
        bool updateExisting;

        public FileProjectItem TargetFpi { get; private set; }

        public static FileCopyHandler Create(DirectoryNode targetNode, string sourceFileName, IProject sourceProject,
                                             bool isMove, bool asLink, bool updateExisting)
        {
            return new FileCopyHandler
            {
                targetNode = targetNode,
                sourceFileName = Path.GetFullPath(sourceFileName),
                isMove = isMove,
                asLink = asLink,
                updateExisting = updateExisting
            };
        }

        public static bool MoveCopyOrUpdate(FileCopyHandler handler)
        {
            IProject project = handler.targetNode.Project;
            string targetFileName = Path.Combine(handler.targetNode.Directory, Path.GetFileName(handler.sourceFileName));
            string include;
            if (handler.asLink)
            {
                include = FileUtility.GetRelativePath(project.Directory, handler.sourceFileName);
            }
            else
            {
                if (!FileUtility.IsEqualFileName(handler.sourceFileName, targetFileName))
                {
                    if (File.Exists(targetFileName) && !handler.updateExisting)
                    {
                        return false;
                    }
                    if (handler.isMove)
                    {
                        File.Delete(targetFileName);
                        File.Move(handler.sourceFileName, targetFileName);
                    }
                    else
                    {
                        File.Copy(handler.sourceFileName, targetFileName, true);
                    }
                }
                include = FileUtility.GetRelativePath(project.Directory, targetFileName);
            }
            handler.TargetFpi = project.FindFile(handler.asLink ? handler.sourceFileName : targetFileName);
            if (handler.TargetFpi == null)
            {
                var item = new FileProjectItem(project, project.GetDefaultItemType(targetFileName), include);
                if (handler.asLink)
                {
                    item.SetMetadata("Link", FileUtility.GetRelativePath(project.Directory, targetFileName));
                }
                ProjectService.AddProjectItem(project, item);
                project.Save();
                handler.TargetFpi = item;
            }
            return true;
        }
    }
}
