/*
 * Opens a test suite file of the solution in the editor. It prefers a suite of the startup
 * project, otherwise the first suite ProjectUtil finds, and does nothing when none exists.
 */
using System.Linq;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Project;
using ProjectItem = ICSharpCode.SharpDevelop.Project.ProjectItem;
using FileService = ICSharpCode.SharpDevelop.FileService;

namespace Ranorex.Addins
{
	using Sharpdevelop;
	using Libs;
	using Common.Extensions;
	using Common.Types;
	using Common.IO;
	using System.IO;

	internal class OpenRxTestSuiteCommand : AbstractCommand
	{
		public static Opt<FileProjectItem> GetTestSuiteToOpen()
		{
			var startUpProject = ProjectService.OpenSolution?.StartupProject;
			if (startUpProject != null)
			{
				var testSuites = startUpProject.GetTestSuites();
				if (testSuites.Any())
				{
					// Prefers the suite whose file name matches the startup project's name, else
					// the project's first suite.
					var testSuite = testSuites.SingleOrDefault(fpi => startUpProject.Name == Path.GetFileNameWithoutExtension(fpi.FileName));
					return (testSuite ?? testSuites.First()).ToOpt();
				}
			}

			// Reached when there is no startup project or it has no suites.
			return ProjectUtil.GetTestSuites().FirstOrDefault().ToOpt();
		}

		public override void Run()
		{
			GetTestSuiteToOpen().Try(t => ICSharpCode.SharpDevelop.FileService.OpenFile(t.FileName, true));
		}
	}
}
