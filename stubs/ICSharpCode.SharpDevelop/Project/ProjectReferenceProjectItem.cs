// Stand-in of the IDE framework's project reference item (ICSharpCode.SharpDevelop, not served): a reference to another project of the
// solution (its file relative to the project, metadata Project = its id, Name = its name).
using System;
using System.IO;
using System.Linq;
using ICSharpCode.Core;

namespace ICSharpCode.SharpDevelop.Project
{
    public class ProjectReferenceProjectItem : ReferenceProjectItem
    {
        public ProjectReferenceProjectItem(IProject project, IProject referenceTo) : base(project)
        {
            ItemType = ItemType.ProjectReference;
            Include = FileUtility.GetRelativePath(project.Directory, referenceTo.FileName);
            SetMetadata("Project", referenceTo.IdGuid);
            SetMetadata("Name", referenceTo.Name);
        }

        internal ProjectReferenceProjectItem(IProject project, string include) : base(project, include)
        {
            ItemType = ItemType.ProjectReference;
        }

        /// <summary>The id of the referenced project (metadata Project).</summary>
        public string ProjectGuid => GetMetadata("Project");

        public IProject ReferencedProject
        {
            get
            {
                var solution = Project?.ParentSolution;
                if (solution == null)
                    return null;
                return solution.FindProjectByIdGuid(GetMetadata("Project"))
                    ?? solution.Projects.FirstOrDefault(p => FileUtility.IsEqualFileName(p.FileName, Path.GetFullPath(Path.Combine(Project.Directory, Include.Replace('\\', Path.DirectorySeparatorChar)))));
            }
        }

        public override ProjectItem Clone()
        {
            var item = new ProjectReferenceProjectItem(Project, Include);
            CopyMetadataTo(item);
            return item;
        }
    }
}
