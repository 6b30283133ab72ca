// Stand-in for the code-intelligence host's workspace (not served): a Roslyn workspace that the host's project
// system fills; the members the server plug-in (Ranorex.Rox.Plugin) calls.
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Host.Mef;

namespace OmniSharp
{
    public class OmniSharpWorkspace : Workspace
    {
        public OmniSharpWorkspace() : base(MefHostServices.DefaultHost, "Custom")
        {
            BufferManager = new BufferManager();
        }

        public bool Initialized { get; set; }

        public BufferManager BufferManager { get; }

        public void AddProject(ProjectInfo project)
        {
            OnProjectAdded(project);
        }

        public Task<Document> GetDocumentFromFullProjectModelAsync(string filePath)
        {
            return Task.FromResult(CurrentSolution.Projects.SelectMany(p => p.Documents)
                .FirstOrDefault(d => string.Equals(d.FilePath, filePath, StringComparison.OrdinalIgnoreCase)));
        }
    }
}
