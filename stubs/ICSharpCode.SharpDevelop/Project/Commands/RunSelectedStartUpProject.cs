// Stand-in of the IDE framework fork's run command (ICSharpCode.SharpDevelop, not served): starts the program of a
// project (its output assembly with the project's start arguments, in its output folder; under Mono through `mono`),
// with or without the debugger, inside the start context that the caller (or the add-in's default) creates around it.
using System;
using System.Diagnostics;
using System.IO;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Debugging;

namespace ICSharpCode.SharpDevelop.Project.Commands
{
    public class RunSelectedStartUpProject : AbstractMenuCommand
    {
        public static event EventHandler Starting;

        /// <summary>The start context of a run that names none (e.g. the menu command's).</summary>
        public static Func<IProject, IDisposable> DefaultCreateStartProjectContext { get; set; }

        /// <summary>Runs the solution's startup project, with the debugger when the IDE's switch says so.</summary>
        public override void Run()
        {
            Run(ProjectService.OpenSolution?.StartupProject, DebuggerService.RunWithDebugger, null);
        }

        public static void Run(IProject project, bool withDebugger, Func<IProject, IDisposable> createStartProjectContext)
        {
            if (!(project is CompilableProject compilable) || !project.IsStartable)
            {
                MessageService.ShowError("The project cannot be started.");
                return;
            }
            Starting?.Invoke(null, EventArgs.Empty);
            using ((createStartProjectContext ?? DefaultCreateStartProjectContext)?.Invoke(project))
            {
                var program = compilable.OutputAssemblyFullPath;
                var startInfo = Environment.OSVersion.Platform == PlatformID.Unix
                    ? new ProcessStartInfo("mono", "\"" + program + "\" " + compilable.AdditionalArguments)
                    : new ProcessStartInfo(program, compilable.AdditionalArguments);
                startInfo.WorkingDirectory = Path.GetDirectoryName(program);
                startInfo.UseShellExecute = false;
                if (withDebugger)
                {
                    DebuggerService.CurrentDebugger.Start(startInfo);
                }
                else
                {
                    DebuggerService.CurrentDebugger.StartWithoutDebugging(startInfo);
                }
            }
        }
    }
}
