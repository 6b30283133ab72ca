// Stand-in of the IDE framework's new-file dialog model (Src.Gui.Dialogs.CreateSolution, not served): the files of a
// file template created under a name in a folder of a project (${Name} tags filled, ${GUID} a fresh GUID per file), then
// the template's actions run.
using System.Collections.Generic;
using System.IO;
using System.Text;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Internal.Templates;
using ICSharpCode.SharpDevelop.Project;

namespace Src.Gui.Dialogs.CreateSolution
{
    public class CreateFileViewModel
    {
        public CreateFileViewModel(IProject project, string basePath, FileTemplate template)
        {
            Project = project;
            BasePath = basePath;
            Template = template;
            FileName = DefaultFileName();
        }

        public IProject Project { get; }

        public string BasePath { get; }

        public FileTemplate Template { get; }

        /// <summary>The name the user gives the new file (without folder).</summary>
        public string FileName { get; set; }

        /// <summary>The created files (full path) with the template file each was made from.</summary>
        public Dictionary<string, FileDescriptionTemplate> CreatedFiles { get; } = new Dictionary<string, FileDescriptionTemplate>();

        /// <summary>The template's default name with the first free ${Number} in the folder.</summary>
        string DefaultFileName()
        {
            var properties = StringParserPropertyContainer.FileCreation;
            for (var number = 1; ; number++)
            {
                properties["Number"] = number.ToString();
                var name = StringParser.Parse(Template.DefaultName);
                if (!File.Exists(Path.Combine(BasePath, name)) || !Template.DefaultName.Contains("${Number}"))
                {
                    return name;
                }
            }
        }

        public void CreateFiles()
        {
            var fullName = Path.Combine(BasePath, FileName);
            var properties = StringParserPropertyContainer.FileCreation;
            properties["ProjectName"] = Project?.Name ?? string.Empty;
            properties["FullName"] = fullName;
            properties["FileName"] = Path.GetFileName(fullName);
            properties["FileNameWithoutExtension"] = Path.GetFileNameWithoutExtension(fullName);
            properties["ClassName"] = Path.GetFileNameWithoutExtension(fullName).Replace(" ", "");
            properties["Extension"] = Path.GetExtension(fullName);
            properties["Path"] = BasePath;
            properties["StandardNamespace"] = Project?.RootNamespace ?? string.Empty;
            foreach (var file in Template.FileDescriptionTemplates)
            {
                properties["GUID"] = System.Guid.NewGuid().ToString();
                var name = Path.Combine(BasePath, StringParser.Parse(file.Name));
                Directory.CreateDirectory(Path.GetDirectoryName(name));
                File.WriteAllText(name, StringParser.Parse(file.Content), Encoding.UTF8);
                CreatedFiles[name] = file;
            }
            Template.RunActions(new FileTemplateOptions(Project, ICSharpCode.Core.FileName.Create(fullName)));
        }
    }
}
