// Stand-in of the IDE framework's code editor add-in (ICSharpCode.AvalonEdit.AddIn, not served): the display binding of text
// files: any file opens in a code editor.
using System.IO;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;

namespace ICSharpCode.AvalonEdit.AddIn
{
    public class AvalonEditDisplayBinding : IDisplayBinding
    {
        public bool IsPreferredBindingForFile(string fileName) => true;

        public bool CanCreateContentForFile(string fileName) => true;

        public double AutoDetectFileContent(string fileName, Stream fileContent, string detectedMimeType) => 1;

        public IViewContent CreateContentForFile(OpenedFile file) => new AvalonEditViewContent(file);
    }
}
