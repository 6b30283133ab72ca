// Stand-in for the code-intelligence host's project system (not served): one C# project of the .cs files in the
// project file's folder and below (bin and obj left out), referencing the framework assemblies.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Text;
using Microsoft.Extensions.Configuration;
using OmniSharp.Models.WorkspaceInformation;
using OmniSharp.Services;

namespace OmniSharp.Host
{
    public sealed class FolderProjectSystem : IProjectSystem
    {
        private readonly OmniSharpWorkspace workspace;
        private readonly string folder;

        public FolderProjectSystem(OmniSharpWorkspace workspace, string solution)
        {
            this.workspace = workspace;
            folder = Directory.Exists(solution) ? solution : Path.GetDirectoryName(Path.GetFullPath(solution));
        }

        public string Key => "Folder";
        public string Language => LanguageNames.CSharp;
        public IEnumerable<string> Extensions => new[] { ".cs" };
        public bool EnabledByDefault => true;
        public bool Initialized { get; private set; }

        public void Initalize(IConfiguration configuration)
        {
            var projectId = ProjectId.CreateNewId();
            var documents = Directory.GetFiles(folder, "*.cs", SearchOption.AllDirectories)
                .Where(f => !f.Split(Path.DirectorySeparatorChar).Any(p => p == "bin" || p == "obj"))
                .Select(f => DocumentInfo.Create(DocumentId.CreateNewId(projectId), Path.GetFileName(f),
                    loader: TextLoader.From(TextAndVersion.Create(SourceText.From(File.ReadAllText(f), Encoding.UTF8), VersionStamp.Create(), f)),
                    filePath: f));
            // Only the assemblies that hold these three framework types are referenced; unlike
            // OmniSharp's MSBuild project system, no project, package or further framework
            // references are resolved.
            var references = new[] { typeof(object), typeof(Uri), typeof(Enumerable) }
                .Select(t => (MetadataReference)MetadataReference.CreateFromFile(t.Assembly.Location));
            workspace.AddProject(ProjectInfo.Create(projectId, VersionStamp.Create(), Path.GetFileName(folder), Path.GetFileName(folder),
                Microsoft.CodeAnalysis.LanguageNames.CSharp, documents: documents, metadataReferences: references));
            Initialized = true;
        }

        public Task WaitForIdleAsync() => Task.CompletedTask;

        /// <summary>
        /// Both return null here, while OmniSharp's project systems answer with models of their
        /// projects.
        /// </summary>
        public Task<object> GetWorkspaceModelAsync(WorkspaceInformationRequest request) => Task.FromResult<object>(null);

        public Task<object> GetProjectModelAsync(string filePath) => Task.FromResult<object>(null);
    }
}
