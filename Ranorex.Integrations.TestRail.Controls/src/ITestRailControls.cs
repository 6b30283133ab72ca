using System.Threading.Tasks;
using System.Windows;
using Ranorex.Contracts.Integrations;

namespace Ranorex.Integrations.TestRail.Controls
{
    /// <summary>
    /// The integration's dialogs, shown over the IDE's window: the synchronization wizard and its progress,
    /// the test-run configuration and the sign-in.
    /// </summary>
    internal interface ITestRailControls
    {
        void StartWizard(Window owner);

        Task StartSynchronizationProgress(Window owner);

        Task<bool> StartSynchronizationProgressWithoutResult(Window owner);

        TestRunParameters ShowTestRunConfigDialog(Window owner);

        void StartAuthenticationDialog(Window owner);
    }
}
