// Stand-in of the IDE framework's file item (ICSharpCode.SharpDevelop, not served): a file of a project with the fork's
// item ids (metadata "id", "dependentuponid").
namespace ICSharpCode.SharpDevelop.Project
{
    public class FileProjectItem : ProjectItem
    {
        public FileProjectItem(IProject project, ItemType itemType) : base(project, itemType)
        {
        }

        public FileProjectItem(IProject project, ItemType itemType, string include) : base(project, itemType, include)
        {
        }

        public string DependentUpon
        {
            get => GetMetadata("DependentUpon");
            set => SetMetadata("DependentUpon", value);
        }

        public string IdGuid
        {
            get => GetMetadata("id");
            set => SetMetadata("id", value);
        }

        public string DependentUponID
        {
            get => GetMetadata("dependentuponid");
            set => SetMetadata("dependentuponid", value);
        }

        public string CopyToOutputDirectory
        {
            get => GetMetadata("CopyToOutputDirectory");
            set => SetMetadata("CopyToOutputDirectory", value);
        }

        public bool IsLink => HasMetadata("Link");

        public string VirtualName => IsLink ? GetMetadata("Link") : Include;

        public string BuildAction
        {
            get => ItemType.ItemName;
            set => ItemType = new ItemType(value);
        }

        public override ProjectItem Clone()
        {
            var item = new FileProjectItem(Project, ItemType, Include);
            CopyMetadataTo(item);
            return item;
        }
    }
}
