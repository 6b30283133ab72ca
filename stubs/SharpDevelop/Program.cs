// Stand-in of the IDE host program (the IDE framework's executable, not served): does the IDE's part for the add-in and
// no more. It loads the add-in through the add-in tree from its .addin manifest, runs the autostart commands, creates
// the workbench, opens a solution with one test project (a copy of TestSolution in the given or a temporary folder),
// opens the test suite and the repository in the view contents of their display bindings, runs the add-in's code
// generation and saves. Each step prints what it did or where it stopped.
using System;
using System.IO;
using System.Linq;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;

namespace ICSharpCode.SharpDevelop.Sda
{
    static class Program
    {
        static int stops;

        static int Main(string[] args)
        {
            var binPath = AppDomain.CurrentDomain.BaseDirectory;
            var workFolder = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "SharpDevelopHost" + Guid.NewGuid().ToString("N"));
            CopyFolder(Path.Combine(binPath, "TestSolution"), workFolder);

            Step("load the add-in manifest", () => AddInTree.Load(Path.Combine(binPath, "Ranorex.Sharpdevelop.addin")));
            foreach (var codon in AddInTree.BuildCodons("/Workspace/Autostart", null))
            {
                Step("autostart " + codon.Id, () => ((ICommand)codon.BuildItem(null)).Run());
            }
            Step("create the workbench", () =>
            {
                var workbench = new Workbench();
                foreach (var pad in AddInTree.BuildCodons("/SharpDevelop/Workbench/Pads", null))
                {
                    workbench.PadContentCollection.Add(new PadDescriptor(pad));
                }
                WorkbenchSingleton.InitializeWorkbench(workbench);
            });

            var solutionFile = Path.Combine(workFolder, "TestSolution.sln");
            Step("open the solution " + solutionFile, () => ProjectService.LoadSolution(solutionFile));
            var project = ProjectService.OpenSolution?.Projects.FirstOrDefault();
            Console.WriteLine("project: " + project?.Name + ", " + project?.Items.Count + " items");

            var testSuiteFile = Path.Combine(workFolder, "TestProject", "TestProject.rxtst");
            var repositoryFile = Path.Combine(workFolder, "TestProject", "TestProjectRepository.rxrep");
            Step("open the test suite", () => Opened(FileService.OpenFile(testSuiteFile)));
            Step("open the repository", () => Opened(FileService.OpenFile(repositoryFile)));
            Step("generate the repository code", () =>
            {
                // the add-in generates the code when the solution has opened and again when the repository is saved
                var view = FileService.GetOpenFile(repositoryFile);
                if (view != null)
                {
                    view.PrimaryFile.MakeDirty();
                    view.PrimaryFile.SaveToDisk();
                }
                var codeFile = Path.ChangeExtension(repositoryFile, ".cs");
                Task error = null;
                for (var waited = 0; waited < 600 && !File.Exists(codeFile) && error == null; waited++)
                {
                    System.Threading.Thread.Sleep(100);
                    error = TaskService.Tasks.FirstOrDefault(t => t.TaskType == TaskType.Error && t.FileName == repositoryFile);
                }
                if (!File.Exists(codeFile))
                {
                    throw new InvalidOperationException(error?.Description ?? "no code was generated: " + codeFile);
                }
                Console.WriteLine("generated " + codeFile);
            });
            Step("save", () =>
            {
                foreach (var file in FileService.OpenedFiles.Where(f => f.IsDirty))
                {
                    file.SaveToDisk();
                }
                ProjectService.SaveSolution();
            });
            Step("close", () =>
            {
                WorkbenchSingleton.Workbench?.CloseAllViews();
                ProjectService.CloseSolution();
                if (WorkbenchSingleton.Workbench != null)
                {
                    WorkbenchSingleton.OnWorkbenchUnloaded();
                }
            });
            Console.WriteLine(stops == 0 ? "done" : "done; stopped at " + stops + " step(s)");
            return stops == 0 ? 0 : 1;
        }

        static void Opened(IViewContent view)
        {
            if (view == null)
            {
                throw new InvalidOperationException("no display binding opened it");
            }
            Console.WriteLine("view " + view.GetType().FullName + " shows " + view.PrimaryFileName);
        }

        static void Step(string name, Action action)
        {
            try
            {
                action();
                Console.WriteLine("ok: " + name);
            }
            catch (Exception e)
            {
                stops++;
                Console.WriteLine("stopped: " + name + ": " + e.GetBaseException().GetType().Name + ": " + e.GetBaseException().Message);
            }
        }

        static void CopyFolder(string source, string target)
        {
            foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                var destination = Path.Combine(target, file.Substring(source.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(destination));
                File.Copy(file, destination, true);
            }
        }
    }
}
