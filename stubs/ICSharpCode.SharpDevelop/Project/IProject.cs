// Stand-in of the IDE framework's project (ICSharpCode.SharpDevelop, not served).
using System.Collections.Generic;

namespace ICSharpCode.SharpDevelop.Project
{
    public interface IProject
    {
        string Name { get; }
        string FileName { get; }
        string Directory { get; }
        string Language { get; }
        string RootNamespace { get; }
        string IdGuid { get; }
        string OutputAssemblyFullPath { get; }
        Solution ParentSolution { get; }
        IList<ProjectItem> Items { get; }
        IEnumerable<ProjectItem> GetItemsOfType(ItemType type);
        FileProjectItem FindFile(string fileName);
        bool IsFileInProject(string fileName);
        FileProjectItem FindFileByID(string idGuid);
        IEnumerable<FileProjectItem> FindDependentUponID(string idGuid);
        ItemType GetDefaultItemType(string fileName);
        bool IsStartable { get; }
        void Save();
    }
}
