// Stand-in of the IDE framework's project item (ICSharpCode.SharpDevelop, not served): one MSBuild item of a project
// file (item type, Include, metadata).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ICSharpCode.SharpDevelop.Project
{
    public abstract class ProjectItem : ICloneable, IProjectProperty
    {
        readonly Dictionary<string, string> metadata = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        protected ProjectItem(IProject project, ItemType itemType, string include = null)
        {
            Project = project;
            ItemType = itemType;
            Include = include ?? "";
        }

        public IProject Project { get; internal set; }

        public ItemType ItemType { get; set; }

        public string Include { get; set; }

        public virtual string FileName
        {
            get
            {
                if (Project == null || Path.IsPathRooted(Include))
                {
                    return Include;
                }
                return Path.GetFullPath(Path.Combine(Project.Directory, Include.Replace('\\', Path.DirectorySeparatorChar)));
            }
            set => Include = Project == null ? value : ICSharpCode.Core.FileUtility.GetRelativePath(Project.Directory, value);
        }

        /// <summary>The item was taken out of its project.</summary>
        public bool IsDisposed => Project != null && !Project.Items.Contains(this);

        /// <summary>Sets the metadata (as written: MSBuild does not evaluate it here).</summary>
        public void SetEvaluatedMetadata(string name, string value) => SetMetadata(name, value);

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

        public IEnumerable<string> MetadataNames => metadata.Keys.ToList();

        public bool HasMetadata(string name) => metadata.ContainsKey(name);

        public string GetMetadata(string name) => metadata.TryGetValue(name, out var value) ? value : "";

        public void SetMetadata(string name, string value)
        {
            if (value == null)
            {
                metadata.Remove(name);
            }
            else
            {
                metadata[name] = value;
            }
        }

        public void RemoveMetadata(string name) => metadata.Remove(name);

        public abstract ProjectItem Clone();

        object ICloneable.Clone() => Clone();

        protected void CopyMetadataTo(ProjectItem item)
        {
            foreach (var entry in metadata)
            {
                item.metadata[entry.Key] = entry.Value;
            }
        }
    }
}
