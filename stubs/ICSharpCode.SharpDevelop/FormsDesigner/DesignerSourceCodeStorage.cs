// Stand-in of the IDE framework's forms designer's source code storage (ICSharpCode.FormsDesigner, not served): the documents of the code
// files a designer works on (an open editor's document, else one loaded from the file), and the designer's code file.
using System.Collections.Generic;
using System.IO;
using System.Text;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Editor;

namespace ICSharpCode.FormsDesigner
{
    public class DesignerSourceCodeStorage
    {
        readonly Dictionary<OpenedFile, IDocument> documents = new Dictionary<OpenedFile, IDocument>();

        public OpenedFile DesignerCodeFile { get; set; }

        public IDocument this[OpenedFile file] => file != null && documents.TryGetValue(file, out var document) ? document : null;

        public void AddFile(OpenedFile file, IDocument document, Encoding encoding) => documents[file] = document;

        public void RemoveFile(OpenedFile file) => documents.Remove(file);

        public bool ContainsFile(OpenedFile file) => documents.ContainsKey(file);

        public void LoadFile(OpenedFile file, Stream stream)
        {
            using (var reader = new StreamReader(stream, Encoding.UTF8, true))
                documents[file] = DocumentUtilitites.LoadDocumentFromBuffer(new StringTextBuffer(reader.ReadToEnd()));
        }
    }
}
