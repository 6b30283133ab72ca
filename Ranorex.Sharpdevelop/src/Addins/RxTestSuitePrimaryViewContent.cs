/*
 * Hosts the test suite editor as the main view of an opened test suite file. Loading and saving go
 * through the editor, and the suite's stored file name is kept in step with the opened file.
 * Debugger events switch the Play button, run-configuration changes and read-only state on and
 * off. Each change to the suite refreshes its module data, marks the file dirty, and syncs the
 * data files of file-based data connectors into the project as items that depend on the suite. A
 * check also runs before the data source dialog saves, to catch clashing copied file names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ranorex.Controls;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Debugging;
using ICSharpCode.SharpDevelop.Gui;
using Ranorex.Core;
using Ranorex.Core.Data;
using Ranorex.Core.Testing;
using Ranorex.Core.Utils;
using Ranorex.Sharpdevelop;
using ICSharpCode.SharpDevelop.Project;
using Aga.Controls.Tree;
using Ranorex.Libs.Domain;
using Ranorex.Sharpdevelop.RxDataBindingPad;

namespace Ranorex.Addins {
	/// <summary>
	/// Primary ViewContent for RxTestSuite
	/// </summary>
	sealed class RxTestSuitePrimaryViewContent : RxTestingViewContent, IPositionable, IHasPropertyContainer, IHasDataBindingInfo {
		/// <summary>
		/// Owns the editor. Every property below reaches the tree, editor and suite through it, and
		/// Dispose disposes it last.
		/// </summary>
		readonly RxTestSuite control = new RxTestSuite();
		
		public override TestingTreeView TreeView
		{
			get { return TestSuiteEditor.TvTestSuite; }
		}

		public TestSuiteEditor TestSuiteEditor
		{
			get { return control.TestSuiteEditor; }
		}

		public override object Control
		{
			get { return control; }
		}

		public RxTestSuitePrimaryViewContent(OpenedFile primaryFile) : base(primaryFile)
		{
			TabPageText = "Test suite";

			// These three subscriptions are removed again in Dispose, so any handler added here
			// needs a matching removal there.
			TestSuiteEditor.TestSuiteChanged += TestSuiteEditor_TestSuiteChanged;
			TestSuiteEditor.ManageDataSourceDialogSaving += TestSuiteEditor_ManageDataSourceDialogSaving;
			PrimaryFile.FileNameChanged += PrimaryFile_FileNameChanged;
		}

		#region RxBaseViewContent interface implementation

		public int Column
		{
			get { throw new NotImplementedException(); }
		}

		public int Line
		{
			get { throw new NotImplementedException(); }
		}

		TestSuite TestSuite
		{
			get { return TestSuiteEditor.TestSuite; }
		}

		/// <summary>
		/// Updates the data binding pad view.
		/// </summary>
		public void UpdateDataBindingInfo()
		{
			if (TestSuiteEditor != null)
			{
				TestSuiteEditor.UpdateDataBindingPadView();
			}
		}

		#endregion

		public override void Load(OpenedFile file, Stream stream)
		{
			// Returns without doing anything when the file is not on disk and there is no readable
			// stream.
			if (!File.Exists(file.FileName) && (stream == null || !stream.CanRead))
				return;

			// A file on disk is loaded editable and fully refreshed. Only this branch calls
			// base.Load and sets the header state.
			if(File.Exists(file.FileName))
			{
				// The suite's name is overwritten only when it is unset or differs, compared as
				// normalized FileName values.
				if (TestSuite.FileName == default(string) || file.FileName != FileName.Create(TestSuite.FileName))
					TestSuite.FileName = file.FileName;

				TestSuiteEditor.LoadTestSuiteFromFile(file.FileName, stream);
				TestSuiteEditor.IsReadOnly = IsReadOnly;

				RxTestingUtil.RefreshAvailableModuleVariables(TestSuite);
				RxTestingUtil.UpdateTestModuleNames(TestSuite);
				RxTestingUtil.RefreshTestSuiteModuleGroups(TestSuite);
				ObjectModel = TestSuite;
				
				base.Load(file, stream);
				// Play stays disabled while a debugged process is already running when the file
				// opens.
				UpdateViewHeader(!DebuggerService.CurrentDebugger.IsProcessRunning);
			}
			else
			{
				// A stream with no file behind it is shown read-only, with no module refresh and
				// no base.Load.
				TestSuiteEditor.LoadTestSuiteFromFile(file.FileName, stream);
				TestSuiteEditor.IsReadOnly = true;
				ObjectModel = TestSuite;
			} 
		}

		public override void Save(OpenedFile file, Stream stream)
		{
			// Nothing is written unless the file already exists on disk.
			if (File.Exists(file.FileName))
			{
				if (TestSuite.FileName == default(string) || file.FileName != FileName.Create(TestSuite.FileName))
					TestSuite.FileName = file.FileName;

				try
				{
					TestSuiteEditor.SaveTestSuiteFile(false, stream);
					TestSuiteEditor.IsReadOnly = IsReadOnly;
				}
				catch (Exception ex)
				{
					MessageService.ShowException(ex);
					// The user sees the real exception. The caller only gets
					// FileSaveFailedException, which tells it the save failed.
					throw new FileSaveFailedException();
				}
			}
		}

		public override bool SupportsSwitchToThisWithoutSaveLoad(OpenedFile file, IViewContent oldView)
		{
			// always load a new view on file load because the test suite editor can only load a test suite from
			// a selected file
			if (oldView.GetType() != GetType())
				return true;

			return base.SupportsSwitchToThisWithoutSaveLoad(file, oldView);
		}

		public override void Dispose()
		{
			// Handlers are detached before base disposal, and the control is disposed after it.
			TestSuiteEditor.ManageDataSourceDialogSaving -= TestSuiteEditor_ManageDataSourceDialogSaving;
			TestSuiteEditor.TestSuiteChanged -= TestSuiteEditor_TestSuiteChanged;
			PrimaryFile.FileNameChanged -= PrimaryFile_FileNameChanged;

			base.Dispose();

			if(control != null)
				control.Dispose();
		}

		public void JumpTo(int line, int column)
		{
			var items = TestSuite.GetAllTestSuiteEntries();

			if (items.Count > line-1)
				TestSuiteEditor.SelectNode(items[line-1].Id);
		}

		protected override void OnDebuggerService_RunDetachedStarted(object sender, EventArgs e)
		{
			UpdateViewHeader(false);
			base.OnDebuggerService_RunDetachedStarted(sender, e);
		}

		/// <summary>
		/// Restores Play and sets read-only back to the view's own flag, undoing what the start
		/// handlers did.
		/// </summary>
		protected override void OnDebuggerService_RunDetachedStopped(object sender, EventArgs e)
		{
			UpdateViewHeader(true);
			TestSuiteEditor.IsReadOnly = IsReadOnly;
			base.OnDebuggerService_RunDetachedStopped(sender, e);
		}

		/// <summary>
		/// Unlike the detached-run handlers, the debug handlers do not call the base
		/// implementation, and debugging forces the editor to read-only.
		/// </summary>
		protected override void OnDebuggerService_DebugStarted(object sender, EventArgs e)
		{
			UpdateViewHeader(false);	
			TestSuiteEditor.IsReadOnly = true;
		}

		protected override void OnDebuggerService_DebugStopped(object sender, EventArgs e)
		{
			UpdateViewHeader(true);
			TestSuiteEditor.IsReadOnly = IsReadOnly;
		}

		/// <summary>
		/// Counts, per bare file name, how many file connectors in the dialog have their include
		/// box checked. For example, C:\a\data.csv and D:\b\data.csv both checked give {"data.csv":
		/// 2}.
		/// </summary>
		static IDictionary<string, int> CalculateIncludeFileNameOccurrence(IList<DataConnectorConfigWrapper> configs)
		{
			var ret = new System.Collections.Generic.Dictionary<string, int>();
			foreach (var configWrapper in configs)
			{
				var config = configWrapper.ConfigControl as FileConnectorConfig;
				if (config != null && config.DataCache != null)
				{
					var connector = config.DataCache.Connector as FileDataConnector;
					if (connector != null && connector.IncludeFile == CheckState.Checked)
					{
						var fileName = Path.GetFileName(connector.FileName);
						if (!ret.ContainsKey(fileName))
							ret.Add(fileName, 0);
						ret[fileName] += 1;
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Blocks the data source dialog from saving when two checked file connectors share a bare
		/// file name and one of them is not yet a dependent file of the suite. It warns once, sets
		/// IsValid to false and stops at the first hit.
		/// </summary>
		void TestSuiteEditor_ManageDataSourceDialogSaving(object sender, DataSourceDialogSavingEventArgs e)
		{
			var project = ProjectService.OpenSolution.FindProjectContainingFile(PrimaryFile.FileName);
			var projectItems = ProjectUtil.GetFileProjectItemsByExtension(new CaseInsensitiveString('.' + FileExtensions.TestSuiteExtension), project);
			if (projectItems.Count > 0)
			{
				// Dependencies are looked up only for the first test suite item found in the
				// project.
				var depList = ICSharpCode.SharpDevelop.Project.ProjectService.FindDependentUponID(projectItems[0].IdGuid);
				if (depList.Count > 0)
				{
					var deps = new List<string>();
					foreach (var dep in depList)
						deps.Add(dep.FileName);

					var configs = e.Dialog.DataConnectorConfigList;
					var includedNames = CalculateIncludeFileNameOccurrence(configs);
					foreach (var configWrapper in configs)
					{
						var config = configWrapper.ConfigControl as FileConnectorConfig;
						if (config != null && config.DataCache != null)
						{
							var connector = config.DataCache.Connector as FileDataConnector;
							if (connector != null && connector.IncludeFile == CheckState.Checked)
							{
								var fileName = connector.ResolvedFileName;
								var includedFileName = Path.GetFileName(fileName);
								if (includedNames.ContainsKey(includedFileName) && includedNames[includedFileName] > 1)
								{
									// Resolved full paths are compared with the full paths of
									// existing dependents.
									if (!deps.Contains(fileName)) // file copied the first time
									{
										MessageService.ShowWarning("A data connector file with name '" + includedFileName + "' is already included in the project '" + project.Name + "'.\n\nPlease choose another filename or uncheck 'Copy File to Project' in the '" + connector.Name + "' data connector config.");
										e.IsValid = false;
										break;
									}
								}
							}
						}
					}
				}
			}
		}

		void UpdateViewHeader(bool enabled)
		{
			// One flag drives both the Play button and whether the run configuration can be
			// changed.
			TestSuiteEditor.PlayEnabled = enabled;
			TestSuiteEditor.RunConfigChangeable = enabled;
		}

		void PrimaryFile_FileNameChanged(object sender, EventArgs e)
		{
			// After a rename, the suite takes the new name and the tree is fully redrawn so shown
			// names match.
			if (PrimaryFileName != FileName.Create(TestSuite.FileName))
			{
				TestSuite.FileName = PrimaryFileName;
				TestSuiteEditor.TvTestSuite.FullUpdate();
			}
		}

		void TestSuiteEditor_TestSuiteChanged(object sender, EventArgs e)
		{
			// Refresh errors are swallowed. The separate try lets the data file sync run even when
			// the refresh fails.
			try {
				RxTestingUtil.RefreshAvailableModuleVariables(TestSuite);
				RxTestingUtil.RefreshTestSuiteModuleGroups(TestSuite);
				PrimaryFile.IsDirty = TestSuiteEditor.IsDirty;
			} catch (Exception) {}
			
			try {
				AddRemoveDataFilesIfNeeded();
			} catch (Exception ex) {
				ICSharpCode.Core.LoggingService.Error("AddDataFilesIfNeeded error: " + ex);
			}
		}

		/// <summary>
		/// For each file connector whose resolved file exists and is included, copies the file into
		/// the suite's folder under its bare name. It makes that copy a dependent project item with
		/// BuildAction Content that always copies to output, and points the connector at the bare
		/// name. Then it removes every other dependent item of the suite and saves the project if
		/// items changed.
		/// </summary>
		void AddRemoveDataFilesIfNeeded()
		{
			bool modified = false;
			bool dataConnectorChanged = false;
			// needed mainly for inserted Recordings
			var projectFileNames = new List<string>();

			var testSuiteFileName = PrimaryFileName;
			// Any missing link (file name, solution, project item, project) ends the sync
			// silently.
			if (testSuiteFileName == null) return;
			if (ProjectService.OpenSolution == null) return;
			var testsuiteProjectItem = ProjectService.FindFile(testSuiteFileName);
			if (testsuiteProjectItem == null) return;
			var project = testsuiteProjectItem.Project;
			if (project == null) return;
			var dependenciesOldProject = project.FindDependentFileItems(testSuiteFileName).Select(f => f.FileName).ToList();
			
			// iterate over each data connector
			foreach (var connector in TestSuite.DataConnectorManager.DataConnectors)
			{
				var fileConnector = connector as FileDataConnector;
				if (fileConnector != null && !string.IsNullOrEmpty(fileConnector.FileName))
				{
					var resolvedFilename = fileConnector.ResolvedFileName;
					// Captured before any change. Indeterminate counts as include and is later
					// raised to Checked.
					var wantToInclude = fileConnector.IncludeFile;

					FileProjectItem oldFileProjItem = null;

					string relPath = null;
					string newFilename = null;
					// There should just be one which gets resolved as local file
					if (File.Exists(resolvedFilename))
					{
						// Go through the project, look for a file with this relative path
						relPath = Path.GetFileName(resolvedFilename);
						// For example, suite C:\p\S.rxtst with data file D:\d\a.csv gives relPath
						// "a.csv" and newFilename C:\p\a.csv.
						newFilename = Path.Combine(
							Path.GetDirectoryName(testSuiteFileName),
							relPath);

						oldFileProjItem = project.FindFile(newFilename);
					}

					// And if the IncludeFile Checkbox is (still) checked..
					if (relPath != null)
					{
						// Unchecked connectors are never added to projectFileNames, so their
						// copied files are removed from the project below.
						if (wantToInclude != CheckState.Unchecked)
						{
							// Copy data file to test suites directory; this is also useful if the include flag changed for an existing resolved file
							if (resolvedFilename != newFilename)
							{
								try {
									// Overwrites any file already at the target. A failed copy is
									// only logged and the loop goes on.
									File.Copy(resolvedFilename, newFilename, true);
								} catch (Exception ex) {
									ICSharpCode.Core.LoggingService.Error("Could not copy file '" + resolvedFilename + "' to '" + newFilename + "'.", ex);
								}
							}

							// If a project file doesn't exist
							if (oldFileProjItem == null || !File.Exists(newFilename) || !dependenciesOldProject.Contains(oldFileProjItem.FileName))
							{
								// add one
								if (oldFileProjItem != null)
									dependenciesOldProject.Add(oldFileProjItem.FileName);

								// add a dependent file item on the data cache
								ProjectUtil.AddFileItemToProjectBrowser(project, newFilename, testSuiteFileName, null, true);
								// Set properties again, because the item could have been pre-existing
								// i.e. in dependenciesOldProject
								oldFileProjItem = project.FindFile(newFilename);
								// Properties are set only when needed, and only then is the
								// project marked modified.
								if (oldFileProjItem != null && oldFileProjItem.CopyToOutputDirectory != CopyToOutputDirectory.Always)
								{
									oldFileProjItem.BuildAction = "Content";
									oldFileProjItem.CopyToOutputDirectory = CopyToOutputDirectory.Always;
									modified = true;
								}
								
								// if the new checkstate would not be the same as before
								if (wantToInclude != CheckState.Checked)
								{
									// set include flag to true
									fileConnector.IncludeFile = CheckState.Checked;
									dataConnectorChanged = true;
								}
							}

							// Collected paths are the dependents kept by the removal pass at the
							// end.
							if (oldFileProjItem != null && !projectFileNames.Contains(newFilename))
								projectFileNames.Add(newFilename);
						}

						// If data connector filename has changed
						if (wantToInclude != CheckState.Unchecked && relPath != fileConnector.FileName && File.Exists(newFilename))
						{
							// set the correct relative path for the data cache
							fileConnector.FileName = relPath;
							// Set only once the copy exists in the suite's folder, so the
							// connector never names a file that is not there.
							dataConnectorChanged = true;
						}
					}
				}
			}

			// The testing view is refreshed only when a connector's flag or file name was changed.
			if (dataConnectorChanged)
				RxTestingUtil.UpdateTestingView(TestSuite);

			// Any dependent item returned here that was not collected above is removed, including
			// data files of connectors that are now unchecked or whose file is gone.
			foreach (var fileItem in project.FindDependentFileItems(testSuiteFileName, true))
			{
				if (!projectFileNames.Contains(fileItem.FileName))
				{
					ProjectService.RemoveProjectItem(project, fileItem);
					modified = true;
				}
			}

			// and save the modified project
			if (modified)
				project.Save();
		}
	}
}
