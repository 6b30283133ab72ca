/*
 * Collects static helpers for the SharpDevelop workbench. They find pads, Windows Forms controls
 * and WPF visual elements by type, restore and focus the main window, turn code references into
 * search result entries, and mirror the solution file to a copy with the .sln extension. Work that
 * touches the workbench UI goes through WorkbenchSingleton.SafeThreadCall or SafeThreadAsyncCall,
 * so it runs on the workbench thread. The Forms control searches share FindControlsRecursive.
 * Search results are built with the AddMatchResult overloads and then passed to ShowSearchResults,
 * which brings the main window forward before showing them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Rendering;
using ICSharpCode.Core;
using ICSharpCode.NRefactory;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Editor;
using ICSharpCode.SharpDevelop.Editor.AvalonEdit;
using ICSharpCode.SharpDevelop.Editor.Search;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop.Refactoring;
using ICSharpCode.SharpDevelop.SourceControl;
using Ranorex.Addins;
using Ranorex.Core;
using Ranorex.Core.WinApi;
using Ranorex.Libs;
using Ranorex.Libs.Domain;

namespace Ranorex.Sharpdevelop
{
	public static class SharpDevelopHelper
	{
		/// <summary>
		/// reads the properties icon file
		/// </summary>
		public static readonly Bitmap PropertiesIcon = IconService.GetBitmap("Variable16");

		/// <summary>
		/// Gets or sets the test module browser.
		/// </summary>
		/// <value>The test module browser.</value>
		public static Controls.TestModuleBrowser TestModuleBrowser { get; set; } = null;

		/// <summary>
		/// Looks up the module browser pad on the workbench thread. The result is null when the pad
		/// is not registered, its content is not created yet, or its control is not an
		/// RxModuleBrowser.
		/// </summary>
		public static RxModuleBrowser RxModuleBrowser
		{
			get
			{
				RxModuleBrowser moduleBrowser = null;

				// The synchronous SafeThreadCall is needed because the lambda assigns
				// moduleBrowser, and the getter reads it right after the call returns.
				WorkbenchSingleton.SafeThreadCall( () =>
				{
					PadDescriptor pad = WorkbenchSingleton.Workbench.GetPad(typeof (RxModuleBrowserPad));
					if(null != pad && null != pad.PadContent)
						moduleBrowser = pad.PadContent.Control as RxModuleBrowser;

				});
				return moduleBrowser;
			}
		}

		/// <summary>
		/// Only queues the call on the workbench thread and returns at once, without waiting for
		/// the window to come forward.
		/// </summary>
		public static void ShowWorkbenchAsync() {
			WorkbenchSingleton.SafeThreadAsyncCall(ShowWorkbenchInternal);
		}

		public static string RenameFileExtension(string fileName, string fileSuffix, String extension)
		{
			// Builds directory, base name, suffix and new extension. For example, "C:\a\b.x" with
			// suffix "_2" and ".sln" gives "C:\a\b_2.sln". A null suffix is treated as empty.
			string format = "{0}\\{1}{2}{3}";
			object[]  parameters = new object[]
			{
					Path.GetDirectoryName(fileName),
					Path.GetFileNameWithoutExtension(fileName),
					fileSuffix ?? String.Empty,
					extension
			};

			return String.Format(format, parameters);
		}

		/// <summary>
		/// A control that matches is added and its children are not searched. A control that does
		/// not match is searched below. The match uses IsInstanceOfType, so base classes and
		/// interfaces also match.
		/// </summary>
		public static IList<Control> FindControlsByType(Type type, Control.ControlCollection collection)
		{
			IList<Control> list = new List<Control>();
			foreach (Control control in collection)
			{
				if (type.IsInstanceOfType(control))
				{
					list.Add(control);
					continue;
				}
				FindControlsRecursive(control, type, ref list);
			}
			return list;
		}

		/// <summary>
		/// Checks whether the given file is a snapshot file.
		/// </summary>
		public static bool IsSnapshotFile(string fileName)
		{
			// fail-save for null or empty file names
			if (string.IsNullOrEmpty(fileName))
				return false;

			// The configured extension gets a leading dot and is compared ignoring case, so a name
			// whose extension differs only in letter case still counts as a snapshot.
			return Path.GetExtension(fileName).Equals("." + FileExtensions.SnapshotExtension, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Retrieves the currently active <see cref="ITextEditor"/> control. Equal to <see cref="GetTextEditorControl"/>(WorkbenchSingleton.Workbench.ActiveWorkbenchWindow).
		/// </summary>
		public static ITextEditor GetCurrentTextEditorControl()
		{
			return GetTextEditorControl(WorkbenchSingleton.Workbench.ActiveWorkbenchWindow);
		}

		/// <summary>
		/// Retrieves the active <see cref="ITextEditor"/> control of the given workbench window.
		/// </summary>
		public static ITextEditor GetTextEditorControl(IWorkbenchWindow workbenchWindow)
		{
			// Returns null when there is no window or when the active view content does not
			// provide a text editor.
			if (workbenchWindow != null)
			{
				ITextEditorProvider textEditorProvider = workbenchWindow.ActiveViewContent as ITextEditorProvider;
				if (textEditorProvider != null)
				{
					return textEditorProvider.TextEditor;
				}
			}
			return null;
		}

		/// <summary>
		/// Retrieves the <see cref="PropertyGrid"/> control of the properties pad.
		/// </summary>
		public static System.Windows.Forms.PropertyGrid GetPropertyGrid()
		{
			return ICSharpCode.SharpDevelop.Gui.PropertyPad.Grid;
		}

		public static String GetAlvoViaDir()
		{
			// The folder is resolved under the application's bin path and is not checked for
			// existence.
			return Path.Combine(FileUtility.ApplicationBinPath, "AddIns\\Misc\\AlvoVia");
		}

		public static String AddOrGetReportsDir(IProject project)
		{
			// Creates the Reports folder under the project directory when it is missing. The path
			// is returned either way.
			String res = Path.Combine(project.Directory, "Reports");
			if (!Directory.Exists(res))
				Directory.CreateDirectory(res);
			return res;
		}

		public static IPadContent OpenStudioPadByType(Type padType)
		{
			PadDescriptor pad = WorkbenchSingleton.Workbench.GetPad(padType);

			// The pad is activated only when it is not visible yet. It is brought to front in both
			// cases.
			if(!WorkbenchSingleton.Workbench.WorkbenchLayout.IsVisible(pad))
				WorkbenchSingleton.Workbench.WorkbenchLayout.ActivatePad(pad);

			pad.BringPadToFront();

			return pad.PadContent;
		}

		#region package private methods

		/// <summary>
		/// Derives the old and new .sln names from the source and target paths of the rename, using
		/// the same suffix. The file is moved only if the old .sln exists. Any exception is logged
		/// and not rethrown.
		/// </summary>
		internal static void RenamedRxSlnToSln(FileRenameEventArgs e, String fileSuffix)
		{
			try
			{
				// create *.sln file names from Ranorex
				String oldSlnFile = RenameFileExtension(e.SourceFile, fileSuffix, ".sln");
				String newSlnFile = RenameFileExtension(e.TargetFile, fileSuffix, ".sln");

				// rename *.sln file itself
				if (File.Exists(oldSlnFile))
					File.Move(oldSlnFile, newSlnFile);
			}
			catch (Exception ex)
			{
				LoggingService.Error("Cannot rename the *.sln file.", ex);
			}
		}

		/// <summary>
		/// Does nothing when no solution is open. A failure is reported to the user as a warning
		/// instead of propagating.
		/// </summary>
		internal static void CopyRxSlnToSln()
		{
			Solution solution = ProjectService.OpenSolution;
			if (null != solution)
			{
				try
				{
					CopyRxSlnToSln(solution.FileName, null);
				}
				catch (Exception ex)
				{
					MessageService.ShowWarning("Unable to save the solution in the Visual Studio format. " + ExceptionHelper.GetExceptionFullMessage(ex), "");
				}
			}
		}

		/// <summary>
		/// Generic way to find an element of the given type in the visual tree below the given object
		/// </summary>
		internal static DependencyObject FindInVisualTreeDown(DependencyObject obj, Type type)
		{
			// Searches depth-first, checking each node before its children. A node matches only if
			// its runtime type equals the given type exactly, so derived types are not found.
			if (null != obj)
			{
				if (obj.GetType() == type)
				{
					return obj;
				}

				for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
				{
					DependencyObject child = FindInVisualTreeDown(VisualTreeHelper.GetChild(obj, i), type);
					if (null != child)
					{
						return child;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Finds the first control of a given type rooted at the given control.
		/// </summary>
		internal static Control FindControlByType(Type type, Control rootControl)
		{
			// Returns the first match in the depth-first order of FindControlsByType, or null when
			// there is none.
			IList<Control> list = FindControlsByType(type, rootControl);
			return list.Count>0 ? list[0] : null;
		}

		/// <summary>
		/// Finds all controls of a given type rooted at the given control.
		/// </summary>
		internal static IList<Control> FindControlsByType(Type type, Control rootControl)
		{
			IList<Control> list = new List<Control>();
			// When the root itself matches, it is returned alone and its children are not
			// searched.
			if (type.IsInstanceOfType(rootControl))
			{
				return new List<Control> {rootControl};
			}
			FindControlsRecursive(rootControl, type, ref list);
			return (list.Count<=0) ? new List<Control>() : list;
		}

		/// <summary>
		/// Find IEntriesSelectable control for control.
		/// </summary>
		internal static global::Ranorex.Controls.IEntriesSelectable GetEntriesSelectableControl(object control)
		{
            // Beware: There exist both, a Forms-based IEntriesSelectable and a WPF-based
            // version of ths interface in Ranorex.Controls
            var entriesSelectable = control as Controls.IEntriesSelectable;
			// Falls back in three steps: a direct cast, a search through the Forms child controls,
			// and then a search of the WPF visual tree.
			if (null == entriesSelectable && control is Control)
			{
				var controls = FindControlsByType(typeof(Controls.IEntriesSelectable), ((Control)control).Controls);
				if (controls.Count>0)
	            {
	                entriesSelectable = (Controls.IEntriesSelectable) controls[0];
	            }
			}
			if (null == entriesSelectable)
			{
                entriesSelectable =
                    (Controls.IEntriesSelectable) FindInVisualTreeDown(control as DependencyObject, typeof(Controls.IEntriesSelectable));
			}
			return entriesSelectable;
		}

		internal static void AddMatchResult(List<SearchResultMatch> results, String displayText, int line, String fileName)
		{
			var result = new SimpleSearchResultMatch(new FileName(fileName), new ICSharpCode.NRefactory.Location(1, line + 1), 1, displayText);
			results.Add(result);
		}

		internal static void AddMatchResults(List<Reference> codeRefs, List<SearchResultMatch> matchResults)
		{
			foreach(Reference reference in codeRefs)
			{
				AddMatchResult(reference, matchResults);
			}
		}

		internal static void AddMatchResult(Reference reference, List<SearchResultMatch> matchResults)
		{
			FileName fileName = new FileName(reference.FileName);

			// Loads the file's content through the parser service and wraps it in a TextDocument,
			// so the offset can be converted to line and column and the snippet can be
			// highlighted.
			ITextBuffer content = ParserService.GetParseableFileContent(reference.FileName);
			TextDocument document = new TextDocument(DocumentUtilitites.GetTextSource(content));

			FileName fName = new FileName(reference.FileName);
			ISyntaxHighlighter highlighter = EditorControlService.Instance.CreateHighlighter(new AvalonEditDocumentAdapter(document, null), fName);

			ICSharpCode.NRefactory.Location start = document.GetLocation(reference.Offset).ToLocation();
			// The end location comes from offset plus length. For example, offset 10 and length 5
			// span from offset 10 to offset 15.
			ICSharpCode.NRefactory.Location end = document.GetLocation(reference.Offset + reference.Length).ToLocation();
			HighlightedInlineBuilder inlineBuilder = SearchResultsPad.CreateInlineBuilder(start, end, document, highlighter);

			// Without a highlighter for the file type, the match gets no default text color.
			HighlightingColor defaultTextColor = highlighter != null ? highlighter.DefaultTextColor : null;

			var match = new SearchResultMatch(fName, start, end, reference.Offset, reference.Length, inlineBuilder, defaultTextColor);
			matchResults.Add(match);
		}

		internal static void ShowSearchResults(List<SearchResultMatch> foundRefs, string name)
		{
			WorkbenchSingleton.SafeThreadAsyncCall( () =>
			{
				ShowWorkbenchInternal();
				string pattern = StringParser.Parse("${res:SharpDevelop.Refactoring.ReferencesTo}", new StringTagPair ("Name", name ));
				// The group-by-file setting is stored before the results are shown, so they are
				// displayed grouped by file.
				PropertyService.Set("SearchAndReplace.GroupResultsByFile", true);
				SearchResultsPad.Instance.ShowSearchResults(pattern, foundRefs);
				SearchResultsPad.Instance.BringToFront();
			});
		}

		#endregion

		#region static helper methods

		private static void ShowWorkbenchInternal()
		{
            // Acts only when the workbench is loaded and the main window is not focused. A
            // minimized window is restored first, then the window is brought to the foreground and
            // activated.
            if (WorkbenchSingleton.WorkBenchLoaded && !WorkbenchSingleton.MainWindow.IsFocused)
			{
                if (WorkbenchSingleton.MainWindow.WindowState == WindowState.Minimized)
				{
					Win32.ShowWindow(WorkbenchSingleton.MainWin32Window.Handle, Win32.ShowWindowCommand.SW_RESTORE);
				}

				Win32.BringToForeground(WorkbenchSingleton.MainWin32Window.Handle);
				WorkbenchSingleton.MainWindow.Activate();
			}
		}

		private static void CopyRxSlnToSln(string solutionFileName, string fileSuffix)
		{
			// A solution with the configured solution extension is copied over a .sln file with
			// the same base name and suffix in the same folder. Both files are first passed to
			// TryMakeSaveable. A file that is already .sln is only made saveable, and any other
			// extension is left alone.
			if (("." + FileExtensions.SolutionExtension).Equals(Path.GetExtension(solutionFileName), StringComparison.OrdinalIgnoreCase))
			{
				String sln = SharpDevelopHelper.RenameFileExtension(solutionFileName, fileSuffix, ".sln");

				SourceControlUtil.TryMakeSaveable(solutionFileName);
				SourceControlUtil.TryMakeSaveable(sln, true);
				File.Copy(solutionFileName, sln, true);
			}
			else if (Path.GetExtension(solutionFileName) == ".sln")
			{
				SourceControlUtil.TryMakeSaveable(solutionFileName);
			}
		}

		static void FindControlsRecursive(Control root, Type type, ref IList<Control> list)
		{
			// Adds matches to the shared list and does not descend into a matched control.
			// Non-matching controls are searched further only when HasChildren is set.
			if ( 0 == root.Controls.Count)
			{
				return;
			}

			foreach (Control control in root.Controls)
			{
				if (type.IsInstanceOfType(control))
					list.Add(control);
				else if (control.HasChildren)
					FindControlsRecursive(control, type, ref list);
			}
		}

		#endregion
	}
}
