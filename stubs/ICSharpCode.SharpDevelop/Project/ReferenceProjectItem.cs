// Stand-in of the IDE framework's assembly reference item (ICSharpCode.SharpDevelop, not served).
namespace ICSharpCode.SharpDevelop.Project
{
    public class ReferenceProjectItem : ProjectItem
    {
        public ReferenceProjectItem(IProject project) : base(project, ItemType.Reference)
        {
        }

        public ReferenceProjectItem(IProject project, string include) : base(project, ItemType.Reference, include)
        {
        }

        public string HintPath
        {
            get => GetMetadata("HintPath");
            set => SetMetadata("HintPath", value);
        }

        public string ShortName => Include.Split(',')[0];

        public override string FileName
        {
            get => HintPath != "" && Project != null
                ? System.IO.Path.GetFullPath(System.IO.Path.Combine(Project.Directory, HintPath.Replace('\\', System.IO.Path.DirectorySeparatorChar)))
                : Include;
            set => HintPath = value;
        }

        public override ProjectItem Clone()
        {
            var item = new ReferenceProjectItem(Project, Include);
            CopyMetadataTo(item);
            return item;
        }
    }
}
