// Stand-in of the IDE framework's display binding (ICSharpCode.SharpDevelop, not served): makes the view content of a
// file type.
using System.IO;
using ICSharpCode.SharpDevelop.Gui;

namespace ICSharpCode.SharpDevelop
{
    public interface IDisplayBinding
    {
        bool IsPreferredBindingForFile(string fileName);
        bool CanCreateContentForFile(string fileName);
        double AutoDetectFileContent(string fileName, Stream fileContent, string detectedMimeType);
        IViewContent CreateContentForFile(OpenedFile file);
    }
}
