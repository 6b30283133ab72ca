// Stand-in of the IDE framework's new-project templates (ICSharpCode.SharpDevelop.Internal.Templates, not served): the
// .xpt files of the folders that the add-in tree's path /SharpDevelop/BackendBindings/Templates names (codon attribute
// "path", relative to the host's folder):
// <Template><TemplateConfiguration><Name>..</Name><Category>C#</Category></TemplateConfiguration>
// <Actions><Open filename=".."/>...</Actions><Project language=".."><PropertyGroup>..</PropertyGroup>
// <ProjectItems><Reference Include=".."/>...</ProjectItems><Files><File name=".." buildAction="..">content</File>...</Files>
// </Project></Template>. Creating a project writes its files (${Name} tags filled) and an MSBuild project file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Project;

namespace ICSharpCode.SharpDevelop.Internal.Templates
{
    public class ProjectTemplate
    {
        public const string TemplatePath = "/SharpDevelop/BackendBindings/Templates";

        static readonly XNamespace MSBuild = "http://schemas.microsoft.com/developer/msbuild/2003";
        static List<ProjectTemplate> projectTemplates;

        readonly XElement project;
        readonly List<string> openFiles;

        /// <summary>
        /// Only one Project element is read here, whereas a SharpDevelop project template may also
        /// describe a solution holding several projects.
        /// </summary>
        ProjectTemplate(string fileName)
        {
            var root = XDocument.Load(fileName).Root;
            var config = root.Element("TemplateConfiguration");
            Name = (string)config?.Element("Name") ?? Path.GetFileNameWithoutExtension(fileName);
            Category = (string)config?.Element("Category") ?? string.Empty;
            project = root.Element("Project");
            openFiles = root.Element("Actions")?.Elements("Open").Select(o => (string)o.Attribute("filename")).ToList()
                ?? new List<string>();
        }

        public static IList<ProjectTemplate> ProjectTemplates
        {
            get
            {
                if (projectTemplates == null)
                {
                    projectTemplates = new List<ProjectTemplate>();
                    foreach (var codon in AddInTree.BuildCodons(TemplatePath, null).Where(c => c["path"] != ""))
                    {
                        var folder = Path.Combine(FileUtility.ApplicationBinPath, codon["path"]);
                        if (!Directory.Exists(folder))
                        {
                            continue;
                        }
                        foreach (var file in Directory.GetFiles(folder, "*.xpt", SearchOption.AllDirectories))
                        {
                            try
                            {
                                projectTemplates.Add(new ProjectTemplate(file));
                            }
                            catch (Exception e)
                            {
                                LoggingService.Warn("Project template " + file + " not read: " + e.Message);
                            }
                        }
                    }
                }
                return projectTemplates;
            }
        }

        public string Name { get; }

        public string Category { get; }

        /// <summary>Writes the project's files and project file into the project folder; returns the project file.</summary>
        public string CreateProject(ProjectCreateInformation info)
        {
            var language = (string)project?.Attribute("language") ?? Category;
            var idGuid = "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}";
            var properties = StringParserPropertyContainer.FileCreation;
            properties["ProjectName"] = info.ProjectName;
            properties["SolutionName"] = info.SolutionName;
            properties["StandardNamespace"] = info.ProjectName.Replace(" ", "");
            properties["ProjectGuid"] = idGuid;

            Directory.CreateDirectory(info.ProjectBasePath);
            // Only a language name starting with "VB" gives a .vbproj; every other language gets a
            // .csproj here, whereas SharpDevelop leaves the project file to the language's
            // binding.
            var vb = language.StartsWith("VB", StringComparison.OrdinalIgnoreCase);
            var fileName = Path.Combine(info.ProjectBasePath, info.ProjectName + (vb ? ".vbproj" : ".csproj"));

            // The project file is written directly, with one property group of fixed defaults (a
            // Library for .NET 4.8) that only the template's PropertyGroup changes, whereas
            // SharpDevelop has the language binding create the project with its Debug and Release
            // configurations.
            var propertyGroup = new XElement(MSBuild + "PropertyGroup",
                new XElement(MSBuild + "ProjectGuid", idGuid),
                new XElement(MSBuild + "OutputType", "Library"),
                new XElement(MSBuild + "RootNamespace", properties["StandardNamespace"]),
                new XElement(MSBuild + "AssemblyName", properties["StandardNamespace"]),
                new XElement(MSBuild + "TargetFrameworkVersion", "v4.8"));
            foreach (var property in project?.Element("PropertyGroup")?.Elements() ?? Enumerable.Empty<XElement>())
            {
                propertyGroup.Elements(MSBuild + property.Name.LocalName).Remove();
                propertyGroup.Add(new XElement(MSBuild + property.Name.LocalName, StringParser.Parse(property.Value)));
            }
            var references = new XElement(MSBuild + "ItemGroup",
                (project?.Element("ProjectItems")?.Elements() ?? Enumerable.Empty<XElement>()).Select(Copy));
            var files = new XElement(MSBuild + "ItemGroup");
            foreach (var file in project?.Element("Files")?.Elements("File") ?? Enumerable.Empty<XElement>())
            {
                var name = StringParser.Parse((string)file.Attribute("name"));
                var path = Path.Combine(info.ProjectBasePath, name);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, StringParser.Parse(file.Value));
                var extension = Path.GetExtension(name).ToLowerInvariant();
                // Without buildAction, .cs and .vb files become Compile items and all others None;
                // SharpDevelop asks the project for the default item type of the file instead.
                var itemType = (string)file.Attribute("buildAction") ?? (extension == ".cs" || extension == ".vb" ? "Compile" : "None");
                files.Add(new XElement(MSBuild + itemType, new XAttribute("Include", name)));
            }
            var targets = vb ? "Microsoft.VisualBasic.targets" : "Microsoft.CSharp.targets";
            new XDocument(new XElement(MSBuild + "Project", new XAttribute("ToolsVersion", "4.0"), new XAttribute("DefaultTargets", "Build"),
                propertyGroup, references, files,
                new XElement(MSBuild + "Import", new XAttribute("Project", "$(MSBuildToolsPath)\\" + targets)))).Save(fileName);

            info.CreatedProjects.Add(new CompilableProject(info.Solution, fileName, info.ProjectName) { IdGuid = idGuid });
            return fileName;
        }

        /// <summary>Opens the files the template's actions name.</summary>
        public void RunOpenActions(ProjectCreateInformation info)
        {
            foreach (var file in openFiles)
            {
                FileService.OpenFile(Path.Combine(info.ProjectBasePath, StringParser.Parse(file)));
            }
        }

        static XElement Copy(XElement element)
        {
            return new XElement(MSBuild + element.Name.LocalName,
                element.Attributes().Select(a => new XAttribute(a.Name, StringParser.Parse(a.Value))),
                element.Elements().Select(Copy),
                element.HasElements ? null : StringParser.Parse(element.Value));
        }
    }
}
