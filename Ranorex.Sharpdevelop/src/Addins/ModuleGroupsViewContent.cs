/*
 * Hosts a module groups editor control as the view for a module group file, loading and saving the
 * file through the control. The control is kept read-only while the debugger runs. Editor changes
 * refresh the test module browser and copy the control's dirty flag onto the opened file.
 */
using System;
using System.IO;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Debugging;
using Ranorex.Controls;
using Ranorex.Core.Testing;
using Ranorex.Sharpdevelop;

namespace Ranorex.Addins
{
	/// <summary>
	/// Primary ViewContent for module group files: the module groups editor.
	/// </summary>
	sealed class ModuleGroupsViewContent : RxTestingViewContent
	{
		readonly ModuleGroupsEditor control = new ModuleGroupsEditor();

		public ModuleGroupsViewContent(OpenedFile primaryFile) : base(primaryFile)
		{
			TabPageText = "Module groups";

			control.ModuleGroupsEditorChanged += ModuleGroupsEditor_Changed;
		}

		public override TestingTreeView TreeView
		{
			get { return control.TvModuleGroups; }
		}

		public override object Control
		{
			get { return control; }
		}

		public ModuleGroupTable ModuleGroupTable
		{
			get { return control.ModuleGroupTable; }
		}

		public override void Load(OpenedFile file, Stream stream)
		{
			// Nothing is loaded, and base.Load is skipped, when the file is missing on disk and
			// the stream is null or unreadable.
			if (!File.Exists(file.FileName) && (stream == null || !stream.CanRead))
				return;

			control.LoadFromFile(file.FileName, stream);
			// A view opened during a debug session starts read-only. DebugStopped later restores
			// the view's own IsReadOnly flag.
			control.IsReadOnly = IsReadOnly || DebuggerService.CurrentDebugger.IsDebugging;
			RxTestingUtil.UpdateTestModuleNames(ModuleGroupTable);
			ObjectModel = ModuleGroupTable;

			base.Load(file, stream);
		}

		public override void Save(OpenedFile file, Stream stream)
		{
			// The file name is updated first so the table matches the file being written.
			ModuleGroupTable.FileName = file.FileName;
			control.SaveToFile(stream, false);
		}

		protected override void OnDebuggerService_DebugStarted(object sender, EventArgs e)
		{
			control.IsReadOnly = true;
		}

		protected override void OnDebuggerService_DebugStopped(object sender, EventArgs e)
		{
			control.IsReadOnly = IsReadOnly;
		}

		public override void Dispose()
		{
			// The change handler is detached before the base and the control are disposed.
			control.ModuleGroupsEditorChanged -= ModuleGroupsEditor_Changed;
			base.Dispose();
			control.Dispose();
		}

		void ModuleGroupsEditor_Changed(object sender, EventArgs e)
		{
			// The browser refresh is skipped when no test module browser exists, but the dirty
			// flag is still copied.
			if (SharpDevelopHelper.TestModuleBrowser != null)
				RxTestingUtil.RefreshModuleGroups(SharpDevelopHelper.TestModuleBrowser, null, true);
			PrimaryFile.IsDirty = control.IsDirty;
		}
	}
}
