/*
 * Gives code generation a document for one code file: the editor's live document when the file is
 * open in the workbench, otherwise content loaded from disk through a minimal OpenedFile. The
 * static ReplaceCode is the entry point. For an open file it builds a wrapper and uses the
 * instance ReplaceCode, which moves to the UI thread, keeps the caret, writes the text and calls
 * Commit. For a closed file it saves and parses the text directly. SetDesignerCodeFile is the only
 * place that changes the storage's current file, and it releases the previous file first. Commit
 * and Dispose both detach the file by passing null, so a wrapper commits at most once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.Core;
using ICSharpCode.FormsDesigner;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Editor;
using ICSharpCode.SharpDevelop.Editor.AvalonEdit;
using ICSharpCode.SharpDevelop.Gui;
using Ranorex.Core;
using Ranorex;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Editing;
using Ranorex.Core.Repository;
using ICSharpCode.SharpDevelop.Project;

namespace Ranorex.Sharpdevelop
{
    /// <summary>
    /// Description of CodeFileWrapper.
    /// </summary>
    public class CodeFileWrapper : IDisposable
    {
        #region Properties
        public DesignerSourceCodeStorage SourceCodeStorage { get; private set; }

        public IDocument CodeFileDocument { get; private set; }

        #endregion Properties

        #region Constructors
        public CodeFileWrapper(string fileName)
        {
            SourceCodeStorage = new DesignerSourceCodeStorage();
            // Files open in the workbench may have editor views, so the file and its document are
            // resolved on the UI thread.
            if (FileService.GetOpenedFile(fileName) != null) {
                // We are being called on a different (threadpool) thread,
                // however, OpenedFile has probably been created on the UI thread.
                // There may be problems if SetDesignerCodeFile is called on
                // a threadpool thread (messing with _designerCodeFile). Invoke
                // SetDesignerCodeFile to make all operations run on the UI thread.

                WorkbenchSingleton.SafeThreadCall(() =>
                    {
                        SetDesignerCodeFile(
                            GetOrCreateOpenedFile(fileName));
                        CodeFileDocument = GetCodeFileDocument();
                });
            } else {
                // A file that is not open gets a WrappedOpenFile with no views, so
                // SetDesignerCodeFile reads its content from disk into the storage.
                SetDesignerCodeFile(new WrappedOpenFile(fileName));
                CodeFileDocument = SourceCodeStorage[SourceCodeStorage.DesignerCodeFile];
            }
        }
        #endregion Constructors

        /// <summary>
        /// Saves the code and queues it for parsing.
        /// </summary>
        /// <param name="codeFileName">A valid file name representing the codefile, e.g. Form1.Designer.cs</param>
        /// <param name="code">Code to save.</param>
        public static bool ReplaceCode(string codeFileName, string code, bool textCompareRequired)
        {
            // Null or empty code returns false and leaves the file untouched.
            if (string.IsNullOrEmpty(code)) {
                return false;
            }

            try {
                // An open file is edited through its document so that open editors see the change;
                // a closed file is written straight to disk.
                if (FileService.GetOpenedFile(codeFileName) != null) {
                    using (var codeFile = new CodeFileWrapper(codeFileName))
                        return codeFile.ReplaceCode(code, textCompareRequired);
                } else {
                    // The text is saved, handed to the parser as a string buffer, and the project
                    // browser node is refreshed without waiting.
                    FileService.SafeFileSave(codeFileName, code);
                    ParserService.BeginParse(codeFileName,
                    new StringTextBuffer(code));
                    RefreshProjectBrowserFileNode(codeFileName);
                    return true;
                }
            } catch (Exception e) {
                // Any failure is recorded as a file error task for this file, and the method
                // returns false.
                FileErrorTask.AddFileUpdateCodeError(codeFileName, e);
            }
            return false;
        }

        /// <summary>
        /// Requires an attached file, otherwise InvalidOperationException; afterwards the wrapper
        /// is detached.
        /// </summary>
        public void Commit(bool enqueueForParsing)
        {
            if (OpenCodeFile == null) {
                throw new InvalidOperationException(
                    "Commit cannot be performed, no file is open");
            }
            // Without a view the document text is written directly; with a view the workbench save
            // command runs on the UI thread.
            if (OpenCodeFile.CurrentView == null) {
                FileService.SafeFileSave(OpenCodeFile.FileName,
                                         CodeFileDocument.Text);
            } else {
                WorkbenchSingleton.SafeThreadCall(ICSharpCode.SharpDevelop.Commands.SaveFile.Save, OpenCodeFile);
            }

            // True queues the snapshot with BeginParse; false calls ParseFile with it instead.
            if (enqueueForParsing)
                ParserService.BeginParse(OpenCodeFile.FileName,
                                         CodeFileDocument.CreateSnapshot());
            else
                ParserService.ParseFile(OpenCodeFile.FileName,
                                         CodeFileDocument.CreateSnapshot());

            // Detaching here means OpenCodeFile is null afterwards, and a second Commit throws.
            SetDesignerCodeFile(null);
        }
        #region Public methods
        public void Dispose()
        {
            // Releases the attached file the same way Commit does, closing it in the workbench if
            // all its views are closed.
            SetDesignerCodeFile(null);
            GC.SuppressFinalize(this);
        }
        #endregion Public methods
        #region Private Helper methods
        /// <summary>
        /// Returns the file opened in the workbench for the given name,
        /// or a lightweight wrapper if the file is not open.
        /// <seealso cref="SetDesignerCodeFile"/>
        /// </summary>
        /// <param name="fileName">File's path</param>
        /// <returns>The opened file or a new wrapper around it</returns>
        static OpenedFile GetOrCreateOpenedFile(string fileName)
        {
            // Only calls made off the UI thread for a file the workbench has open are marshalled;
            // otherwise an existing opened file is reused or a wrapper is created.
            if (WorkbenchSingleton.InvokeRequired &&
                FileService.IsOpened(fileName))
            {
                // FileService.GetOrCreateOpenedFile(string fileName)
                // must be called from the UI thread because it affects
                // the LayoutManager.

                return WorkbenchSingleton.SafeThreadFunction(FileService.GetOrCreateOpenedFile,
                                                             fileName);
            } else {
                var openedFile = FileService.GetOpenedFile(fileName);
                if (openedFile != null)
                    return openedFile;
            }
            return new WrappedOpenFile(fileName);
        }

        #region Nested class WrappedOpenFile
        /// <summary>
        /// Minimal OpenedFile for a code file that is not open in the workbench.
        /// </summary>
        class WrappedOpenFile : OpenedFile
        {
            /// <summary>
            /// This list always stays empty, because RegisterView and UnregisterView do nothing.
            /// </summary>
            readonly List<IViewContent> viewList = new List<IViewContent>();

            #region OpenedFile
            internal WrappedOpenFile(string fileName)
            {
                FileName = new FileName(fileName);
            }

            public override IList<IViewContent> RegisteredViewContents
            {
                get { return viewList; }
            }

            public override void RegisterView(IViewContent view) {}

            public override void UnregisterView(IViewContent view) {}

            protected override void OnBeginSave(){}

            protected override void OnEndSave() {}

            /// <summary>
            /// Starting with an empty delegate lets the event be raised without a null check.
            /// </summary>
            public override event EventHandler FileClosed = delegate {};
            #endregion OpenedFile
        }
        #endregion Nested class WrappedOpenFile

        static void RefreshProjectBrowserFileNode(string codeFileName)
        {
            // Queued asynchronously on the UI thread; the caller does not wait for the refresh.
            WorkbenchSingleton.SafeThreadAsyncCall(ProjectUtil.RefreshProjectBrowserFileNode, codeFileName);
        }
        bool ReplaceCode(string code, bool textCompareRequired)
        {
            // Off the UI thread the method calls itself through the UI thread and returns that
            // result.
            if (WorkbenchSingleton.InvokeRequired) {
                return WorkbenchSingleton.SafeThreadFunction(
                    ReplaceCode, code, textCompareRequired);
            }

            // save caret offset and scroll position
            TextArea textArea = null;
            // The caret position is captured only when the current view is an AvalonEdit editor,
            // and is restored after the text is replaced.
            TextViewPosition? textViewCaretPosision = null;
            TextEditor avalonEditTextEditor = null;
            var designer = OpenCodeFile.CurrentView as ITextEditorProvider;
            var designerFileName = OpenCodeFile.FileName;
            if (designer != null) {
                var provider = designer.TextEditor as AvalonEditTextEditorAdapter;

                if (provider != null)
                {
                    avalonEditTextEditor = provider.TextEditor;
                }
            }

            if (avalonEditTextEditor != null)
            {
                avalonEditTextEditor.Encoding = StringTools.SafeUtf8Encoding;
            }

            if (avalonEditTextEditor != null)
            {
                textArea = avalonEditTextEditor.TextArea;
                if (textArea != null)
                    textViewCaretPosision = textArea.Caret.Position;
            }
            
            // With textCompareRequired false the text is always written and committed. With true,
            // identical text (ordinal comparison) skips the write and Commit, but the node is
            // still refreshed and true is returned.
            if (!textCompareRequired || !String.Equals(CodeFileDocument.Text,
                                   code,
                                   StringComparison.Ordinal)) {

                CodeFileDocument.Text = code;
                Commit(true);
            }

            // restore caret offset and scroll positions

            if (textArea != null && textViewCaretPosision.HasValue) {
                // The caret is put back and the editor scrolls to the caret's line at column 0,
                // because replacing the whole text moves both.
                textArea.Caret.Position = textViewCaretPosision.Value;
                avalonEditTextEditor.ScrollTo(textViewCaretPosision.Value.Line, 0);
            }
            // The file name was read before Commit, because Commit detaches the file and
            // OpenCodeFile is then null.
            RefreshProjectBrowserFileNode(designerFileName);
            return true;
        }

        /// <summary>
        /// Prefers the live editor document for the attached file and falls back to the document
        /// held in SourceCodeStorage; returns null when no file is attached.
        /// </summary>
        IDocument GetCodeFileDocument()
        {
            if (OpenCodeFile == null)
                return null;

            var designer = OpenCodeFile.CurrentView as ITextEditorProvider;

            if (designer != null) {
                var textEditorDocument = ((IFileDocumentProvider)designer).GetDocumentForFile(OpenCodeFile);
                if (textEditorDocument != null)
                    return textEditorDocument;
            }
            return SourceCodeStorage[SourceCodeStorage.DesignerCodeFile];
        }

        void SetDesignerCodeFile(OpenedFile file)
        {
            // Off the UI thread, the call is marshalled only when the new or the old file has a
            // view, because only those affect the layout.
            if (WorkbenchSingleton.InvokeRequired) {
                if ((file != null && file.CurrentView != null) ||
                    (SourceCodeStorage.DesignerCodeFile != null &&
                     SourceCodeStorage.DesignerCodeFile.CurrentView != null)) {
                    // invoke or else an exception will be thrown in the UI thread
                    // because we're calling something that affects the LayoutManager
                    WorkbenchSingleton.SafeThreadCall(SetDesignerCodeFile, file);
                    return;
                }
            }
            // The previous file is released before a new one is attached, so the storage holds at
            // most one designer code file.
            if (SourceCodeStorage.DesignerCodeFile != null) {
                OpenedFile oldFile = SourceCodeStorage.DesignerCodeFile;
                try {
                    // It is closed only if the workbench has it open, and only when all its views
                    // are closed. Errors are logged as warnings so that the switch still
                    // completes.
                    if (FileService.IsOpened(oldFile.FileName)) {
                        WorkbenchSingleton.SafeThreadCall(oldFile.CloseIfAllViewsClosed);
                    }
                } catch (Exception ex) {
                    LoggingService.Warn(ex);
                }
                SourceCodeStorage.DesignerCodeFile = null;
                SourceCodeStorage.RemoveFile(oldFile);
            }
            // Passing null only releases the current file.
            if (file == null)
                return;
            // When a view exists, its live document is registered so that edits go to the open
            // editor.
            var designer = file.CurrentView as ITextEditorProvider;

            if (designer != null) {
                var textEditorDocument = ((IFileDocumentProvider)designer).GetDocumentForFile(file);
                if (textEditorDocument != null)
                    SourceCodeStorage.AddFile(file, textEditorDocument, ParserService.DefaultFileEncoding);
            }

            // Without a registered document, the content is read from the file's stream.
            if (!SourceCodeStorage.ContainsFile(file)) {
                using (var inputStream = file.OpenRead())
                    SourceCodeStorage.LoadFile(file, inputStream);
            }
            // The file is set as current only after the storage holds its content.
            SourceCodeStorage.DesignerCodeFile = file;
        }
        OpenedFile OpenCodeFile {get { return SourceCodeStorage.DesignerCodeFile; }}
        #endregion
    }
}
