// Stand-in of the IDE framework's project base (ICSharpCode.SharpDevelop, not served): a project of the solution that is not read (no items).
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ICSharpCode.SharpDevelop.Project
{
    public abstract class AbstractProject : IProject
    {
        readonly List<ProjectItem> items = new List<ProjectItem>();

        protected AbstractProject(Solution parentSolution, string fileName, string name, string idGuid)
        {
            ParentSolution = parentSolution;
            FileName = fileName;
            Name = name;
            IdGuid = idGuid;
        }

        public string Name { get; }
        public string FileName { get; }
        public string Directory => Path.GetDirectoryName(FileName);
        public virtual string Language => string.Empty;
        public string RootNamespace => Name;
        public string AssemblyName => Name;
        public ICSharpCode.Core.Properties ProjectSpecificProperties { get; } = new ICSharpCode.Core.Properties();
        public string IdGuid { get; }
        public string OutputAssemblyFullPath => null;
        public Solution ParentSolution { get; }
        public IList<ProjectItem> Items => items;
        public IEnumerable<ProjectItem> GetItemsOfType(ItemType type) => items.Where(i => i.ItemType == type);
        /// <summary>
        /// Gives null whatever Items holds; the IDE's project searches its items for the file.
        /// </summary>
        public FileProjectItem FindFile(string fileName) => null;
        /// <summary>
        /// Gives false whatever Items holds, unlike the IDE's project, which checks its items.
        /// </summary>
        public bool IsFileInProject(string fileName) => false;
        public FileProjectItem FindFileByID(string idGuid) => null;
        public List<FileProjectItem> FindDependentUponID(string idGuid) => new List<FileProjectItem>();
        public IList<FileProjectItem> FindDependentFileItems(string fileName, bool recursive = false) => new List<FileProjectItem>();
        public ItemType GetDefaultItemType(string fileName) => ItemType.None;
        public bool IsStartable => false;

        public void Save()
        {
        }
    }
}
