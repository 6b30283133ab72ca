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
    public class MSBuildBasedProject : IProject
    {
        readonly XDocument document;
        readonly XNamespace ns;
        readonly List<ProjectItem> items = new List<ProjectItem>();

        public MSBuildBasedProject(Solution parentSolution, string fileName, string name)
        {
            ParentSolution = parentSolution;
            FileName = Path.GetFullPath(fileName);
            Name = name ?? Path.GetFileNameWithoutExtension(fileName);
            document = XDocument.Load(FileName);
            ns = document.Root.Name.Namespace;
            foreach (var element in document.Root.Elements(ns + "ItemGroup").Elements())
            {
                var type = new ItemType(element.Name.LocalName);
                var include = (string)element.Attribute("Include");
                ProjectItem item = type == ItemType.Reference
                    ? new ReferenceProjectItem(this, include)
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

        public ItemType GetDefaultItemType(string fileName)
        {
            var extension = Path.GetExtension(fileName);
            if (extension.Equals(".cs", StringComparison.OrdinalIgnoreCase) || extension.Equals(".vb", StringComparison.OrdinalIgnoreCase))
            {
                return ItemType.Compile;
            }
            return ItemType.None;
        }

        IEnumerable<XElement> Properties => document.Root.Elements(ns + "PropertyGroup").Elements();

        public string GetProperty(string name)
        {
            return Properties.FirstOrDefault(p => p.Name.LocalName == name)?.Value;
        }

        public string GetUnevaluatedProperty(string name) => GetProperty(name);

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

        public void RemoveProperty(string name)
        {
            Properties.Where(p => p.Name.LocalName == name).ToList().ForEach(p => p.Remove());
        }

        public virtual void Save()
        {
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
