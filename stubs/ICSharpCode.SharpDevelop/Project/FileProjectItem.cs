// Stand-in of the IDE framework's file item (ICSharpCode.SharpDevelop, not served): a file of a project with the fork's
// item ids (metadata "id", "dependentuponid").
using System;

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

        public CopyToOutputDirectory CopyToOutputDirectory
        {
            get => Enum.TryParse(GetMetadata("CopyToOutputDirectory"), out CopyToOutputDirectory value) ? value : CopyToOutputDirectory.Never;
            set => SetMetadata("CopyToOutputDirectory", value == CopyToOutputDirectory.Never ? null : value.ToString());
        }

        public bool IsLink => HasMetadata("Link");

        /// <summary>A recording (.rxrec) of the fork's test projects.</summary>
        public bool IsRecording => string.Equals(System.IO.Path.GetExtension(Include), ".rxrec", StringComparison.OrdinalIgnoreCase);

        /// <summary>A repository (.rxrep) of the fork's test projects.</summary>
        public bool IsRepository => string.Equals(System.IO.Path.GetExtension(Include), ".rxrep", StringComparison.OrdinalIgnoreCase);

        public string VirtualName => IsLink ? GetMetadata("Link") : Include;

        public string BuildAction
        {
            get => ItemType.ItemName;
            set => ItemType = new ItemType(value);
        }

        /// <summary>The item depends on the other: by the fork's item ids, else by DependentUpon naming the other's file in
        /// the same folder of the same project.</summary>
        public bool IsFileDependentUpon(FileProjectItem other)
        {
            if (other == null || other == this)
            {
                return false;
            }
            if (!string.IsNullOrEmpty(other.IdGuid) && string.Equals(DependentUponID, other.IdGuid, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return DependentUpon != "" && Project == other.Project
                && string.Equals(System.IO.Path.GetFileName(DependentUpon), System.IO.Path.GetFileName(other.FileName), StringComparison.OrdinalIgnoreCase)
                && ICSharpCode.Core.FileUtility.IsEqualFileName(System.IO.Path.GetDirectoryName(FileName), System.IO.Path.GetDirectoryName(other.FileName));
        }

        public override ProjectItem Clone()
        {
            var item = new FileProjectItem(Project, ItemType, Include);
            CopyMetadataTo(item);
            return item;
        }
    }
}
