/*
 * Handles the add-test-variable command for the active text editor. When the edited code file
 * depends on a recording project item, the command opens the test-variable dialog for that
 * recording. Otherwise it asks for a name and value and inserts a backing field plus a
 * TestVariable-attributed property as an AvalonEdit snippet. GetParentRecordingFileName serves
 * both Run and the static HasRecordingAsParent property and finds the parent through the file's
 * DependentUponID. The snippet's name and value elements come back through out parameters, so
 * InsertVariableIntoCode can fill them from the dialog before inserting.
 */
using System;
using System.Windows.Forms;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Snippets;
using ICSharpCode.Core;
using ICSharpCode.Core.Presentation;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Editor;
using ICSharpCode.SharpDevelop.Gui;
using Ranorex.Controls;
using Ranorex.Core;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.NRefactory;
using ProjectItem = ICSharpCode.SharpDevelop.Project.ProjectItem;
using TextLocation = ICSharpCode.SharpDevelop.Dom.TextLocation;
using System.Windows.Controls;
using System.Windows;
using Ranorex.Libs;
using Ranorex.Libs.Domain;
using Ranorex.Common.Extensions;
using NLog;

namespace Ranorex.Addins
{
	using Sharpdevelop;

	internal sealed class AddTestVariableToUserModule : AbstractCommand
	{
		const string VariableString = "MyTestVariable";
		const string ValueString = "\"Default value\"";

		/// <summary>
		/// Kept as a field so the dialog's entered name and value can be read after ShowDialog
		/// returns OK.
		/// </summary>
		AddVariableForm addVariableForm;

		/// <summary>
		/// True when the active editor's file depends on a recording item; false when there is no
		/// editor, no project item or no recording parent.
		/// </summary>
		internal static bool HasRecordingAsParent
		{
			get
			{
				return GetParentRecordingFileName() != null;
			}
		}

		/// <summary>
		/// Returns without action when no text editor is active. The recording check runs first, so
		/// a code file belonging to a recording goes to the recording's dialog and never gets a
		/// snippet inserted directly.
		/// </summary>
		public override void Run()
		{
			var control = SharpDevelopHelper.GetTextEditorControl(WorkbenchSingleton.Workbench.ActiveWorkbenchWindow);
			if (control == null)
			{
				return;
			}

			var recFileName = GetParentRecordingFileName(control);
			if (recFileName != null)
			{
				RxTestingUtil.OpenTestVariableDialog(recFileName);
			}
			else
			{
				InsertVariableIntoCode(control);
			}
		}

		/// <summary>
		/// Overload for callers without an editor at hand; gives null when no text editor is
		/// active.
		/// </summary>
		private static string GetParentRecordingFileName()
		{
			var control = SharpDevelopHelper.GetTextEditorControl(WorkbenchSingleton.Workbench.ActiveWorkbenchWindow);
			if (control == null)
			{
				return null;
			}

			return GetParentRecordingFileName(control);
		}

		private static string GetParentRecordingFileName(ITextEditor control)
		{
			// A file outside every open project has no item, and so no parent recording.
			var item = ProjectService.FindFile(control.FileName);

			if (item == null)
			{
				return null;
			}

			// The parent is the item this file is marked as dependent upon; a parent that exists
			// but is not a recording still yields null.
			var parentItem = ProjectService.FindFileByID(item.DependentUponID);
			if (parentItem == null || !parentItem.IsRecording)
			{
				return null;
			}

			return parentItem.FileName;
		}

		/// <summary>
		/// Builds a C# or VB.NET snippet with a backing field _Name set to the value and a public
		/// string property that reads and writes it, marked with a TestVariable attribute that
		/// carries a GUID. The name element appears several times through SnippetBoundElement, so
		/// setting its Text once updates every copy: name Url and value "x" give field _Url = "x"
		/// and property Url.
		/// </summary>
		private static Snippet GetTestVariableSnippet(string fileName, CodeGenLanguage language, out SnippetReplaceableTextElement variableNameElement, out SnippetReplaceableTextElement valueElement)
		{
			variableNameElement = new SnippetReplaceableTextElement() { Text = "NewVariable" };
			valueElement = new SnippetReplaceableTextElement() { Text = "Default value" };
			// A new GUID per call gives each inserted variable its own attribute identifier.
			var guidElement = new SnippetReplaceableTextElement() { Text = Guid.NewGuid().ToString() };

			// Any language other than C# takes the VB.NET branch.
			if (language == CodeGenLanguage.CSharp)
			{
				var snippet = new Snippet();
				// The leading newline starts the field on its own line instead of joining the text
				// at the caret.
				snippet.Elements.Add(new SnippetTextElement() { Text = Environment.NewLine + "string _" });
				snippet.Elements.Add(new SnippetBoundElement() { TargetElement = variableNameElement });
				snippet.Elements.Add(new SnippetTextElement() { Text = " = " });
				snippet.Elements.Add(new SnippetBoundElement() { TargetElement = valueElement });
				snippet.Elements.Add(new SnippetTextElement() { Text = ";" + Environment.NewLine });
				snippet.Elements.Add(new SnippetTextElement() { Text = "[TestVariable(\"" });
				snippet.Elements.Add(new SnippetBoundElement() { TargetElement = guidElement });
				snippet.Elements.Add(new SnippetTextElement() { Text = "\")]" + Environment.NewLine });
				snippet.Elements.Add(new SnippetTextElement() { Text = "public string " });
				snippet.Elements.Add(new SnippetBoundElement() { TargetElement = variableNameElement });
				snippet.Elements.Add(new SnippetTextElement() { Text = Environment.NewLine + "{" + Environment.NewLine });
				snippet.Elements.Add(new SnippetTextElement() { Text = "\tget { return _" });
				snippet.Elements.Add(new SnippetBoundElement() { TargetElement = variableNameElement });
				snippet.Elements.Add(new SnippetTextElement() { Text = "; }" + Environment.NewLine });
				snippet.Elements.Add(new SnippetTextElement() { Text = "\tset { _" });
				snippet.Elements.Add(new SnippetBoundElement() { TargetElement = variableNameElement });
				snippet.Elements.Add(new SnippetTextElement() { Text = " = value; }" + Environment.NewLine });
				snippet.Elements.Add(new SnippetTextElement() { Text = "}" + Environment.NewLine });
				return snippet;
			}
			else
			{
				var snippet = new Snippet();
				snippet.Elements.Add(new SnippetTextElement() { Text = Environment.NewLine + "Dim _" });
				snippet.Elements.Add(new SnippetBoundElement() { TargetElement = variableNameElement });
				snippet.Elements.Add(new SnippetTextElement() { Text = " As String = " });
				snippet.Elements.Add(new SnippetBoundElement() { TargetElement = valueElement });
				snippet.Elements.Add(new SnippetTextElement() { Text = Environment.NewLine });
				snippet.Elements.Add(new SnippetTextElement() { Text = "<TestVariable(\"" });
				snippet.Elements.Add(new SnippetBoundElement() { TargetElement = guidElement });
				// The trailing " _" is VB's line continuation, which attaches the attribute to the
				// property declared on the next line.
				snippet.Elements.Add(new SnippetTextElement() { Text = "\")> _" + Environment.NewLine });
				snippet.Elements.Add(new SnippetTextElement() { Text = "Public Property " });
				snippet.Elements.Add(new SnippetBoundElement() { TargetElement = variableNameElement });
				snippet.Elements.Add(new SnippetTextElement() { Text = " As String" + Environment.NewLine + "\tGet" + Environment.NewLine });
				snippet.Elements.Add(new SnippetTextElement() { Text = "\t\treturn _" });
				snippet.Elements.Add(new SnippetBoundElement() { TargetElement = variableNameElement });
				snippet.Elements.Add(new SnippetTextElement() { Text = Environment.NewLine + "\tEnd Get" + Environment.NewLine });
				snippet.Elements.Add(new SnippetTextElement() { Text = "\tSet(ByVal value As String)" + Environment.NewLine + "\t\t_" });
				snippet.Elements.Add(new SnippetBoundElement() { TargetElement = variableNameElement });
				snippet.Elements.Add(new SnippetTextElement() { Text = " = value" + Environment.NewLine });
				snippet.Elements.Add(new SnippetTextElement() { Text = "\tEnd Set" + Environment.NewLine });
				snippet.Elements.Add(new SnippetTextElement() { Text = "End Property" + Environment.NewLine });
				return snippet;
			}
		}

		private void InsertVariableIntoCode(ITextEditor control)
		{
			// C# is only a default; any exception from the extension mapping logs an error and
			// aborts without touching the document.
			var language = CodeGenLanguage.CSharp;
			try
			{
				language = CodeGenUtil.MapFileNameToCodeGenLanguage(control.FileName);
			}
			catch
			{
				LoggingService.Error("Add Variable Dialog: Unknown code file extension.");
				return;
			}

			SnippetReplaceableTextElement variableNameElement, valueElement;
			var snippet = GetTestVariableSnippet(control.FileName, language, out variableNameElement, out valueElement);

			if (snippet != null)
			{
				IClass containingClass = null;
				// Also reports the class enclosing the preferred insert position; without one, a
				// warning is shown and nothing is inserted.
				var insertLocation = RxTestSuiteHelper.GetPreferredInsertLocation(control, out containingClass);
				if (containingClass == null)
				{
					MessageService.ShowWarning("${res:Ranorex.AddTestVariableToUserModule.NoClassFoundWarning.Text}", "");
					return;
				}

				// The dialog's validator treats a name as taken when GetUniqueName would change it
				// within this class. It then returns an error message, and an empty string means
				// the name is accepted.
				var newVariableName = RxTestSuiteHelper.GetUniqueName("NewVariable", containingClass);
				addVariableForm = new AddVariableForm(newVariableName, string.Empty) {
					GetVariableNameErrorDel = name => (RxTestSuiteHelper.GetUniqueName(name, containingClass) != name) ? "Variable name '" + name + "' is already in use." : String.Empty
				};
				if (addVariableForm.ShowDialog(WorkbenchSingleton.MainWin32Window) == DialogResult.OK)
				{
					// Filling the replaceable elements before Insert sets every bound copy of the
					// name in the snippet.
					variableNameElement.Text = addVariableForm.NewVarName.ToString();
					// The entered value becomes a string literal in the target language, replacing
					// the default text.
					valueElement.Text = StringTools.MakeStringLiteral(addVariableForm.ValueName, language);
					control.ClearSelection();
					// Clears the selection and moves the caret to the preferred location; Location
					// takes the column first, then the line.
					control.Caret.Position = new ICSharpCode.NRefactory.Location(insertLocation.Column, insertLocation.Line);

					// Snippet insertion needs the AvalonEdit TextArea behind the editor, fetched
					// as a service, and inserts at the caret set above.
					var textArea = ((TextArea)control.GetService(typeof(TextArea)));
					snippet.Insert(textArea);
				}
			}
		}
	}
}
