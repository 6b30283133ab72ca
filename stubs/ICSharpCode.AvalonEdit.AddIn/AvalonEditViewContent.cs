// Stand-in of the IDE framework's code editor add-in (ICSharpCode.AvalonEdit.AddIn, not served): the view content of a code file: a code editor holding the file's text; the language bindings of the manifest
// (/SharpDevelop/Workbench/LanguageBindings, by the file's extension) are attached to its editor.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Editor;
using ICSharpCode.SharpDevelop.Gui;

namespace ICSharpCode.AvalonEdit.AddIn
{
    public class AvalonEditViewContent : AbstractViewContent, ITextEditorProvider, IFileDocumentProvider
    {
        readonly List<ILanguageBinding> languageBindings;

        public AvalonEditViewContent(OpenedFile file) : base(file)
        {
            CodeEditor = new CodeEditor { FileName = FileName.Create(file.FileName) };
            var extension = Path.GetExtension(file.FileName);
            languageBindings = AddInTree.BuildCodons("/SharpDevelop/Workbench/LanguageBindings", this)
                .Where(c => c["extensions"].Split(';').Any(e => string.Equals(e.Trim(), extension, StringComparison.OrdinalIgnoreCase)))
                .Select(c => (ILanguageBinding)c.BuildItem(this))
                .ToList();
            foreach (var binding in languageBindings)
                binding.Attach(TextEditor);
        }

        public IDocument GetDocumentForFile(OpenedFile file) => file == PrimaryFile ? TextEditor.Document : null;

        public override void Dispose()
        {
            foreach (var binding in languageBindings)
                binding.Detach();
            base.Dispose();
        }

        public CodeEditor CodeEditor { get; }

        public override object Control => CodeEditor;

        public ITextEditor TextEditor => CodeEditor.PrimaryTextEditorAdapter;

        public override void Load(OpenedFile file, Stream stream)
        {
            // The encoding found from a byte order mark is not kept, so Save later uses whatever
            // Encoding the editor already had; AvalonEdit's TextEditor.Load stores the detected
            // encoding on the editor.
            using (var reader = new StreamReader(stream, Encoding.UTF8, true))
                CodeEditor.Document.Text = reader.ReadToEnd();
        }

        public override void Save(OpenedFile file, Stream stream)
        {
            // GetBytes adds no byte order mark, so no preamble is written. AvalonEdit's
            // TextEditor.Save writes through a StreamWriter, which does write the encoding's
            // preamble.
            var bytes = CodeEditor.PrimaryTextEditor.Encoding.GetBytes(CodeEditor.Document.Text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
