// Stand-in of the IDE framework's code editor add-in (ICSharpCode.AvalonEdit.AddIn, not served): the view content of a code file: a code editor holding the file's text.
using System.IO;
using System.Text;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Editor;
using ICSharpCode.SharpDevelop.Gui;

namespace ICSharpCode.AvalonEdit.AddIn
{
    public class AvalonEditViewContent : AbstractViewContent, ITextEditorProvider
    {
        public AvalonEditViewContent(OpenedFile file) : base(file)
        {
            CodeEditor = new CodeEditor { FileName = FileName.Create(file.FileName) };
        }

        public CodeEditor CodeEditor { get; }

        public override object Control => CodeEditor;

        public ITextEditor TextEditor => CodeEditor.PrimaryTextEditorAdapter;

        public override void Load(OpenedFile file, Stream stream)
        {
            using (var reader = new StreamReader(stream, Encoding.UTF8, true))
                CodeEditor.Document.Text = reader.ReadToEnd();
        }

        public override void Save(OpenedFile file, Stream stream)
        {
            var bytes = CodeEditor.PrimaryTextEditor.Encoding.GetBytes(CodeEditor.Document.Text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
