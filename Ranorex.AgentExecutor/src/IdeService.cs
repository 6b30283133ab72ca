/*
 * Minimal IIDEService for use without an IDE. It holds the remote panel config and, when built
 * from a test executable, a TestProjectInfo for it. BuildSolution reports success without
 * building, View does nothing, and Projects throws NotSupportedException on both get and set.
 * EnvironmentChanged is never raised here.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ranorex.Common.Types;
using Ranorex.Common.Extensions;
using Ranorex.Dex.Client.Panel.Logic.Environment;
using Ranorex.Dex.Common.Types;

namespace Ranorex.AgentExecutor
{
    internal sealed class IdeService : IIDEService
    {
        public event EventHandler EnvironmentChanged;

        public Opt<TestProjectInfo> TestProjectInfo { get; }

        public IRemotePanelConfig UIConfig { get; }

        public List<TestProjectInfo> Projects
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public IdeService(
            AbsoluteFilePath testExecutable, IRemotePanelConfig remoteConfig)
        {
            TestProjectInfo = new TestProjectInfo(testExecutable).ToOpt();
            UIConfig = remoteConfig;
        }

        public IdeService(IRemotePanelConfig remoteConfig)
        {
            TestProjectInfo = Opt<TestProjectInfo>.None;
            UIConfig = remoteConfig;
        }

        public Task<bool> BuildSolution()
        {
            return Task.FromResult(true);
        }

        public void View(ResourceUri uri)
        {
        }
    }
}
