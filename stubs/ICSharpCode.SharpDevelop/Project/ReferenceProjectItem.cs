// Stand-in of the IDE framework's assembly reference item (ICSharpCode.SharpDevelop, not served).
using ICSharpCode.SharpDevelop.Dom;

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

        public const string HintPathTag = "HintPath";

        public const string SpecificVersionTag = "SpecificVersion";

        public string ShortName => Include.Split(',')[0].Trim();

        /// <summary>The include's assembly name as written.</summary>
        public DomAssemblyName AssemblyName => new DomAssemblyName(Include);

        /// <summary>The item as written in the project file.</summary>
        public BuildItem BuildItem => new BuildItem(Include);

        /// <summary>Copy the assembly to the output folder (metadata Private).</summary>
        public bool CopyLocal
        {
            get => !string.Equals(GetMetadata("Private"), "false", System.StringComparison.OrdinalIgnoreCase);
            set => SetMetadata("Private", value ? "True" : "False");
        }

        public string Aliases
        {
            get => HasMetadata("Aliases") ? GetMetadata("Aliases") : "global";
            set => SetMetadata("Aliases", value == "global" ? null : value);
        }

        /// <summary>The include is not an assembly name to be parsed (kept as written).</summary>
        public bool TreatIncludeAsLiteral { get; set; }

        public override string FileName
        {
            get => HintPath != "" && Project != null
                ? System.IO.Path.GetFullPath(System.IO.Path.Combine(Project.Directory, HintPath.Replace('\\', System.IO.Path.DirectorySeparatorChar)))
                : Include;
            set => HintPath = value;
        }

        /// <summary>A copy of the reference for another project.</summary>
        public ReferenceProjectItem CloneFor(IProject project)
        {
            var item = (ReferenceProjectItem)Clone();
            item.Project = project;
            return item;
        }

        public override ProjectItem Clone()
        {
            var item = new ReferenceProjectItem(Project, Include);
            CopyMetadataTo(item);
            return item;
        }
    }
}
