// Stand-in of the IDE framework's project (ICSharpCode.SharpDevelop, not served).
using System.Collections.Generic;
using ICSharpCode.Core;

namespace ICSharpCode.SharpDevelop.Project
{
    public interface IProject : IBuildable
    {
        string FileName { get; }
        string Directory { get; }
        string Language { get; }
        string RootNamespace { get; }
        string AssemblyName { get; }
        string IdGuid { get; }
        string OutputAssemblyFullPath { get; }
        /// <summary>The project's settings of this session (not written to the project file).</summary>
        Properties ProjectSpecificProperties { get; }
        IList<ProjectItem> Items { get; }
        IEnumerable<ProjectItem> GetItemsOfType(ItemType type);
        FileProjectItem FindFile(string fileName);
        bool IsFileInProject(string fileName);
        FileProjectItem FindFileByID(string idGuid);
        List<FileProjectItem> FindDependentUponID(string idGuid);
        /// <summary>The items that depend on the file (by the fork's item ids, else by DependentUpon); recursive: theirs too.</summary>
        IList<FileProjectItem> FindDependentFileItems(string fileName, bool recursive = false);
        ItemType GetDefaultItemType(string fileName);
        bool IsStartable { get; }
        void Save();
    }
}
