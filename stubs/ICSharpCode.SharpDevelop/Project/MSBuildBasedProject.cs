// Stand-in of the IDE framework's MSBuild project (ICSharpCode.SharpDevelop, not served): reads the items and the
// first property group of an MSBuild project file and writes them back on Save.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ICSharpCode.Core;

namespace ICSharpCode.SharpDevelop.Project
{
    public class MSBuildBasedProject : IProject, IProjectItemListProvider
    {
        XDocument xml;
        Microsoft.Build.Construction.ProjectRootElement msbuildProjectFile;
        XNamespace ns;
        readonly List<ProjectItem> items = new List<ProjectItem>();
        readonly object saveLock = new object();

        public MSBuildBasedProject(Solution parentSolution, string fileName, string name)
        {
            ParentSolution = parentSolution;
            FileName = Path.GetFullPath(fileName);
            Name = name ?? Path.GetFileNameWithoutExtension(fileName);
            ReadItems();
        }

        void ReadItems()
        {
            xml = XDocument.Load(FileName);
            msbuildProjectFile = null;
            ns = xml.Root.Name.Namespace;
            items.Clear();
            foreach (var element in xml.Root.Elements(ns + "ItemGroup").Elements())
            {
                var type = new ItemType(element.Name.LocalName);
                var include = (string)element.Attribute("Include");
                ProjectItem item = type == ItemType.Reference ? new ReferenceProjectItem(this, include)
                    : type == ItemType.ProjectReference ? new ProjectReferenceProjectItem(this, include)
                    : (ProjectItem)new FileProjectItem(this, type, include);
                foreach (var child in element.Elements())
                {
                    item.SetMetadata(child.Name.LocalName, child.Value);
                }
                items.Add(item);
            }
        }

        public string Name { get; }

        public string FileName { get; }

        public string Directory => Path.GetDirectoryName(FileName);

        public Solution ParentSolution { get; }

        public string IdGuid { get; set; }

        public virtual string Language => Path.GetExtension(FileName).Equals(".vbproj", StringComparison.OrdinalIgnoreCase) ? "VBNet" : "C#";

        public string RootNamespace => GetProperty("RootNamespace") ?? Name;

        public string AssemblyName => GetProperty("AssemblyName") ?? Name;

        public string OutputAssemblyFullPath
        {
            get
            {
                var output = (GetProperty("OutputPath") ?? "bin\\Debug\\").Replace('\\', Path.DirectorySeparatorChar);
                var extension = string.Equals(GetProperty("OutputType"), "Library", StringComparison.OrdinalIgnoreCase) ? ".dll" : ".exe";
                return Path.GetFullPath(Path.Combine(Directory, output, AssemblyName + extension));
            }
        }

        public bool IsStartable => !string.Equals(GetProperty("OutputType"), "Library", StringComparison.OrdinalIgnoreCase);

        public IList<ProjectItem> Items => items;

        public IEnumerable<ProjectItem> GetItemsOfType(ItemType type) => items.Where(i => i.ItemType == type);

        public FileProjectItem FindFile(string fileName)
        {
            return items.OfType<FileProjectItem>().FirstOrDefault(i => FileUtility.IsEqualFileName(i.FileName, fileName));
        }

        public bool IsFileInProject(string fileName) => FindFile(fileName) != null;

        public FileProjectItem FindFileByID(string idGuid)
        {
            return string.IsNullOrEmpty(idGuid) ? null : items.OfType<FileProjectItem>().FirstOrDefault(i => string.Equals(i.IdGuid, idGuid, StringComparison.OrdinalIgnoreCase));
        }

        public List<FileProjectItem> FindDependentUponID(string idGuid)
        {
            return items.OfType<FileProjectItem>().Where(i => !string.IsNullOrEmpty(idGuid) && string.Equals(i.DependentUponID, idGuid, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        public IList<FileProjectItem> FindDependentFileItems(string fileName, bool recursive = false)
        {
            var result = new List<FileProjectItem>();
            var pending = new Queue<FileProjectItem>();
            var primary = FindFile(fileName);
            if (primary != null)
            {
                pending.Enqueue(primary);
            }
            while (pending.Count > 0)
            {
                var current = pending.Dequeue();
                foreach (var item in items.OfType<FileProjectItem>().Where(i => i != primary && !result.Contains(i) && i.IsFileDependentUpon(current)))
                {
                    result.Add(item);
                    if (recursive)
                    {
                        pending.Enqueue(item);
                    }
                }
            }
            return result;
        }

        public ICSharpCode.Core.Properties ProjectSpecificProperties { get; } = new ICSharpCode.Core.Properties();

        public ItemType GetDefaultItemType(string fileName)
        {
            var extension = Path.GetExtension(fileName);
            if (extension.Equals(".cs", StringComparison.OrdinalIgnoreCase) || extension.Equals(".vb", StringComparison.OrdinalIgnoreCase))
            {
                return ItemType.Compile;
            }
            return ItemType.None;
        }

        /// <summary>
        /// The first element of that name in any property group wins, whatever its Condition, while
        /// MSBuild evaluation lets a later definition whose condition holds override an earlier
        /// one; with Debug and Release groups that both set OutputPath, this stub always gives the
        /// first group's value.
        /// </summary>
        IEnumerable<XElement> Properties => document.Root.Elements(ns + "PropertyGroup").Elements();

        public string GetProperty(string name)
        {
            return Properties.FirstOrDefault(p => p.Name.LocalName == name)?.Value;
        }

        /// <summary>The property of the configuration and platform (a property group whose condition names
        /// 'configuration|platform'), else as <see cref="GetProperty(string)"/>; null for both: the plain property.</summary>
        public string GetProperty(string configuration, string platform, string name)
        {
            if (configuration != null || platform != null)
            {
                // The Condition text is only searched for 'configuration|platform', ignoring case,
                // not evaluated as MSBuild evaluates conditions; with a null platform the key is
                // 'Debug|', so any group naming Debug with any platform matches.
                var key = configuration + "|" + platform;
                var value = document.Root.Elements(ns + "PropertyGroup")
                    .Where(g => ((string)g.Attribute("Condition") ?? "").IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0)
                    .Elements().FirstOrDefault(p => p.Name.LocalName == name)?.Value;
                if (value != null)
                {
                    return value;
                }
            }
            return GetProperty(name);
        }

        public string GetUnevaluatedProperty(string name) => GetProperty(name);

        /// <summary>The property as written (conditions and property references are not evaluated here).</summary>
        public string GetEvaluatedProperty(string name) => GetProperty(name);

        public string TargetFrameworkVersion
        {
            get => GetProperty("TargetFrameworkVersion");
            set => SetProperty("TargetFrameworkVersion", value);
        }

        /// <summary>The project file's XML, with the changes made through <see cref="MSBuildProjectFile"/> taken in.</summary>
        XDocument document
        {
            get
            {
                if (msbuildProjectFile != null)
                {
                    var declaration = xml.Declaration;
                    xml = XDocument.Parse(msbuildProjectFile.RawXml);
                    xml.Declaration = declaration;
                    msbuildProjectFile = null;
                }
                return xml;
            }
        }

        /// <summary>The project file (as it is in the project, saved or not) as MSBuild's construction model; its changes
        /// go into the project (and are written by Save).</summary>
        public Microsoft.Build.Construction.ProjectRootElement MSBuildProjectFile =>
            msbuildProjectFile ?? (msbuildProjectFile = Microsoft.Build.Construction.ProjectRootElement.Create(
                System.Xml.XmlReader.Create(new StringReader(document.ToString()))));

        /// <summary>Takes the changes made through <see cref="MSBuildProjectFile"/> into the project; the items list stays
        /// the project's (items are added and removed through the project).</summary>
        public void CreateItemsListFromMSBuild(bool skipAssemblyCheck)
        {
            ns = document.Root.Name.Namespace;
        }

        public void AddImport(string projectFile, string condition)
        {
            var import = new XElement(ns + "Import", new XAttribute("Project", projectFile));
            if (!string.IsNullOrEmpty(condition))
            {
                import.Add(new XAttribute("Condition", condition));
            }
            document.Root.Add(import);
        }

        /// <summary>Sets the property in a property group of its own, guarded so that a value set before (e.g. in the
        /// environment) wins: &lt;Name Condition="'$(Name)' == ''"&gt;value&lt;/Name&gt;.</summary>
        public void AddOrUpdateGuardedProperty(string name, string value, out bool setMoreThanOnce)
        {
            var existing = Properties.Where(p => p.Name.LocalName == name).ToList();
            setMoreThanOnce = existing.Count > 1;
            if (existing.Count > 0)
            {
                existing[0].Value = value;
                return;
            }
            var guard = "'$(" + name + ")' == ''";
            document.Root.AddFirst(new XElement(ns + "PropertyGroup", new XElement(ns + name, new XAttribute("Condition", guard), value)));
        }

        void IProjectItemListProvider.AddProjectItem(ProjectItem item)
        {
            item.Project = this;
            items.Add(item);
        }

        bool IProjectItemListProvider.RemoveProjectItem(ProjectItem item) => items.Remove(item);

        public void SetProperty(string name, string value)
        {
            var property = Properties.FirstOrDefault(p => p.Name.LocalName == name);
            if (property != null)
            {
                property.Value = value;
                return;
            }
            var group = document.Root.Element(ns + "PropertyGroup");
            if (group == null)
            {
                group = new XElement(ns + "PropertyGroup");
                document.Root.AddFirst(group);
            }
            group.Add(new XElement(ns + name, value));
        }

        /// <summary>Sets the property; with tryPreserveExistingLocalReferences a value that refers to other properties
        /// ($(...)) stays as it is.</summary>
        public void SetProperty(string name, string value, bool tryPreserveExistingLocalReferences)
        {
            if (tryPreserveExistingLocalReferences && (GetProperty(name)?.Contains("$(") ?? false))
            {
                return;
            }
            SetProperty(name, value);
        }

        public void RemoveProperty(string name)
        {
            Properties.Where(p => p.Name.LocalName == name).ToList().ForEach(p => p.Remove());
        }

        /// <summary>One save at a time, as the host's UI thread runs them: here the add-in's code generation saves from its worker.</summary>
        public virtual void Save()
        {
            lock (saveLock)
            {
                // Every ItemGroup is removed, conditioned ones too, and the items come back as one
                // group per item name at the end of the root, each with only Include and
                // child-element metadata, so group conditions, other item attributes and the order
                // of items across types are lost; MSBuild's own save keeps the file's structure as
                // it was loaded.
                document.Root.Elements(ns + "ItemGroup").Remove();
                foreach (var group in items.GroupBy(i => i.ItemType.ItemName))
                {
                    document.Root.Add(new XElement(ns + "ItemGroup", group.Select(i =>
                        new XElement(ns + group.Key, new XAttribute("Include", i.Include),
                            i.MetadataNames.Select(m => new XElement(ns + m, i.GetMetadata(m)))))));
                }
                document.Save(FileName);
            }
        }
    }
}
