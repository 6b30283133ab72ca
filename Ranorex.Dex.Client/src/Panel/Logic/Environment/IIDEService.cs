/*
 * IDE integration for the panel: the project list, the panel configuration, a change event,
 * opening a resource for viewing, and an asynchronous solution build that returns success.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Ranorex.Dex.Common.Types;

namespace Ranorex.Dex.Client.Panel.Logic.Environment
{
    public interface IIDEService
    {
        event System.EventHandler EnvironmentChanged;

        List<TestProjectInfo> Projects { get; set; }
        IRemotePanelConfig UIConfig { get; }

        void View(ResourceUri uri);

        Task<bool> BuildSolution();
    }
}
