/*
 * Three menu commands that get the IIntegration instance from the LightInject service container
 * and hand it the workbench main window. One shows a test run configuration dialog and then runs
 * the matching project, one starts the integration, and one saves all files before starting
 * synchronization. Each throws InvalidOperationException when the container does not provide an
 * IIntegration.
 */
using System;
using System.Linq;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Commands;
using ICSharpCode.SharpDevelop.Debugging;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using Newtonsoft.Json;
using Ranorex.Contracts.Core.Telemetry;
using Ranorex.Contracts.Integrations;
using static Ranorex.Core.RxTelemetry;
using Ranorex.Libs;
using Ranorex.Sharpdevelop;
using Services = Ranorex.Libs.Services;
#nullable enable
namespace Ranorex.Addins.Integrations {
    public sealed class RunTestWithTestRailCommand :AbstractCommand {
        public override void Run() {
            var solution = ProjectService.OpenSolution;
            if (solution == null) {
                // The run needs the open solution to find the project whose output assembly
                // matches.
                throw new InvalidOperationException("This command should not be executed without an open solution!");
            }

            if (((Ranorex.Libs.LightInject.ServiceContainer)Services.Locator).GetInstance(typeof(IIntegration)) is IIntegration integration) {
                var testRunParameters = integration.ShowTestRunConfigDialog(WorkbenchSingleton.MainWindow);
                // A cancelled dialog returns null, which ends the command before telemetry is sent
                // or anything runs.
                if (testRunParameters == null) return;
                
                Ranorex.Core.RxTelemetry.Client.CoreEvents.Track(CoreEvent.TestRailRunInitiated);
                // First throws if no project's output assembly path equals the executable path
                // chosen in the dialog. The unmasked parameter value is passed on to the run.
                ProjectUtil.ExecuteProject(solution.Projects.First(p => p.OutputAssemblyFullPath == testRunParameters.ExecutableFilePath), DebuggerService.RunWithDebugger, testRunParameters.UnmaskedValue);
            } else {
                throw new InvalidOperationException($"Unable to resolve instance of '{typeof(IIntegration)}'.");
            }
        }
    }

    public sealed class StartWithTestRailCommand:AbstractCommand {
        public override void Run() {
            if (((Ranorex.Libs.LightInject.ServiceContainer)Services.Locator).GetInstance(typeof(IIntegration)) is IIntegration integration) {
                try {
                    integration.Start(WorkbenchSingleton.MainWindow);
                } catch (JsonReaderException e) {
                    MessageService.ShowError($"{ResourceService.GetString("Integrations.TestRail.FailedToLoadErr")}\n{e.Message}");
                }
            } else {
                throw new InvalidOperationException($"Unable to resolve instance of '{typeof(IIntegration)}'.");
            }
        }
    }

    public sealed class StartTestRailSynchronizationCommand:AbstractCommand {
        public override void Run() {
            if (((Ranorex.Libs.LightInject.ServiceContainer)Services.Locator).GetInstance(typeof(IIntegration)) is IIntegration integration) {
                // Every open file is saved before synchronization starts.
                SaveAllFiles.SaveAll();
                integration.StartSynchronization(WorkbenchSingleton.MainWindow);
            } else {
                throw new InvalidOperationException($"Unable to resolve instance of '{typeof(IIntegration)}'.");
            }
        }
    }
}
