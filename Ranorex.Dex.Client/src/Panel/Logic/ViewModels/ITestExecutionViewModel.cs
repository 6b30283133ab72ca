/*
 * Contract for the test execution panel: asynchronous commands to queue, stop and pause or resume
 * a test suite, plus read-only display state such as queued count, execution flags, preparation
 * progress and help text.
 */
using System.Windows;
using Ranorex.Dex.Client.Common.Mvvm;
using Ranorex.Dex.Common.Types;

namespace Ranorex.Dex.Client.Panel.Logic.ViewModels
{
    public interface ITestExecutionViewModel
    {
        IAsyncCommand CommandQueueTestSuite { get; }

        IAsyncCommand CommandStopTestSuite { get; }

        IAsyncCommand CommandPauseResumeTestSuite { get; }

        string DisplayMessage { get; }
        int QueuedCount { get; }
        bool IsExecuting { get; }
        bool CanPlayTest { get; }
        string PrepareMessage { get; }
        Percentage PrepareProgress { get; }
        bool ShowProgress { get; }
        string RunHelpText { get; }
    }
}
