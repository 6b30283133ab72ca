/*
 * Lets a user drag repository items into a C# or VB.NET code editor and inserts generated code
 * that declares them at the drop point. RepositoryBinding listens to DragOver and Drop on the
 * editor's text area. DragOver moves the caret to an insertion point and offers a Copy effect only
 * when the caret is inside a method body or a property accessor. Drop builds the snippet, inserts
 * it, then selects and indents it. RepoCodeSnippetGenInfo collects the project, parse information
 * and generated repository class for the target file, and lazily works out the class, member,
 * resolver and local variables around the caret. Its snippet reuses a field, property or local of
 * the repository class type when one is in scope, otherwise declares one, then declares a uniquely
 * named variable for each dragged entry.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Threading.Tasks;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.AddIn.Options;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.DefaultEditor.Gui.Editor;
using ICSharpCode.Core;
using ICSharpCode.AvalonEdit.AddIn;
using ICSharpCode.NRefactory;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Dom.NRefactoryResolver;
using ICSharpCode.SharpDevelop.Editor;
using ICSharpCode.Core.Presentation;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.NRefactory.Ast;
using ICSharpCode.SharpDevelop.Refactoring;
using ICSharpCode.NRefactory.Visitors;
using ICSharpCode.SharpDevelop.Gui;
using Ranorex.Controls;
using Ranorex.Controls.Repository;
using Ranorex.Libs;
using Task = System.Threading.Tasks.Task;

namespace Ranorex.Sharpdevelop {
	/// <summary>
	/// Keeps the TextEditor and TextArea from Attach; the drag handlers are wired only for C# or
	/// VB.NET editors that provide both services.
	/// </summary>
	class RepositoryBinding : DefaultLanguageBinding {
		private TextEditor textEditor = null;
		private TextArea textArea = null;
		/// <summary>
		/// Non-null while a scroll-into-view is scheduled, so repeated DragOver events queue at
		/// most one scroll at a time.
		/// </summary>
		private Task bringCaretToView;
		/// <summary>
		/// The drag data carries the repository object under the full type name of
		/// RepoClipboardObject.
		/// </summary>
		private static readonly string RepositoryDataFormat = typeof(RepoClipboardObject).FullName;

		/// <summary>
		/// Set in Attach; GetValidInsertOffset chooses its line rules by this value.
		/// </summary>
		private SupportedLanguage editorLanguage;

		public override void Attach(ITextEditor editor) {
			if (editor == null)
				return;

			// textEditor is assigned before the language check, so it can be non-null even when no
			// handlers get attached.
			SupportedLanguage? language = EditorContext.GetEditorLanguage(editor);
			textEditor = editor.GetService(typeof(TextEditor)) as TextEditor;
			if(textEditor==null ||
				!language.HasValue ||
				(language.Value != SupportedLanguage.CSharp &&
				 language.Value != SupportedLanguage.VBNet))
				return;

			this.editorLanguage = language.Value;
			this.textArea = editor.GetService(typeof(TextArea))  as TextArea;
			if (textArea == null)
				return;

			this.textArea.DragOver +=
				new DragEventHandler(textArea_DragOver);
			this.textArea.Drop +=
				new DragEventHandler(textArea_Drop);
		}

		/// <summary>
		/// Removing freshly created delegates still works because delegate removal compares target
		/// and method, not the delegate instance.
		/// </summary>
		public override void Detach() {
			if (this.textArea == null)
                return;

			this.textArea.DragOver -=
				new DragEventHandler(textArea_DragOver);
			this.textArea.Drop -=
				new DragEventHandler(textArea_Drop);
		}


		static bool RepoDataObjectPresent(DragEventArgs e) {
			return e.Data.GetDataPresent(RepositoryDataFormat);
		}


		/// <summary>
		/// Only repository drags are handled; for any other data the event is left alone, so the
		/// editor's own drag handling applies. Exceptions are logged instead of escaping the WPF
		/// event.
		/// </summary>
		void textArea_DragOver(object sender, DragEventArgs e) {
			try {
				if (RepoDataObjectPresent(e)) {
					UpdateCaretPosition(e);
					// GetEffect checks e.Handled, which is still false at this point because
					// Handled is set only afterwards.
					e.Effects = GetEffect(e);
					e.Handled = true;
				}
			} catch (Exception ex) {
				LoggingService.Error(ex);
			}
		}
		
		void textArea_Drop(object sender, DragEventArgs e) {
			try {
				// A drag that also carries Unicode text is left to the editor's normal text drop,
				// so generated code is inserted only for pure repository drags.
				if (!e.Data.GetDataPresent(DataFormats.UnicodeText)) {
					if (RepoDataObjectPresent(e)) {
						RepoCodeSnippetGenInfo codeGenInfo = GetCodeSnippetGenInfo(e);
						if (codeGenInfo != null && codeGenInfo.IsValid) {
							string codeSnippet = codeGenInfo.BuildCodeSnippet();
							// RunUpdate batches the insert, the selection and the indent into one
							// document update.
							using (textArea.Document.RunUpdate()) {
								#region Insert Generate script;
								// The snippet is built with AppendLine, so its line endings are
								// converted to those used on the caret line. Without this the
								// document could end up with mixed line endings.
								string newLineFromDocument = TextUtilities.GetNewLineFromDocument(textArea.Document, textArea.Caret.Line);
								codeSnippet = TextUtilities.NormalizeNewLines(codeSnippet, newLineFromDocument);
							
								int caretOffset = textArea.Caret.Offset;
								textArea.Document.Insert(caretOffset, codeSnippet);
								// Selecting exactly the inserted range makes IndentSelection
								// re-indent only the snippet to match the surrounding code.
								textArea.Selection = Selection.Create(textArea, caretOffset, caretOffset + codeSnippet.Length);
							
								e.Handled = true;
								#endregion
								AvalonEditCommands.IndentSelection.Execute(null, textArea);
							}
						} 
					}
				}
			} catch (Exception ex) {
				LoggingService.Error(ex);
			}
		}
		
		/// <summary>
		/// Returns null when the drag data is not a RepoClipboardObject. The constructor does not
		/// throw on missing project data, so callers also check IsValid.
		/// </summary>
		RepoCodeSnippetGenInfo GetCodeSnippetGenInfo(DragEventArgs e) {
			RepoClipboardObject repoClipObject = e.Data.GetData(RepositoryDataFormat) as RepoClipboardObject;
			if (repoClipObject != null) {
				return new RepoCodeSnippetGenInfo(textArea, repoClipObject);
			} else {
				return null;
			}
		}

		/// <summary>
		/// The effect is Copy only when the event is unhandled, the editor is writable, the
		/// generated info is valid, and the caret (already moved by UpdateCaretPosition) lies
		/// inside a method body or property accessor. Otherwise it is None, which refuses the drop.
		/// A new info object is built on every DragOver.
		/// </summary>
		DragDropEffects GetEffect(DragEventArgs e) {
			DragDropEffects result = DragDropEffects.None;
			if (!e.Handled && !textEditor.IsReadOnly) {
				RepoCodeSnippetGenInfo codeGenInfo = GetCodeSnippetGenInfo(e);
				if (codeGenInfo != null && codeGenInfo.IsValid && codeGenInfo.TargetMember != null) {
					result = DragDropEffects.Copy;
				}
			}
			return result;
		}

		void UpdateCaretPosition(DragEventArgs e) {
			// Maps the mouse point to a document position, snaps it to an insertion offset on that
			// line, and moves the caret there.
			var dropPosition = textEditor.GetPositionFromPoint(e.GetPosition(textEditor));
			if(dropPosition != null) {
				int insertOffset = GetValidInsertOffset(dropPosition.Value.Line);
				dropPosition = new TextViewPosition(textArea.Document.GetLocation(insertOffset));
				textArea.Caret.Position = dropPosition.Value;
				if(bringCaretToView == null) {
					// The task waits on itself, which cannot finish, so Wait simply times out
					// after 200 ms. It then clears the field and scrolls on the UI thread,
					// limiting scrolling to roughly one call per 200 ms.
					bringCaretToView = new Task(() => {
						bringCaretToView.Wait(200);
						textEditor.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
							(Action)(() => { bringCaretToView = null; textArea.Caret.BringCaretToView(); }));
					});
					bringCaretToView.Start();
				}
			}
		}

		int GetValidInsertOffset(int line) {
			DocumentLine dline = null;
			if (line > textArea.Document.LineCount) {
				dline = textArea.Document.GetLineByNumber(textArea.Document.LineCount - 1);
				return dline.Offset;
			}
			dline = textArea.Document.GetLineByNumber(line);
			int offset = dline.Offset;
			int currentPos = offset;
			int lineEndPos = dline.EndOffset;
			string txt = textArea.Document.GetText(offset, dline.Length);
			int curLinePos;		
			
			switch (editorLanguage) {
				case SupportedLanguage.CSharp:
					// A '{' after the first column moves the start to the brace, and the loop
					// below skips past it. For example, on "    if (a) { x(); }" the brace is at
					// index 11, so the result is the offset of 'x'.
					curLinePos = txt.IndexOf('{');
					if (curLinePos > 0) {
						currentPos += curLinePos;
					}
					break;
				case SupportedLanguage.VBNet:
					if (line > 1) {
						var prevline = textArea.Document.GetText(dline.PreviousLine.Offset, dline.PreviousLine.Length);
						if (!string.IsNullOrEmpty(prevline) && prevline.Trim().EndsWith("_", StringComparison.Ordinal)) {
							return GetValidInsertOffset(line + 1);
						}
					}
					break;
			}

			char currentChar;
			// Skips leading whitespace and braces, so "    int x;" yields offset + 4 and "    {"
			// yields the line end.
			while (currentPos < lineEndPos) {
				currentChar = textArea.Document.GetCharAt(currentPos);
				if (Char.IsWhiteSpace(currentChar) || currentChar == '{') {
					currentPos++;
				} else {
					break;
				}
			};
			currentPos = Math.Min(lineEndPos, currentPos);
			return currentPos;
		}
	}

	/// <summary>
	/// Context for one drag event. The constructor finds the open repository view by the
	/// clipboard's OriginalRepoId, the target file's project item and parse information, and the
	/// repository code file, searching first the target project and then each referenced project
	/// until one matches. IsValid is true only if all of these are found and at least one dragged
	/// entry maps to a member of the generated code.
	/// </summary>
	class RepoCodeSnippetGenInfo {
		private const string DEFAULT_REPO_VAR_NAME = "repo";

		private readonly TextArea textArea;
		private readonly string language;
		/// <summary>
		/// Stays empty until CaretLocation is first read; after that the caret position is fixed
		/// for this instance.
		/// </summary>
		private ICSharpCode.NRefactory.Location location = ICSharpCode.NRefactory.Location.Empty;
		private readonly AbstractViewContentWithRepository repositoryView;
		private readonly string repositoryCodeFile;
		private readonly IClass repositoryClass;
		private readonly FileProjectItem targetFpi;
		private readonly ParseInformation targetParseInfo;
		private readonly ICompilationUnit targetCompilationUnit;
		/// <summary>
		/// Maps each dragged entry id to its member in the generated repository code; one
		/// declaration is emitted per pair.
		/// </summary>
		private readonly Dictionary<Guid, IMember> entriesToGetCodeFor = null;
		private NRefactoryResolver resolver;
		private IClass targetClass;
		private List<ICompletionEntry> importedNamespaceResults;
		private LookupTableVisitor lookupTableVisitor;
		/// <summary>
		/// Names already handed out in this snippet, so two dragged entries with the same name get
		/// different variables.
		/// </summary>
		private Dictionary<string, string> localVarNames = new Dictionary<string, string>();
		internal RepoCodeSnippetGenInfo(TextArea ta, RepoClipboardObject repoClipObject) {
			textArea = ta;
			if (textArea != null && repoClipObject != null && repoClipObject.SelectedDragEntryIdList.Count > 0) {
				repositoryView = RepositoryUtil.GetOpenedRepository(repoClipObject.OriginalRepoId);
				ITextEditor editor = textArea.GetService(typeof(ITextEditor)) as ITextEditor;
				targetFpi = ProjectService.FindFile(editor.FileName);
				if (targetFpi != null) {
					language = targetFpi.Project.Language;
					targetParseInfo = ParserService.GetParseInformation(targetFpi.FileName);
					if (targetParseInfo != null) {
						targetCompilationUnit = targetParseInfo.CompilationUnit;
						if (targetCompilationUnit != null) {
							repositoryCodeFile = RepositoryUtil.GetRepoCodeFullFileName(repositoryView, targetFpi.Project);
							if (repositoryCodeFile == null) {
								foreach (ProjectItem item in targetFpi.Project.GetItemsOfType(ItemType.ProjectReference)
								         	.ToList<ProjectItem>()) {
									var projRef = item as ProjectReferenceProjectItem;
									if (projRef != null) {
										repositoryCodeFile = RepositoryUtil.GetRepoCodeFullFileName(repositoryView, projRef.ReferencedProject);
										if (repositoryCodeFile != null) {
											break;
										}
									}
								}
							}
							repositoryClass = CodeGenUtil.GetRepositoryCodeClass(repositoryCodeFile);
						}
					}
				}
			}
			bool valid = repositoryView != null &&
						targetFpi != null &&
						targetParseInfo != null &&
						targetCompilationUnit != null &&
						!string.IsNullOrEmpty(repositoryCodeFile) &&
						repositoryClass != null;

			if (valid) {
				entriesToGetCodeFor = RepositoryCodeDomUtil.FindPrimaryMembersForEntries(
									        repoClipObject.SelectedDragEntryIdList,
									        repositoryView.Repository, repositoryCodeFile);
				// Dragged entries with no generated member do not count, so a drag with none of
				// them is invalid.
				valid &= entriesToGetCodeFor.Count > 0;
			}

			IsValid = valid;
		}

		/// <summary>
		/// Parses the current member's text with the resolver and collects its local variable
		/// declarations, once. Stays null when there is no resolver or the parse fails.
		/// </summary>
		private LookupTableVisitor LookupTableVisitor {
			get {
				if (lookupTableVisitor == null && Resolver != null) {
					CompilationUnit cu = Resolver.ParseCurrentMemberAsCompilationUnit(textArea.Document.Text);
					if (cu != null) {
						lookupTableVisitor = new LookupTableVisitor(Resolver.Language);
						lookupTableVisitor.VisitCompilationUnit(cu, null);
					}
				}
				return lookupTableVisitor;
			}
		}

		/// <summary>
		/// Recomputed on each read. Methods are checked first: the first method whose body contains
		/// the caret wins, then a property whose getter or setter region contains it. Returns null
		/// elsewhere, for example in a field initializer.
		/// </summary>
		public IMember TargetMember {
			get {
				IClass c = TargetClass;
				if (c == null)
					return null;

				foreach(IMethod m in c.Methods) {
					if (m.BodyRegion.IsInside(CaretLocation.Line, CaretLocation.Column)) {
						return m;
					}
				}
				foreach(IProperty p in c.Properties) {
					if (p.SetterRegion.IsInside(CaretLocation.Line, CaretLocation.Column) ||
					    p.GetterRegion.IsInside(CaretLocation.Line, CaretLocation.Column)) {
						Resolver.ParseCurrentMemberAsCompilationUnit(textArea.Document.Text);
						return p;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// The innermost class at the caret, cached. GetRepoVariableName replaces the cache with
		/// its compound class, so later reads also see members from other partial parts.
		/// </summary>
		public IClass TargetClass {
			get {
				if (targetClass == null) {
					targetClass = targetCompilationUnit.GetInnermostClass(CaretLocation.Line, CaretLocation.Column);
				}
				return targetClass;
			}
		}

		internal bool IsValid {
			get;
			private set;
		}

		/// <summary>
		/// Computed once; GetNameForType uses it to decide whether a type can be written by its
		/// short name.
		/// </summary>
		private List<ICompletionEntry> ImportedNamespaceResults {
			get {
				if (importedNamespaceResults == null) {
					importedNamespaceResults = new List<ICompletionEntry>();
					CtrlSpaceResolveHelper.AddImportedNamespaceContents(importedNamespaceResults, targetCompilationUnit, TargetClass);
				}
				return importedNamespaceResults;
			}
		}
		
		private ICSharpCode.NRefactory.Location CaretLocation {
			get {
				if (location.IsEmpty) {
					// NRefactory Location takes column first, then line.
					location = new ICSharpCode.NRefactory.Location(this.textArea.Caret.Column, this.textArea.Caret.Line);
				}
				return location;
			}
		}

		/// <summary>
		/// Created for the target file and initialized at the caret, then cached; it is null when
		/// the parser service returns a resolver that is not an NRefactoryResolver.
		/// </summary>
		private NRefactoryResolver Resolver {
			get {
				if (resolver == null) {
					resolver = ParserService.CreateResolver(targetFpi.FileName) as NRefactoryResolver;
					if (resolver != null) {
						resolver.Initialize(targetParseInfo, CaretLocation.Line, CaretLocation.Column);
					}
				}
				return resolver;
			}
		}
		/// <summary>
		/// Returns an empty string unless valid and inside a class. Example in C#, with no
		/// repository variable in scope: "var repo = MyRepo.Instance;" followed by "var okButton =
		/// repo.&lt;entry full name&gt;;" for an entry member named OkButton.
		/// </summary>
		internal string BuildCodeSnippet() {
			StringBuilder codeSnippet = new StringBuilder();
			if (IsValid && TargetClass != null) {
				bool repoVarExists;
				string repoVarName = GetRepoVariableName(out repoVarExists);
				if (!repoVarExists) {
					AddRepoVarDeclaration(codeSnippet, repoVarName);
				}
				AddEntryVarDeclarations(codeSnippet, repoVarName);
			}
			return codeSnippet.ToString();
		}
		
		/// <summary>
		/// Uses the short name when the class is among the imported namespace contents, otherwise
		/// the fully qualified name.
		/// </summary>
		private string GetNameForType(IClass entity) {
			if (ImportedNamespaceResults.Contains(entity)) {
				return entity.Name;
			} else {
				return entity.FullyQualifiedName;
			}
		}
		
		private void AddRepoVarDeclaration(StringBuilder codeSnippet, string repoVarName) {
			string repoFullName = GetNameForType(repositoryClass);
			// Language is the project's language string; for any value other than "C#" or "VBNet"
			// nothing is appended.
			if (language == "C#") {
				codeSnippet.AppendLine(string.Format("var {0} = {1}.Instance;", repoVarName, repoFullName));
			} else  if (language == "VBNet") {
				codeSnippet.AppendLine(string.Format("Dim {0} As {1} = {1}.Instance", repoVarName, repoFullName));
			}
		}

		/// <summary>
		/// Variable names come from the member name with its first letter lowercased. VB needs an
		/// explicit type: the member's return type, shortened through GetNameForType when it
		/// resolves to a class.
		/// </summary>
		private void AddEntryVarDeclarations(StringBuilder codeSnippet, string repoVarName) {
			foreach (KeyValuePair<Guid, IMember> targetEntry in entriesToGetCodeFor) {
				IMember member = targetEntry.Value;
				string varName = GetUniqueLocalVarName(StringTools2.LoCaseFirst(((ICompletionEntry)member).Name));
				string repoEntryCode = repositoryView.Repository[targetEntry.Key].FullName;
				if (language == "C#") {
					codeSnippet.AppendLine(string.Format("var {0} = {1}.{2};", varName, repoVarName, repoEntryCode));
				} else if (language == "VBNet") {
					string memberReturnType = member.ReturnType.FullyQualifiedName;
					if(member.ReturnType.GetUnderlyingClass()!=null) {
						memberReturnType = GetNameForType(member.ReturnType.GetUnderlyingClass());
					}
					codeSnippet.AppendLine(string.Format("Dim {0} As {1} = {2}.{3}", varName, memberReturnType, repoVarName, repoEntryCode));
				}
			}
		}

		/// <summary>
		/// Looks for a local whose scope contains the caret and whose resolved type is the
		/// repository class. If none is found, it reserves a unique name based on "repo". When no
		/// lookup table exists, it returns "repo" without checking.
		/// </summary>
		private string GetLocalRepoVariableName(out bool repoVariableExists) {
			string repoVarName = DEFAULT_REPO_VAR_NAME;
			repoVariableExists = false;
			ICSharpCode.NRefactory.Location loc = CaretLocation;
			if (LookupTableVisitor != null) {
				foreach (var pair in LookupTableVisitor.Variables) {
					if (repoVariableExists)
						break;
					if (pair.Value != null) {
						foreach (LocalLookupVariable variable in pair.Value) {
							if (NRefactoryResolver.IsInside(loc, variable.StartPos, variable.EndPos)) {
								IReturnType varType = Resolver.GetVariableType(variable);
								if (varType != null && varType.GetUnderlyingClass() == repositoryClass) {
									repoVariableExists = true;
									repoVarName = variable.Name;
									break;
								}
							}
						}
					}
				}
				if (!repoVariableExists) {
					repoVarName = GetUniqueLocalVarName(DEFAULT_REPO_VAR_NAME);
				}
			}
			return repoVarName;
		}
		
		/// <summary>
		/// Fields and properties reachable from the target member are searched before locals. With
		/// no member at the caret, it returns "repo" and reports that none exists.
		/// </summary>
		private string GetRepoVariableName(out bool repoFieldOrPropertyExists) {
			repoFieldOrPropertyExists = false;
			string repoVarName = DEFAULT_REPO_VAR_NAME;
			if (TargetClass != null) {
				IMember member = TargetMember;
				if (member != null) {
					targetClass = targetClass.GetCompoundClass();
					List<ICompletionEntry> completionEntries = new List<ICompletionEntry>();
					CtrlSpaceResolveHelper.AddContentsFromCalling(completionEntries, TargetClass, member);
					foreach (ICompletionEntry entry in completionEntries) {
						IMember entryMember = entry as IMember;
						if (entryMember != null) {
							if (entry is IField || entry is IProperty) {
								if (entryMember.ReturnType.GetUnderlyingClass() == repositoryClass) {
									repoFieldOrPropertyExists = true;
									repoVarName = entryMember.Name;
									break;
								}
							}
						}
					}
					if (!repoFieldOrPropertyExists) {
						repoVarName = GetLocalRepoVariableName(out repoFieldOrPropertyExists);
					}
				}
			}
			return repoVarName;
		}

		/// <summary>
		/// The counter is appended to the already extended name, so repeated clashes give "repo",
		/// "repo1", "repo12", "repo123". The chosen name is recorded so later calls avoid it. The
		/// result is null when there is no lookup table.
		/// </summary>
		private string GetUniqueLocalVarName(string preferedName) {
			string result = null;
			if (LookupTableVisitor != null) {
				int i = 0;
				while (LookupTableVisitor.Variables.ContainsKey(preferedName) || localVarNames.ContainsKey(preferedName)) {
					i++;
					preferedName = preferedName + i.ToString();
				}
				localVarNames[preferedName] = preferedName;
				result = preferedName;
			}
			return result;
		}

	}
}
