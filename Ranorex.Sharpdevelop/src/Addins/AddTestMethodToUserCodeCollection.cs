/*
 * Adds a static user code method, marked with the UserCodeMethod attribute, to the class at the
 * caret in the active code editor. Run finds the editor. InsertUserCodeMethodIntoCode then picks
 * C# or VB from the file name, builds an editor snippet and asks RxTestSuiteHelper for an insert
 * position and the containing class. It then opens a dialog prefilled with a free method name. On
 * OK the chosen name goes into the snippet, the snippet is inserted at that position, and the
 * lines it added are re-indented.
 */
using System;
using System.Windows.Forms;
using ICSharpCode.AvalonEdit.Snippets;
using ICSharpCode.Core;
using ICSharpCode.NRefactory;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Editor;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Controls;
using Ranorex.Core;
using Ranorex.Sharpdevelop;

namespace Ranorex.Addins
{
    /// <summary>
    /// Adds a UserCode method in a UserCodeCollection class.
    /// </summary>
    sealed class AddTestMethodToUserCodeCollection : AbstractCommand
    {
        #region Methods
        public override void Run()
        {
            // Null when the active window holds no text editor; in that case the command does
            // nothing.
            var editor = SharpDevelopHelper.GetTextEditorControl(WorkbenchSingleton.Workbench.ActiveWorkbenchWindow);
            if (editor == null)
                return;

            InsertUserCodeMethodIntoCode(editor);
        }

        /// <summary>
        /// Builds the method template from snippet elements in this order: doc comment header,
        /// attribute line, signature start, name, empty body. The name is a bound element that
        /// mirrors the Text of the replaceable element returned through the out parameter, so
        /// setting that Text later changes the name that gets inserted. It starts as "Test".
        /// </summary>
        private static Snippet GetUserCodeMethodSnippet(string fileName,
                                                        CodeGenLanguage language,
                                                        out SnippetReplaceableTextElement variableUserCodeMethodName)
        {
            variableUserCodeMethodName = new SnippetReplaceableTextElement { Text = "Test" };
            if (language == CodeGenLanguage.CSharp)
            {
                // StringParser replaces each ${res:...} placeholder with a resource string; the
                // verbatim literal starts with a line break, so the header begins on a new line.
                var header = StringParser.Parse(
@"
/// <summary>
/// ${res:CodeSnippetUserCodeMethodSummaryLine1}
/// ${res:CodeSnippetUserCodeMethodSummaryLine2}
/// ${res:CodeSnippetUserCodeMethodSummaryLine3}
/// </summary>
");

                var snippet = new Snippet();
                snippet.Elements.Add(new SnippetTextElement { Text = header });
                snippet.Elements.Add(new SnippetTextElement { Text = "[UserCodeMethod]" + Environment.NewLine });
                snippet.Elements.Add(new SnippetTextElement { Text = "public static void " });
                snippet.Elements.Add(new SnippetBoundElement { TargetElement = variableUserCodeMethodName });
                snippet.Elements.Add(
                    new SnippetTextElement
                    {
                        Text = "()" + Environment.NewLine + "{" + Environment.NewLine + Environment.NewLine + "}"
                    });

                return snippet;
            }
            else
            {
                // Every language other than C# gets this VB form; the trailing " _" continues the
                // attribute line onto the Sub declaration.
                string header = StringParser.Parse(
@"
''' <summary>
''' ${res:CodeSnippetUserCodeMethodSummaryLine1}
''' ${res:CodeSnippetUserCodeMethodSummaryLine2}
''' ${res:CodeSnippetUserCodeMethodSummaryLine3}
''' </summary>
");

                var snippet = new Snippet();
                snippet.Elements.Add(new SnippetTextElement { Text = header });
                snippet.Elements.Add(new SnippetTextElement { Text = "<UserCodeMethod> _" + Environment.NewLine });
                snippet.Elements.Add(new SnippetTextElement { Text = "Public Shared Sub " });
                snippet.Elements.Add(new SnippetBoundElement { TargetElement = variableUserCodeMethodName });
                snippet.Elements.Add(
                    new SnippetTextElement
                    {
                        Text = "()" + Environment.NewLine + Environment.NewLine + "End Sub"
                    });
                return snippet;
            }
        }

        #endregion

        #region InsertUserCodeMethodIntoCode

        const string VariableString = "MyTestVariable";
        const string ValueString = "\"Default value\"";

        /// <summary>
        /// Holds the dialog of the latest call; each run of InsertUserCodeMethodIntoCode replaces
        /// it.
        /// </summary>
        Ranorex.Controls.AddUserCodeMethodForm addMethodForm;

        void InsertUserCodeMethodIntoCode(ITextEditor textEditor)
        {
            CodeGenLanguage language;
            // The mapping throws for a file extension it does not know; that is logged and nothing
            // is inserted.
            try
            {
                language = CodeGenUtil.MapFileNameToCodeGenLanguage(textEditor.FileName);
            }
            catch
            {
                LoggingService.Error("Add Variable Dialog: Unknown code file extension.");
                return;
            }

            SnippetReplaceableTextElement varietableUserCodeMethodName;
            var userCodeMethodSnippet = GetUserCodeMethodSnippet(textEditor.FileName,
                                                                 language,
                                                                 out varietableUserCodeMethodName);
            if (userCodeMethodSnippet == null)
                return;

            IClass containingClass;
            // The class is null when the caret is outside any class body, for example on the class
            // declaration line; then only a warning is shown.
            var insertLocation = RxTestSuiteHelper.GetPreferredInsertLocation(textEditor, out containingClass);
            if (containingClass == null)
            {
                MessageService.ShowWarning("Cannot add a Module Variable on current position.\nNo class found!", "");
                return;
            }

            // The default name is "UserCodeMethod", or that name with 1, 2, … appended until
            // neither the class nor any of its members has it, ignoring case.
            var userCodeMethodName = RxTestSuiteHelper.GetUniqueName("UserCodeMethod", containingClass);
            this.addMethodForm = new AddUserCodeMethodForm(userCodeMethodName);
            // Validation callback for the dialog: a name counts as taken when GetUniqueName would
            // change it, so "run" is rejected if the class has "Run". An empty string means the
            // name is free.
            this.addMethodForm.GetVariableNameErrorDel = (name) =>
                {
                    var uniqueName = RxTestSuiteHelper.GetUniqueName(name, containingClass);
                    return uniqueName != name ? "Method name '" + name + "' is already in use." : String.Empty;
                };

            if (this.addMethodForm.ShowDialog(WorkbenchSingleton.MainWin32Window) == DialogResult.OK)
            {
                varietableUserCodeMethodName.Text = this.addMethodForm.NewMethodName.ToString();
                textEditor.ClearSelection();
                // The snippet is inserted at the caret, so the caret is moved to the computed
                // location first.
                textEditor.Caret.Position = new ICSharpCode.NRefactory.Location(insertLocation.Column, insertLocation.Line);
                var area = (ICSharpCode.AvalonEdit.Editing.TextArea)textEditor.GetService(typeof(ICSharpCode.AvalonEdit.Editing.TextArea));
                var before = area.Document.LineCount;
                userCodeMethodSnippet.Insert(area);
                var addedLinesCount = area.Document.LineCount - before;

                var startLine = insertLocation.Line;
                var endLine = startLine + addedLinesCount;
                textEditor.Language.FormattingStrategy.IndentLines(textEditor, startLine, endLine);
            }
        }
        #endregion
    }
}
