/*
 * Hosts a Ranorex item recorder and a repository editor side by side in a split container inside
 * the SharpDevelop workbench. It wires the recorder's menu items and events to workbench pads, the
 * spy view and code navigation. The constructor links the editor to the recorder before
 * subscribing handlers, and selection changes reach the spy view asynchronously when syncing is
 * configured. "View code" tries, in order, the selected user-code method, the selected item's
 * place in the recording's Run method, a generated Init method, and then opening the related code
 * files. Disposal releases designer components, then unhooks and drops the recorder and editor.
 */
using System;
using System.IO;
using Ranorex.Controls;
using Ranorex.Controls.Infrastructure;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Core;
using Ranorex.Core.Recorder;
using Ranorex.Sharpdevelop;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Refactoring;
using Ranorex.Core.Repository;
using RepositoryEditor = Ranorex.Controls.RepositoryEditor;
using ItemRecorder = Ranorex.Controls.ItemRecorder;

namespace Ranorex.Addins {
	public class RecorderControl : System.Windows.Forms.UserControl {
		
		#region Attributes
		private System.ComponentModel.IContainer components;
		public ItemRecorder itemRecorder;
		public RepositoryEditor repositoryEditor;
		private System.Windows.Forms.SplitContainer splitContainer;
		#endregion
		
		#region Constructor
		public RecorderControl() {
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();

			// Plugins are loaded only when none are loaded yet, so creating further controls does
			// not load them again.
			if(PluginManager.Instance.LoadedPlugins.Count < 1)
			{
				PluginManager.Instance.LoadDefaultPlugins();
			}

		    itemRecorder.HostWindowProvider = HostWindowService.Instance;
		    itemRecorder.UseFileWatching = false;

		    // The designer leaves RepositoryEditor null, so this assignment must come before every
		    // later line that reaches the editor through itemRecorder.RepositoryEditor.
		    itemRecorder.RepositoryEditor = repositoryEditor;
			itemRecorder.ShowNewOpenSave = false;
			itemRecorder.RepositoryEditor.ShowInternExternButton = true;
			
			itemRecorder.HostMode = HostMode.StudioWithProject;
			itemRecorder.RepositoryEditor.UseLinkRepoExtern = true;
			
			#region ItemRecorder Event-Handler
			
	   		itemRecorder.SelectedItemsChanged += itemRecorder_SelectedItemsChanged;
            itemRecorder.ShowPropertiesMenuItem.Click += itemRecorder_OpenStudioPropertyGrid;
			itemRecorder.RepositoryEditor.ShowPropertiesMenuItem.Click  += itemRecorder_OpenStudioPropertyGrid;
			itemRecorder.ViewCode += ViewCodeRecorder_Click;
			itemRecorder.FindTestModuleReferencesMenuItem.Click += FindTestModuleReferencesMenuItem_Click;
			itemRecorder.RecordingStarted += itemRecorder_RecordingStarted;
			itemRecorder.RecordingStopped += itemRecorder_RecordingStopped;
			itemRecorder.RecordingNameChanged += itemRecorder_RecordingNameChanged;
			#endregion
			
			#region WinFormsThemeManager
			WinFormsThemeManager.Apply(splitContainer, true);
			#endregion
			// When the repository editor's selection changes while it holds focus, the recorder
			// ends any item edit in progress.
			repositoryEditor.SelectionChanged += (s, e) => { DeselectRecordItemIfRepoEditorActive(); };

		}
		#endregion
		
		#region Properties
		public RecordTable CurrentRecordTable
		{
			get { return itemRecorder.CurrentRecordTable; }
		}
		#endregion
		
		#region Private Methods
		/// <summary>
		/// The handler is static and shared by both Properties menu items, so Cleanup can remove
		/// the same delegate from each.
		/// </summary>
		static void itemRecorder_OpenStudioPropertyGrid(object sender, EventArgs e)
		{
			WorkbenchSingleton.Workbench.WorkbenchLayout.ActivatePad(WorkbenchSingleton.Workbench.GetPad(typeof(PropertyPad)));
		}
		
		/// <summary>
		/// This undoes the workbench minimizing done when recording started.
		/// </summary>
		static void itemRecorder_RecordingStopped(object sender, EventArgs e)
		{
			SharpDevelopHelper.ShowWorkbenchAsync();
		}
		
		private void DeselectRecordItemIfRepoEditorActive()
		{
			// Nothing is done while the recorder cannot take focus.
			if (!itemRecorder.CanFocus)
				return;
			if (repositoryEditor.ContainsFocus)
				itemRecorder.EndEditItem();
		}
		
		/// <summary>
		/// Dispose calls this on both the disposing and the finalizer paths. Because itemRecorder
		/// is set to null at the end, a second call does nothing. The menu handlers are removed
		/// only when an editor is still attached.
		/// </summary>
		void Cleanup()
		{
			if (itemRecorder != null) {
				itemRecorder.HostWindowProvider = null;
				if (itemRecorder.RepositoryEditor != null) {
					itemRecorder.ShowPropertiesMenuItem.Click -= itemRecorder_OpenStudioPropertyGrid;
					itemRecorder.RepositoryEditor.ShowPropertiesMenuItem.Click -= itemRecorder_OpenStudioPropertyGrid;
					itemRecorder.Dispose();
					itemRecorder.RepositoryEditor = null;
				}
				itemRecorder = null;
				repositoryEditor = null;
				splitContainer = null;
			}
		}
		
		/// <summary>
		/// This runs later on the UI thread, so disposal and spy visibility are checked again. Only
		/// the first selected item is used. The spy view and path editor are rewritten only when
		/// the element actually differs.
		/// </summary>
		void HandleSelectedAsynch(ItemRecorder.RecordItemEventArgs e) {
			if (Disposing || IsDisposed || !SpyService.MainViewVisible) return;

			ElementInfo info = (e.items[0] as ElementRecordItem)?.Info;
			if (info != null) {
				RepositoryItem item = itemRecorder.CurrentRepository[info.Id] as RepositoryItem;
				if (item?.LiveElement != null) {
					var spyControl = SpyService.GetMainView();
					if (spyControl.CurrentElement != item.LiveElement) {
						spyControl.CurrentElement = item.LiveElement;
						SpyService.RxPathEditor.Text = item.AbsolutePath.ToString();
						SpyService.RxPathEditor.ScrollToEnd();
					}
				}
			}
		}
		
		private void itemRecorder_SelectedItemsChanged(object sender, ItemRecorder.RecordItemEventArgs e) {
			if (!Configuration.Current.Tools.SyncRepoSelectionWithSpy ||
			    !SpyService.MainViewVisible || SpyService.RxPathEditor.EditMode) {
				return;
			}

            // Empty and multiple selections are not mirrored to the spy.
            if (e.items.Count == 1)
			{
                WorkbenchSingleton.SafeThreadAsyncCall(HandleSelectedAsynch, e);
            }
		}
		
		/// <summary>
		/// This returns null when there is no method info or no open recording. The user-code cache
		/// is entered for the recording file only for this lookup.
		/// </summary>
		private IMethod GetUserCodeMethod(UserCodeMethodInfo methodInfo)
		{
			if(methodInfo == null || CurrentRecordTable == null) return null;
			using(var cache = UserCodeCacheContext.Enter(CurrentRecordTable.FileName)) {
				return cache?.GetMethod(methodInfo);
			}
		}

		private bool JumpToUserCodeMethodDefinition(UserCodeMethodInfo methodInfo){
			IMethod member = GetUserCodeMethod(methodInfo);
			// The result is true only when the method resolves and the jump returns an editor.
			return member != null && FindReferencesAndRenameHelper.JumpToDefinition(member) != null;
		}

		private void FindTestModuleReferencesMenuItem_Click(object sender, EventArgs e)
		{
			var uncsl = itemRecorder.CurrentlySelectedRecordItem as UserCodeRecordItem;
			if(uncsl != null && uncsl.MethodInfo != null) {
				RxTestingUtil.FindTestModuleReferences(GetUserCodeMethod(uncsl.MethodInfo));
			}
		}

		private void ViewCodeRecorder_Click(object sender, EventArgs e)
		{
			RecordItem currentlySelectedRecordItem = itemRecorder.CurrentlySelectedRecordItem;

			UserCodeRecordItem uncsl = currentlySelectedRecordItem as UserCodeRecordItem;

			bool jumped = (uncsl != null && uncsl.MethodInfo != null &&
				JumpToUserCodeMethodDefinition(uncsl.MethodInfo));
			
			// Items that are not user code jump to their own block inside the recording's
			// generated code.
			if (uncsl == null && currentlySelectedRecordItem != null && !jumped) {
				jumped = JumpToRecItemCode(currentlySelectedRecordItem);
			}

			RecordTable recTable = itemRecorder.CurrentRecordTable;
			// If nothing has jumped yet, it falls back to a parameterless void Init in the
			// recording's generated class.
			if (!jumped && !JumpToUserCodeMethodDefinition(new UserCodeMethodInfo(
				"Init", recTable.GeneratedCodeNamespace, recTable.GeneratedCodeClassName,
				typeof(void),new System.Collections.Generic.List<Argument>()))) {
				// if that didn't work, open the file(s)
				ProjectUtil.OpenRelatedCodeFiles(itemRecorder.CurrentRecordTable.FileName);
			}
		}

		/// <summary>
		/// The code file counts as valid only if it parses without errors into exactly one class. A
		/// Run method must then exist in that class, otherwise the result is false.
		/// </summary>
		bool JumpToRecItemCode(RecordItem recordItem)
		{
			if(recordItem == null) throw new ArgumentNullException("recordItem");

			RecordTable recordingTable = itemRecorder.CurrentRecordTable;
			FileProjectItem tableFpi = ProjectService.FindFile(recordingTable.FileName);
			if(tableFpi == null)
				return false;

			FileProjectItem recordingCodeFpi = RecorderUtil.GetRecordingCodeFpi(tableFpi);
			ICompilationUnit cu = null;
			IMethod method = null;
			if(recordingCodeFpi != null) {
				ParseInformation parseInfo = ParserService.GetParseInformation(recordingCodeFpi.FileName);
				if(parseInfo != null)
					cu = parseInfo.CompilationUnit;

				//Validate parse info. If something failed show the code view
				if(cu != null && cu.ErrorsDuringCompile == false && cu.Classes.Count == 1) {
					foreach(IMethod m in cu.Classes[0].Methods)
					{
						//there exist just one method with name Run, recording template expect it
						if(m.Name == "Run") {
							method = m;
							break;
						}
					}
				}
				
				if(method != null) {
					// A character counter starting at 1 bounds the first scan by the text length.
					const int Begin = 1;
					string text = CodeGenUtil.GetTextContent(recordingCodeFpi.FileName);
					#region Helper stuff to parse token
					int state = Begin, curLine = 1;
					StringReader tokenStream = new StringReader(text);
					int text_length = text.Length;
					
					
					// The text is consumed one character at a time, counting newlines, until the
					// reader sits at the start of the method's first line.
					while(state++ < text_length && curLine < method.Region.BeginLine) {
						if(tokenStream.Read() == '\n')
							curLine ++;
					}
					#endregion
					
					// A missing item gives 0, which stops at the first blank line.
					int itemNumber = recordingTable.RecordedItems.IndexOf(recordItem) + 1;	// index is 0-based
					int endOutlineLine = method.BodyRegion.EndLine;
					
					int paraCount = 0;
					// Each blank line in the body marks an item block. For item index 2,
					// itemNumber is 3; the old paraCount values 0, 1 and 2 do not match, so the
					// loop breaks on the fourth blank line. curLine then names the line after it.
					while(state < text_length && curLine < endOutlineLine) {
						string curToken = tokenStream.ReadLine();
						curLine ++;
						if(curToken.Trim() == "") {
							if(paraCount++ == itemNumber) {
								break;
							}
						}
					}
					// When the item has a comment, the target moves one line further down.
					curLine = string.IsNullOrEmpty(recordItem.Comment) ? curLine : curLine + 1;
					
					
					#region jump to line
					FileService.JumpToFilePosition(recordingCodeFpi.FileName, curLine, 0);
					return true;
				}
				
				#endregion
				
			}
			return false;
		}
		
		private void itemRecorder_RecordingNameChanged(object sender, EventArgs e)
		{
			this.Text = "Ranorex Recorder - " + itemRecorder.RecordingName;
		}
		
		private void itemRecorder_RecordingStarted(object sender, EventArgs e)
		{
			// The workbench is minimized only when desktop recording is enabled, presumably to
			// keep it out of the recorded screen.
			if(!itemRecorder.Recorder.DesktopRecordingDisabled)
			   WorkbenchSingleton.Workbench.MainWindow.WindowState = System.Windows.WindowState.Minimized;
		}
		#endregion
		
		#region Controls
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			
			// Cleanup runs whatever the value of disposing, after the designer components.
			Cleanup();
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecorderControl));
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.repositoryEditor = new Ranorex.Controls.RepositoryEditor();
            this.itemRecorder = new Ranorex.Controls.ItemRecorder();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            resources.ApplyResources(this.splitContainer, "splitContainer");
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.itemRecorder);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.repositoryEditor);
            // 
            // repositoryEditor
            // 
            this.repositoryEditor.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.repositoryEditor, "repositoryEditor");
            this.repositoryEditor.HostMode = Ranorex.Controls.HostMode.StudioWithProject;
            this.repositoryEditor.InstantTrackingEnabled = false;
            this.repositoryEditor.IsDetailGridVisible = false;
            this.repositoryEditor.IsReadOnly = false;
            this.repositoryEditor.Name = "repositoryEditor";
            this.repositoryEditor.ShowAddItems = true;
            this.repositoryEditor.ShowLoad = false;
            this.repositoryEditor.ShowSave = false;
            this.repositoryEditor.ShowToolStripButtonTrack = true;
            this.repositoryEditor.UseLinkRepoExtern = false;
            // 
            // itemRecorder
            // 
            this.itemRecorder.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.itemRecorder, "itemRecorder");
            this.itemRecorder.HostMode = Ranorex.Controls.HostMode.StudioWithProject;
            this.itemRecorder.IsReadOnly = false;
            this.itemRecorder.Name = "itemRecorder";
            this.itemRecorder.RecordReplayEnabled = true;
            this.itemRecorder.RepositoryEditor = null;
            this.itemRecorder.ShowConfig = true;
            this.itemRecorder.ShowNewOpenSave = true;
            this.itemRecorder.UseFileWatching = false;
            // 
            // RecorderControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.AutoScroll = false;
            this.Controls.Add(this.splitContainer);
            this.Name = "RecorderControl";
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
	}
}
