/*
 * Shows a report log file in the IDE through an XmlLogViewer and turns clicks on its links into
 * navigation: opening test suite nodes, recording items, code lines or repository items in Spy, or
 * editing match values and reference images. The link handler first copies the clicked entry's
 * metadata (id, repository path, item index, variable bindings, log level) into fields. The helper
 * methods read those fields afterwards, so the setters must run before any jump. When a recording
 * view is not loaded yet, a Loaded handler finishes the selection later from the same fields.
 * Saving copies the open log file and does not serialize any view state.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;

using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;

using Ranorex.Controls;
using Ranorex.Controls.Dialogs;
using Ranorex.Core;
using Ranorex.Core.Data;
using Ranorex.Core.Recorder;
using Ranorex.Core.Repository;
using static Ranorex.Core.RxTelemetry;
using static Ranorex.Core.RxTelemetry.Events;
using static Ranorex.Core.RxTelemetry.Events.ImageValidationDialog;
using static Ranorex.Core.RxTelemetry.Events.MaintenanceMode;
using Ranorex.Core.Testing;

using Ranorex.Libs.Xml;

using Ranorex.Sharpdevelop;

namespace Ranorex.Addins
{
	class ReportViewPrimaryViewContent : RxViewContent, ISelfPrintable
	{
		/// <summary>
		/// Meta-info key holding the path of the code module that wrote a log entry; both the
		/// module lookup and the raw-source fallback read it.
		/// </summary>
		private const string codeFileKey = "codefile";

		public ReportViewPrimaryViewContent(OpenedFile primaryFile)
			: base(primaryFile)
		{
			xmlLogViewer.StudioMode = true;

			// Routes the viewer's Save As menu to the workbench's SaveFileAs command.
			xmlLogViewer.SaveAsMenuClickHandler = (a, b) => new ICSharpCode.SharpDevelop.Commands.SaveFileAs().Run();
			xmlLogViewer.ExternalLinkClicked += xmlLogViewer_ExternalLinkClicked;
		}

        public override object Control
        {
        	get { return xmlLogViewer; }
        }

		public override bool IsSafeSavingSupported
		{
			get { return false; }
		}

		public override bool DetectExternalChanges
		{
			get { return false; }
		}

        public override bool IsDirty
        {
        	get { return false; }
        }

        public override void Dispose()
        {
            base.Dispose();
			// Unsubscribe before disposal so no link click reaches this content afterwards. The
			// viewer's disposal is scheduled through the workbench instead of running inline. The
			// field is cleared so a repeated Dispose skips this block.
			if(xmlLogViewer != null)
			{
				xmlLogViewer.ExternalLinkClicked -= xmlLogViewer_ExternalLinkClicked;
				WorkbenchSingleton.CallLater(10, xmlLogViewer.Dispose);
				xmlLogViewer = null;
			}
        }

        public override void Load(OpenedFile file, Stream stream)
        {
        	try
			{
        		// The viewer opens the file by name and the passed stream is not read. Any failure
        		// is shown to the user instead of propagating to the workbench.
        		xmlLogViewer.Open(file.FileName);
			} catch (Exception exception)
			{
        		MessageService.ShowException(exception, "An unexpected error has occurred while loading the log file.");
			}
        }

        public override void Save(OpenedFile file, Stream stream)
        {
        	if(!IsDisposed)
        	{
        		// A MemoryStream target receives the UTF-8 text of the open log file. Any other
        		// target stream is closed first, so the report can be copied straight to
        		// file.FileName on disk; the reports folders are then refreshed.
        		if(stream is MemoryStream)
        		{
        			StringTools.WriteUtf8String(stream, StringTools.ReadUtf8StringFromFileOrStream(xmlLogViewer.OpenLogFile));
        		} else
        		{
        			if(stream != null)
        				stream.Close();
        			Report.Copy(xmlLogViewer.OpenLogFile, file.FileName);
        			ProjectUtil.RefreshReportsFolders();
        		}
        	}
	    }

		void ISelfPrintable.Print()
		{
			xmlLogViewer.ShowPrintDialog();
		}

		void ISelfPrintable.PrintPreview()
		{
			xmlLogViewer.ShowPrintPreviewDialog();
		}

		/// <summary>
		/// Selects the record item at itemIndex and hands the entry id, path, captured variable
		/// bindings and error flag to the repository editor; does nothing if the view content has
		/// no item recorder.
		/// </summary>
		private static void SetRecorderRepoReportInfos(int itemIndex, Guid entryId, RxPath entryPath, IDictionary<string, string> capturedVarBindings, bool isError, AbstractViewContentWithRepository recorderViewContent)
		{
			var itemRecorder = RecorderUtil.GetItemRecorderByViewContent(recorderViewContent);
			if(itemRecorder != null)
			{
				itemRecorder.FocusAndSelectRecordingItem(itemIndex);
				itemRecorder.RepositoryEditor.SetReportErrorInfos(entryId, entryPath, capturedVarBindings, isError);
			}
		}

		/// <summary>
		/// Look for the original test module filepath within the current solution directory.
		/// </summary>
		/// <param name="pathNameList">The original path split up in its path parts.</param>
		/// <returns>Returns null if no valid file name was found.</returns>
		private static string FindTestModuleFileName(List<string> pathNameList)
		{
			if(ProjectService.OpenSolution != null)
			{
				var originalFilePath = string.Join(Path.DirectorySeparatorChar.ToString(), pathNameList.ToArray());
				// try to find it with the original filepath
				if(ProjectService.OpenSolution.FindProjectContainingFile(originalFilePath) != null)
				{
					return originalFilePath;
				}

				// if not found: try other combinations of retrieving the test module filepath
				var newFilebasePath = ProjectService.OpenSolution.Directory;
				// Fallback: drop leading parts one at a time and re-root the rest under the
				// solution directory. For parts [C:, Work, Tests, Mod.cs] the candidates are
				// solutionDir\Work\Tests\Mod.cs, then solutionDir\Tests\Mod.cs, then
				// solutionDir\Mod.cs, and finally solutionDir itself. The first candidate that a
				// project contains is returned.
				for(int i = 0; i < pathNameList.Count; i++)
				{
					var testModuleFilePath = newFilebasePath;
					for(int j = i + 1; j < pathNameList.Count; j++)
					{
						testModuleFilePath = Path.Combine(testModuleFilePath, pathNameList[j]);
					}
					if(ProjectService.OpenSolution.FindProjectContainingFile(testModuleFilePath) != null)
					{
						return testModuleFilePath;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// try to open the source code file used for compile time binding
		/// </summary>
		private static bool TryOpenSourceFileFromMetaInfo(IDictionary<string, string> metaInfo)
		{
			string pathToSourceFile;
			// This is reached only when no project item was found for the module. With a code file
			// path, the file is opened outside any solution and the user is warned. Without one,
			// the log carries no location, and the message names missing debug information as the
			// usual cause.
			if (metaInfo.TryGetValue(codeFileKey, out pathToSourceFile))
			{
				FileService.OpenFile(pathToSourceFile);
				MessageService.ShowMessage("Please consider that this file is not opened in the context of a solution. Changes might not have an effect until the corresponding solution is built.");
				return true;
			}
			else
			{
				MessageService.ShowMessage("Item location was not found in this report file. This is usually caused by missing debug information (.pdb) files.\r\nIf you are using a release build, please enable output of debug information in the Project Settings.");
			}
			return false;
		}

		private static void JumpToCodeLineInFile(string codeLineString, string codeFileName)
		{
			int codeLine;
			// A non-numeric line value does nothing; the file is opened only when the line parses.
			if (int.TryParse(codeLineString, out codeLine))
			{
				var moduleViewContent = FileService.OpenFile(codeFileName);
				if (moduleViewContent != null)
					CodeGenUtil.JumpToCodeLine(moduleViewContent, codeLine);
			}
		}

		private static void TryGetCodeFileAndModuleItem(ExternalLinksClickedEventArgs e, out string codeFileName, out FileProjectItem moduleItem)
		{
			moduleItem = null;
			// The logged path is split on backslashes and resolved against the open solution; if
			// that fails, codeFileName becomes null. moduleItem is the first project item for the
			// resolved path, or null.
			if(e.MetaInfo.TryGetValue(codeFileKey, out codeFileName))
			{
				var pathNameList = new List<string>(codeFileName.Split('\\'));
				codeFileName = FindTestModuleFileName(pathNameList);

				var fpis = FpiUtil.FindAllFileProjectItems(codeFileName);
				if(fpis.Count > 0)
				{
					moduleItem = fpis[0];
				}
			}
		}

		/// <summary>
		/// Tracks maintenance mode related telemetry.
		/// </summary>
		/// <param name="hasVars"><code>true</code> if path contains RxPath vars.</param>
		private static void TrackMaintenanceMode(bool hasVars)
		{
			// Telemetry errors are logged at debug level and swallowed, so they never interrupt
			// the edit flow.
			try
			{
				var suiteId = RxTestingUtil.GetStartupTestSuiteId();
				if (hasVars)
				{
					RxTelemetry.Client.Track(MaintenanceMode
						.ReportFixApplied(suiteId, nameof(ElementNotFoundException), true));
				}
				else
				{
					RxTelemetry.Client.Track(MaintenanceMode
						.ReportFixApplied(suiteId, nameof(ElementNotFoundException), false));
				}
			}
			catch (Exception ex)
			{
				logger.Debug(ex, nameof(TrackMaintenanceMode));
			}
		}

		void xmlLogViewer_ExternalLinkClicked(object sender, ExternalLinksClickedEventArgs e)
		{
			// This must run first, because EditInSpy and TryFindRepoItem read repoItemGuid later.
			// An id that is present but malformed makes the Guid constructor throw out of this
			// handler.
			TrySetIdFromMetaInfo(e.MetaInfo);

			var doEditInSpy = false;
			// All four actions first navigate to the clicked item. The result decides whether a
			// match value may be applied afterwards.
			if((e.Action == "jump-to") || (e.Action == "edit-in-spy") || (e.Action == "apply-match") || (e.Action == "edit-match"))
			{
				doEditInSpy = TryJumpToItem(e);
			}

			if(e.Action == "edit-in-spy")
			{
				// Opens the repository item in Spy after the jump above has run.
				TrySetElementPathFromMetaInfo(e.MetaInfo);
			}
			else if((e.Action == "apply-match" || e.Action == "edit-match") && doEditInSpy)
			{
				// Apply and edit share one path: the logged match value is written into the
				// selected validation item.
				if(!TrySetMatchValueFromMetaInfo(e.MetaInfo))
				{
					MessageService.ShowError(StringParser.Parse("${res:Ranorex.Sharpdevelop.RxLogViewer.FailedToUpdateNewMatchValueErrorMessage}"));
				}
			}
			else if(e.Action == "replace-reference-img")
			{
				// Declining the confirmation ends the handler before any file is opened.
				if(!ConfirmationDialog.Show(

					dialogDontShowId: "UpdateRecordItemConfirmation"
					, titleText: ConfirmationDialog_Resource.UpdateReferenceImageTitle
					, icon: Images.ReplaceImage64
					, headlineText: ConfirmationDialog_Resource.UpdateReferenceImageHeadline
					, messageText: ConfirmationDialog_Resource.UpdateReferenceImageMessage
					, hyperlinkText: string.Empty
					, questionText: ConfirmationDialog_Resource.UpdateReferenceImageQuestion
				))
				{
					return;
				}
				TrySetItemIndexFromMetaInfo(e.MetaInfo);

				ItemRecorder itemRecorder = null;

				string codeFileName;
				FileProjectItem moduleItem;
				TryGetCodeFileAndModuleItem(e, out codeFileName, out moduleItem);
				if(moduleItem != null)
				{
					var resourceItem = moduleItem.Project.FindFileByID(moduleItem.DependentUponID);
					if(resourceItem == null)
						return;
					var recorderViewContent = FileService.OpenFile(resourceItem.FileName) as AbstractViewContentWithRepository;
					if(recorderViewContent != null)
					{
						// A loaded recording selects the record item at once. Otherwise the Loaded
						// handler selects it later, but itemRecorder then stays null here, so the
						// handler returns at the record item check below.
						if(recorderViewContent.IsLoaded)
						{
							isReportError = false;
							TrySetLogLevelFromMetaInfo(e.MetaInfo);
							itemRecorder = RecorderUtil.GetItemRecorderByViewContent(recorderViewContent);
							if(itemRecorder != null)
							{
								itemRecorder.FocusAndSelectRecordingItem(recordItemIndex);
							}
						} else
						{
							recorderViewContent.Loaded += recorderViewContent_Loaded;
						}
					}
				}

				var pathOfLogFile = xmlLogViewer.OpenLogFile;
				var pathOfImageFile = string.Empty;
				// The reference image named by the img key is expected beside the log file: for
				// reports\run.rxlog and img shot.png, the path is reports\shot.png.
				if(e.MetaInfo.TryGetValue("img", out var imageFilename))
					pathOfImageFile = Path.GetDirectoryName(pathOfLogFile) + @"\" + imageFilename;
				else
				{
					MessageService.ShowError(StringParser.Parse("${res:Ranorex.Addins.ReportViewPrimaryViewContent.ImagePathNotExistText}"));
					return;
				}

				if(!File.Exists(pathOfImageFile))
				{
					MessageService.ShowError(StringParser.Parse("${res:Ranorex.Addins.ReportViewPrimaryViewContent.ImageNotFoundText}"));
					return;
				}

				// Only an element record item selected in the recorder can have its image
				// replaced; anything else ends silently.
				var recordItem = itemRecorder?.SelectedObjects?.FirstOrDefault() as ElementRecordItem;
				if(recordItem == null)
					return;

				const ImageSelectionEditorMode neededMode = ImageSelectionEditorMode.EditImage;
				var formResult = new ImageSelectionEditorForm(recordItem, neededMode, pathOfImageFile).ShowDialog();
				if (formResult == DialogResult.OK)
				{
					RxTelemetry.Client.Track(ImageReplaced(neededMode.ToString(), DialogOrigin.Report));
				}

				// Reopens the report so it is shown again after the dialog, whatever the dialog's
				// result.
				FileService.OpenFile(PrimaryFileName); //Force opening report

				if (formResult == DialogResult.OK)
				{
					MessageService.ShowMessage(StringParser.Parse("${res:Ranorex.Addins.ReportViewPrimaryViewContent.ImageReplacedText}"), StringParser.Parse("${res:Ranorex.Addins.ReportViewPrimaryViewContent.ReplaceImgLabel}"));
				}
			}
		}

		/// <summary>
		/// Jumps to the repo item or codeLine the user clicked.
		/// </summary>
		/// <param name="e">The arguments containing the underlying element information.</param>
		/// <returns>Returns <c>true</c> if the action was successful; otherwise <c>false</c>.</returns>
		private bool TryJumpToItem(ExternalLinksClickedEventArgs e)
		{
			HashSet<string> validNames = new HashSet<string>() { "test-case", "testcase", "smart-folder", "smartfolder" };

			// Test case and smart folder entries open in the test suite view by id instead of
			// resolving a module. The type value may hold several space-separated tokens, and any
			// matching token counts.
			if(e.MetaInfo.TryGetValue("type", out var itemType) && itemType.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Any(s => validNames.Contains(s.Trim())))
			{
				return e.MetaInfo.TryGetValue("id", out var idStringValue) && RxTestingUtil.OpenTestSuiteView(idStringValue);
			}

			// recorderViewContent_Loaded also reads these fields, so they are set before any view
			// is opened.
			TrySetRepoItemPathFromMetaInfo(e.MetaInfo);
			TrySetItemIndexFromMetaInfo(e.MetaInfo);
			capturedVarBindings = e.VarBindings;

			string codeFileName;
			FileProjectItem moduleItem;
			TryGetCodeFileAndModuleItem(e, out codeFileName, out moduleItem);
			if(moduleItem == null)
			{
				//open module file, if no module item was found
				return TryOpenSourceFileFromMetaInfo(e.MetaInfo);
			}

			// A module with a DependentUpon link and an index above -1 is treated as a recording,
			// so the jump goes to the record item in its table. Otherwise the logged code line is
			// used.
			if (!string.IsNullOrEmpty(moduleItem.DependentUpon) && recordItemIndex > -1)
			{
				// jump to record item
				var recording = moduleItem.Project.FindFileByID(moduleItem.DependentUponID);
				if (recording == null)
					return false;//Record table (.rxrec) does not exist. The module file should have a dependend_upon attribut to an .rxrec file

				var recorderViewContent = FileService.OpenFile(recording.FileName) as AbstractViewContentWithRepository;
				if(recorderViewContent != null)
				{
					if(recorderViewContent.IsLoaded)
					{
						// isReportError is reset here and set again only if the entry carries a
						// log level.
						isReportError = false;
						TrySetLogLevelFromMetaInfo(e.MetaInfo);
						SetRecorderRepoReportInfos(recordItemIndex, repoItemGuid, repoItemPath, capturedVarBindings, isReportError, recorderViewContent);
					}
					else
					{
						recorderViewContent.Loaded += recorderViewContent_Loaded;
					}
					// Returns true as soon as the recording view exists, even when the selection
					// still waits for its Loaded event.
					return true;
				}
			}
			else // Jump to code line
			{
				string codeLineString;
				if (e.MetaInfo.TryGetValue("codeline", out codeLineString))
				{
					JumpToCodeLineInFile(codeLineString, codeFileName);
					return true;
				}
			}

		return false;
		}

		private bool TrySetLogLevelFromMetaInfo(IDictionary<string, string> metaInfo)
		{
			string metaLevel;
			if (metaInfo.TryGetValue("loglvl", out metaLevel))
			{
				// Only Error and Failure count as errors. A missing level leaves the current flag
				// unchanged and returns false.
				isReportError = metaLevel == "Error" || metaLevel == "Failure";
				return true;
			}
			return false;
		}

		private bool TrySetElementPathFromMetaInfo(IDictionary<string, string> metaInfo)
		{
			// The initial path may be absent and then stays null; EditInSpy parses an empty string
			// in its place.
			metaInfo.TryGetValue("initialitempath", out string initialItemPathString);

			if (metaInfo.TryGetValue("itempath", out string itemPathString))
			{
				EditInSpy(itemPathString, initialItemPathString);
				return true;
			}
			return false;
		}

		private bool TrySetMatchValueFromMetaInfo(IDictionary<string, string> metaInfo)
		{
			// Uses the active recorder view, or else a lookup through RecorderUtil. Each of the
			// three failures below is logged and returned to the caller as false.
			var recorderViewContent = WorkbenchSingleton.Workbench.ActiveViewContent as RecorderPrimaryViewContent ?? RecorderUtil.GetOpenedRecordingViewContent("filename");
			if (recorderViewContent == null)
			{
				LoggingService.Error("Unable to get RecorderPrimaryViewContent");
				return false;
			}

			if (!metaInfo.TryGetValue("matchvalue", out string matchValue))
			{
				LoggingService.Error("Unable to get 'matchvalue' from metaInfo");
				return false;
			}

			var recordItem = ((object[])recorderViewContent.ItemRecorder.SelectedObjects).FirstOrDefault() as ValidationRecordItem;
			if (recordItem == null)
			{
				LoggingService.Error("Unable to get the selected ValidationRecordItem");
				return false;
			}

			// A match value bound to a variable is left untouched, yet the method still returns
			// true.
			if (!recordItem.IsBound(nameof(ValidationRecordItem.MatchValue)))
			{
				recordItem.MatchValue = matchValue;
				recorderViewContent.ItemRecorder.UpdateContent();
			}

			return true;
		}

		private bool TrySetItemIndexFromMetaInfo(IDictionary<string, string> metaInfo)
		{
			// The reset to -1 makes a missing key mean no record item. int.TryParse writes 0 on
			// failure, so an unparsable value selects index 0 and still returns true.
			recordItemIndex = -1;
			metaInfo.TryGetValue("itemindex", out var itemIndex);
			if(itemIndex != null)
			{
				int.TryParse(itemIndex, out recordItemIndex);
				return true;
			}
			return false;
		}

		private bool TrySetIdFromMetaInfo(IDictionary<string, string> metaInfo)
		{
			repoItemGuid = System.Guid.Empty;
			if(metaInfo.TryGetValue("id", out var idStringValue))
			{
				repoItemGuid = new Guid(idStringValue);
				return true;
			}
			return false;
		}

		private bool TrySetRepoItemPathFromMetaInfo(IDictionary<string, string> metaInfo)
		{
			// A present path is made absolute. A missing one becomes an empty parsed path, so the
			// field never keeps a value from an earlier click.
			metaInfo.TryGetValue("path", out var pathStringValue);
			if(pathStringValue != null)
			{
				repoItemPath = RxPath.Parse(pathStringValue);
				repoItemPath.IsAbsolute = true;
				return true;
			}
            repoItemPath = RxPath.Parse("");
            return false;
		}

		private void EditInSpy(string itemPathString, string initialItemPathString) {

			var openedViewContents = new List<AbstractViewContentWithRepository>();
			RepositoryEntry repoItem = null;
			ElementRepository repository = null;
			var itemPath = RxPath.Parse(itemPathString);

			// search in primary & recently opened views for repo item
			foreach(var workbenchSingleton in WorkbenchSingleton.Workbench.PrimaryViewContents.OfType<AbstractViewContentWithRepository>()) {

				// Every open repository-backed view whose repository contains the guid is
				// collected; the first one collected is used below.
				repoItem = workbenchSingleton.Repository[repoItemGuid];
				if(repoItem != null) {
					openedViewContents.Add(workbenchSingleton);
					repository = workbenchSingleton.RepositoryEditor.Repository;
				}				
			}

			// search in .rxrepo files for repo item
			if(repoItem == null) {

				// Fallback when no open view has the item: each project repository file is
				// previewed with TryFindRepoItem without loading it, and only a match is opened.
				// The loop stops at the first repository that contains the item.
				var repoFpis = FpiUtil.FindAllRepoFpis();
				foreach(var repoFpi in repoFpis) {
					if(TryFindRepoItem(repoFpi)) {
						repository = RepositoryUtil.GetOrOpenRepository(repoFpi.FileName);
						repoItem = repository[repoItemGuid];
					}

					if(repoItem != null) {
						var repoViewContent = FileService.OpenFile(repository.FileName, false) as AbstractViewContentWithRepository;						
						if(repoViewContent == null) {
							break;
						}
						openedViewContents.Add(repoViewContent);
						break;
					}
				}
			}

			if(repoItem != null) {
				var repoViewContent = openedViewContents.First();
				FileService.OpenFile(repoViewContent.PrimaryFileName);	// necessary when the repository editor was not visible
				repoViewContent.RepositoryEditor.SelectRepositoryItem(repoViewContent.Repository[repoItem.Id], false);

				// The flag is true when the initial path parses without RxPath variables. The same
				// flag is sent to telemetry and decides whether the logged item path or null is
				// passed to the edit view.
				var hasVars = !RxPath.Parse(initialItemPathString ?? string.Empty).HasVars;
				TrackMaintenanceMode(hasVars);

				// The edit source ties the view, the entry and the repository's variable store
				// together for the Spy edit view.
				var editSource = new EntryEditSource(repoViewContent, repoItem, repository.VariableStore);
				EditInSpyHandler.ShowEditView(editSource, hasVars ? itemPath : null);
			}
		}

		private bool TryFindRepoItem(FileProjectItem repoFpi)
		{
			// An id attribute matches only if it parses as a Guid equal to repoItemGuid, so ids in
			// any other format never match.
			var itemNodeCheckPredicate = new PreviewXmlData.CheckValueHandler(
				(string attributeValue, out string checkedAttributeValue) =>
				{
					if(Guid.TryParse(attributeValue, out var itemGuid)
						&& (itemGuid == repoItemGuid))
					{
						checkedAttributeValue = attributeValue;
						return true;
					}

					checkedAttributeValue = null;
					return false;
				});

			PreviewXmlData[] idXmlArray = new[] {
				new PreviewXmlData(ElementRepository.FolderXmlNodeName, "id", itemNodeCheckPredicate),
				new PreviewXmlData(ElementRepository.ItemXmlNodeName, "id", itemNodeCheckPredicate),
				new PreviewXmlData(ElementRepository.RootFolderXmlNodeName, "id", itemNodeCheckPredicate)
			};

			// Folder, item and root folder nodes are checked; a non-null preview result means some
			// node's id matched.
			var previewResult = XmlTools.PreviewXmlAttribute(repoFpi.FileName, idXmlArray);
			return previewResult != null;
		}

		void recorderViewContent_Loaded(object sender, EventArgs e)
		{
			var recorderViewContent = sender as AbstractViewContentWithRepository;
			if(recorderViewContent != null)
			{
				// The handler unsubscribes itself, so one load completes one pending jump. It
				// reads the fields as they stand when loading finishes, so a click made before
				// then changes what gets selected.
				recorderViewContent.Loaded -= recorderViewContent_Loaded;
				SetRecorderRepoReportInfos(recordItemIndex, repoItemGuid, repoItemPath, capturedVarBindings, isReportError, recorderViewContent);
			}
		}

		static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
		/// <summary>
		/// Created with the content, disposed in Dispose, and null afterwards.
		/// </summary>
		XmlLogViewer xmlLogViewer = new XmlLogViewer();
		IDictionary<string, string> capturedVarBindings;
		Guid repoItemGuid;
		RxPath repoItemPath;
		bool isReportError;
		/// <summary>
		/// -1 means no record item; TryJumpToItem jumps to a recording only when the index is above
		/// -1.
		/// </summary>
		int recordItemIndex = -1;
	}
}
