/*
 * Hosts a test suite editor and runs the loaded suite as a separate process. A suite is loaded
 * from the command line or by drag-and-drop, and each load or change recomputes whether play is
 * enabled and refreshes the title. F5, the play button or the context menu start a run: it saves
 * pending edits, picks the suite's test executable, optionally starts it through the UIA launcher,
 * and passes report-file, result-file and suite-path arguments. When the process exits, the UI
 * thread re-enables play, sets the status from the exit code, reads and deletes the result file
 * and opens the report it names.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Input;
using Aga.Controls.Tree;
using NLog;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Controls;
using Ranorex.Controls.Dialogs.Models.ChooseTestExecutable;
using Ranorex.Controls.Telemetry;
using Ranorex.Controls.Utils;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Core;
using Ranorex.Libs;
using Ranorex.Libs.Linq;
using Ranorex.Core.Reporting;
using Ranorex.Core.Testing;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Core.Utils.Help;
using Ranorex.Core.WinApi;
using Ranorex.Libs.Domain;
using Ranorex.Tools.Properties;
using IWin32Window = System.Windows.Forms.IWin32Window;

namespace Ranorex.Tools
{
	using Form = System.Windows.Forms.Form;
	using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
	public partial class TestSuiteForm : Form
	{
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();

		private const string ReadyText = "Ranorex Test Suite Runner ready.";
		private const string BusyText = "Running...";
		private const string ErrorText = "Test suite execution failed.";

		private const string SuiteResultFileName = "result.tmp";
		/// <summary>
		/// Passed to the test executable together with a path to result.tmp in the suite's
		/// directory; ReadResultFileNameAndDeleteFile later reads the report file name back from
		/// that file.
		/// </summary>
		private const string SuiteResultFileArgument = "/writesuiteresultfile";

		/// <summary>
		/// The most recently started process; p_Exited reads the exit code from this field rather
		/// than from the event sender.
		/// </summary>
		private Process lastProcess = null;

		public TestSuiteForm()
		{
			ControlsUtil.EnableResourceCaching();
			RanorexEnvironment.IsRanorexApplication = true;
			TheUnhandlerBox.EnableUnhandler();

			InitializeComponent();
			UpdateTitleText();
			this.CreateControl();

			testSuiteEditor.TestSuiteChanged += testSuiteEditor_TestSuiteChanged;
			testSuiteEditor.TestSuiteSaved += testSuiteEditor_TestSuiteSaved;

			testSuiteEditor.ImageButtonPlay.MouseClick += ImageButtonPlay_MouseClick;

			testSuiteEditor.ContextMenuItemPlay.Click += ContextMenuItemPlay_Click;
			testSuiteEditor.ContextMenuItemPlayUntil.Click += ContextMenuItemPlayUntil_Click;

			// Play and run-configuration changes start disabled; TestSuiteChanged enables them
			// once a suite with a file name is loaded.
			testSuiteEditor.PlayEnabled = false;
			testSuiteEditor.RunConfigChangeable = false;

			// setup window state
			ControlsUtil.SetFormBoundsStateFromUserSettings(this, Configuration.Current.Recorder.FormBounds, Configuration.Current.Recorder.FormState);

			// open testsuite which was passed by the cmd line
			var cmdLine = new CommandLine(Environment.CommandLine);
			// Only the second argument is considered; if no file exists at the path derived from
			// it, nothing is loaded and play stays disabled.
			if (cmdLine.Arguments.Count > 1)
			{
				var testSuiteFileName = StringTools2.RemoveProtocols(cmdLine.Arguments[1], FileExtensions.TestSuiteExtension);
				if (File.Exists(testSuiteFileName))
				{
					testSuiteEditor.LoadTestSuiteFromFile(testSuiteFileName, true);
					TestSuiteChanged();
				}
			}

			WinFormsThemeManager.Apply(statusStrip, true);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// check if telemetry opt-in/out was changed, show the confirmation if necessary.
			TelemetryControlsService.AskForConfirmation();
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// F1 opens help but still falls through to the base handler; F5 starts a run and
			// returns true so the key counts as handled.
			if (keyData == Keys.F1)
			{
				HelpService.ShowOnlineHelp(HelpKeywords.RanorexTestSuite);
			}
			else if (keyData == Keys.F5)
			{
				ExecuteTestSuite();

				return true;
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Tells whether the assembly targets x86, which selects the matching UIA launcher.
		/// </summary>
		static bool IsX86Assembly(string assemblyPath)
		{
			try
			{
				var assemblyName = AssemblyName.GetAssemblyName(assemblyPath);
				return assemblyName.ProcessorArchitecture == ProcessorArchitecture.X86;
			}
			catch (Exception exception)
			{
				logger.Warn(() =>
					$"Failed to get process architecture from assembly '{assemblyPath}'. {exception}");
				// If the assembly metadata cannot be read, this falls back on the current process:
				// a 64-bit process (8-byte pointers) yields true, a 32-bit one false.
				return IntPtr.Size != 4;
			}
		}

        static string GetFileNameFromDragEventArgs(DragEventArgs e)
        {
            // We assume that for the filename is it irrelevant whether the
            // source is FileNameW or not.
            string[] list = e.Data.GetData("FileNameW") as string[];

            // Returns null when the data holds no FileNameW list or an empty one. Otherwise it
            // returns the first entry, lower-cased, with a null entry mapped to an empty string.
            if (list == null || list.Length == 0)
            {
                return null;
            }

            // return first filename
            return (list[0] ?? string.Empty).ToLowerInvariant();
        }

        static DialogResult ShowAskSaveChangesBox()
        {
            return MessageBox.Show("The test suite has unsaved changes.\r\n\r\nWould you like to save your changes?",
                "Test suite", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
        }

		void ContextMenuItemPlay_Click(object sender, EventArgs e)
		{
			var entry = testSuiteEditor.TvTestSuite.SelectedNode.ToTestSuiteEntry();
			// The root test case runs the whole suite with no extra argument. Other test cases and
			// module leaves are addressed by id, and any other entry type starts nothing.
			if (entry is TestCaseNode testCase)
			{
				if (testCase.IsRootTestCase)
				{
					// root
					ExecuteTestSuite(null);
				}
				else
				{
					ExecuteTestSuite("/testcase:" + testCase.Id);
				}
			}
			else if (entry is TestModuleLeaf tc)
			{
				ExecuteTestSuite("/modulebyentryguid:" + tc.Id);
			}
		}

		void ContextMenuItemPlayUntil_Click(object sender, EventArgs e)
		{
			var entry = testSuiteEditor.TvTestSuite.SelectedNode.ToTestSuiteEntry();
			if (entry != null)
			{
				// Runs up to the selected entry for any non-null entry type, unlike Play, which
				// only accepts test cases and modules.
				ExecuteTestSuite("/rununtilentryguid:" + entry.Id);
			}
		}

		void testSuiteEditor_TestSuiteSaved(object sender, TestSuiteSavedEventArgs e)
		{
			UpdateTitleText();
		}

		void ImageButtonPlay_MouseClick(object sender, MouseEventArgs e)
		{
			// only run if left click
			if (e.Button == MouseButtons.Left)
			{
				ExecuteTestSuite();
			}
		}

		void ExecuteTestSuite()
		{
			// F5 and the play button go through here, so nothing starts while the button is
			// disabled, for example from process start until exit.
			if (!testSuiteEditor.ImageButtonPlay.Enabled)
				return;

			ExecuteTestSuite(null);
		}

		void ExecuteTestSuite(string arguments)
		{
			TestSuite.Current = testSuiteEditor.TestSuite;
			var testDir = GetTestDir();

			var testSuitePath = GetTestSuitePath();
			// Without a saved file path there is nothing to run, and the call returns silently;
			// the same happens when no test executable is chosen.
			if (testSuitePath.IsNullOrWhiteSpace())
			{
				return;
			}

			var selectedTestExecutable = ChooseTestExecutableService.FindForTestSuite(testSuitePath, this);
			if (!selectedTestExecutable.HasValue)
			{
				return;
			}

			var testExePath = selectedTestExecutable.Value.Value;

			if (File.Exists(testExePath))
			{
				// Pending edits are saved before the process starts, so it reads the suite as
				// shown in the editor.
				SaveIfDirty();

				arguments = AppendDefaultReportArgumentsIfNotSpecifieByUser(arguments);

				var info = new ProcessStartInfo();

				// On Windows 8 or later, from a non-elevated process and with the UIA launcher
				// enabled in configuration, the executable runs through the launcher matching its
				// bitness, with the quoted executable path as the launcher's first argument;
				// otherwise it starts directly.
				if (Win32.IsWin8OrLater() && !Win32.IsCurrentProcessElevated()
					&& Configuration.Current.Tools.UseUiaLauncher
					&& Paths.TryGetUiaLauncherPath(IsX86Assembly(testExePath), out string uiaPath))
				{
					info.FileName = uiaPath;
					info.Arguments = "\"" + testExePath.Trim('"') + "\" " + arguments;
				}
				else
				{
					info.FileName = testExePath;
					info.Arguments = arguments;
				}

				info.WorkingDirectory = testDir;
				info.ErrorDialog = false;

				// The result-file and suite-path arguments always come after the caller's and the
				// report arguments, and the result file always lands in the suite's directory.
				info.Arguments += $" {SuiteResultFileArgument}:\"{Path.Combine(GetTestDir(), SuiteResultFileName)}\"";
				info.Arguments += " /ts:" + testSuitePath.QuoteIfNeeded();

				try
				{
					var p = Process.Start(info);
					lastProcess = p;
					p.EnableRaisingEvents = true;
					p.Exited += p_Exited;

					testSuiteEditor.ImageButtonPlay.Enabled = false;
					testSuiteEditor.RunConfigChangeable = false;

					toolStripStatusLabel.Text = BusyText;

					// If the process has already ended by this point, the handler is called
					// directly so the play button and status are still restored.
					if (p.HasExited)
					{
						p_Exited(this, EventArgs.Empty);
					}
				}
				catch (Exception e)
				{
					MessageBox.Show(string.Format("Failed to run test suite executable: {0}.",
						e.Message),
						"Ranorex Test Suite Runner",
						MessageBoxButtons.OK,
						MessageBoxIcon.Error);
				}
			}
			else
			{
				MessageBox.Show(string.Format("Could not find the corresponding exe file '{0}'.",
					testExePath),
					"Ranorex Test Suite Runner",
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);
			}
		}

		string AppendDefaultReportArgumentsIfNotSpecifieByUser(string arguments)
		{
			const string reportFileArgument = "/reportfile:";
			// Adds /reportfile:"<report directory>\<format>" unless the arguments already contain
			// /reportfile:. Example: null arguments with directory Reports and format X give
			// /reportfile:"Reports\X"; "/testcase:7" becomes "/testcase:7
			// /reportfile:"Reports\X"".
			if (arguments == null || !arguments.Contains(reportFileArgument))
			{
				var format = testSuiteEditor.TestSuite.ReportSettings.ReportFormatString;
				var path = Path.Combine(testSuiteEditor.TestSuite.ReportSettings.ReportDirectoryName, format);
				var reportArgument = reportFileArgument + "\"" + path + "\"";
				if (string.IsNullOrEmpty(arguments))
				{
					arguments = reportArgument;
				}
				else if (!arguments.Contains(reportFileArgument))
				{
					arguments = arguments + " " + reportArgument;
				}
			}
			return arguments;
		}

		void SaveIfDirty()
		{
			if (testSuiteEditor.IsDirty)
			{
				testSuiteEditor.SaveTestSuiteFile(false, null);
			}
		}

		void p_Exited(object sender, EventArgs e)
		{
			// Exited can be raised on a thread other than the UI thread, so the handler re-enters
			// itself through Invoke before touching any controls.
			if (InvokeRequired)
			{
				Invoke(new EventHandler(p_Exited), new object[] { sender, e });
				return; // thread switch, EventHandler is called again from right thread
			}

			testSuiteEditor.PlayEnabled = true;
			testSuiteEditor.RunConfigChangeable = true;

			try
			{
				// A non-zero exit code shows the error text and zero shows the ready text; if the
				// exit code cannot be read, the status is cleared instead.
				if (lastProcess.HasExited && lastProcess.ExitCode != 0)
				{
					toolStripStatusLabel.Text = ErrorText;
				}
				else
				{
					toolStripStatusLabel.Text = ReadyText;
				}
			}
			catch (Exception exception)
			{
				logger.Warn(() =>
					"Failed to get the process exit code " + exception);

				toolStripStatusLabel.Text = string.Empty;
			}

			// The report window opens only when a result file was written and the report file it
			// names exists; the result file is deleted once it has been read.
			string reportFileName = ReadResultFileNameAndDeleteFile();
			if (reportFileName != null && File.Exists(reportFileName))
			{
				Form window = new ReplayReportForm(reportFileName, null)
				{
					StartPosition = FormStartPosition.CenterScreen
				};
				window.Show(this);
			}
		}

		private string ReadResultFileNameAndDeleteFile()
		{
			var result = TestSuiteResultFile.Open(Path.Combine(GetTestDir(), SuiteResultFileName));
			string fileName = null;
			if (result != null)
			{
				fileName = result.ReportFileName;
				result.TryDelete();
			}

			return fileName;
		}

		string GetTestDir()
		{
			var path = GetTestSuitePath();
			return Path.GetDirectoryName(path);
		}

		string GetTestSuitePath()
		{
			var ts = testSuiteEditor.TestSuite;
			return ts?.FileName;
		}

		string GetTestReportDir()
		{
			return Path.Combine(GetTestDir(), testSuiteEditor.TestSuite.ReportSettings.ReportDirectoryName);
		}

		void testSuiteEditor_TestSuiteChanged(object sender, EventArgs e)
		{
			// determine whether we've got an active test suite
			TestSuiteChanged();
		}

		void TestSuiteChanged()
		{
			// Play needs the suite to be checked and saved to a file, while run-configuration
			// changes need only the file.
			var fAnyTestSuiteChecked = testSuiteEditor.TestSuite.Checked;
			var fAnyTestSuiteFile = testSuiteEditor.TestSuite.FileName != null;

			testSuiteEditor.PlayEnabled = fAnyTestSuiteChecked && fAnyTestSuiteFile;
			testSuiteEditor.RunConfigChangeable = fAnyTestSuiteFile;

			toolStripStatusLabel.Text = ReadyText;

			UpdateTitleText();
		}

		void UpdateTitleText()
		{
			// build text
			var text = GetTestSuiteRunnerName();
			// Example: a suite named Demo with unsaved edits on a 64-bit OS gives "Ranorex Test
			// Suite Runner - (<architecture>) - Demo*".
			if (!string.IsNullOrEmpty(testSuiteEditor.TestSuite.Name))
				text = text + " - " + testSuiteEditor.TestSuite.Name;

			if (testSuiteEditor.IsDirty)
				text += "*";

			// update title
			Text = text;
		}

		string GetTestSuiteRunnerName()
		{
			var testSuiteRunnerName = "Ranorex Test Suite Runner";

			if (HostMachineInformation.Is64BitOS())
			{
				testSuiteRunnerName += " - (" + HostMachineInformation.GetProcessArchitecture() + ")";
			}

			return testSuiteRunnerName;
		}

		void TestSuiteForm_DragDrop(object sender, DragEventArgs e)
		{
			var fileName = GetFileNameFromDragEventArgs(e);
			if (!string.IsNullOrEmpty(fileName))
			{
				// The dropped file is loaded without checking its extension here; DragEnter grants
				// the copy effect only for test suite files.
				testSuiteEditor.LoadTestSuiteFromFile(fileName);
				if (testSuiteEditor.TestSuite != null)
				{
					((ITestSuiteEntryRootInternal)testSuiteEditor.TestSuite).CaptureChangeState();
					UpdateTitleText();
				}
			}
		}

		void TestSuiteForm_DragEnter(object sender, DragEventArgs e)
		{
			var fileName = GetFileNameFromDragEventArgs(e);
			if (fileName != null && fileName.EndsWith("." + FileExtensions.TestSuiteExtension, StringComparison.OrdinalIgnoreCase))
			{
				e.Effect = DragDropEffects.Copy;
			}
		}

		void TestSuiteForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// ask to save the suite when closed
			// if the task manager closes the application, we close without saving
			if (testSuiteEditor.IsDirty && e.CloseReason != CloseReason.TaskManagerClosing)
			{
				var result = ShowAskSaveChangesBox();
				// Cancel keeps the form open, and so does Yes when the save returns null; No
				// closes the form and drops the changes.
				if (result == DialogResult.Cancel
					) // abort closing
				{
					e.Cancel = true;
				}
				else if (result == DialogResult.Yes // yes save changes
						 && testSuiteEditor.SaveTestSuiteFile(false, null, true) == null) // save failed (i.e. user canceled)
				{
					e.Cancel = true;
				}
			}
		}
	}
}
