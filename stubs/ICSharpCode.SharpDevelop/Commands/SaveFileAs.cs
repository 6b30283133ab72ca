// Stand-in of the IDE framework's save-as command (ICSharpCode.SharpDevelop, not served): asks for a new name and saves
// the active view's file under it.
using System.IO;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop.Gui;

namespace ICSharpCode.SharpDevelop.Commands
{
    public class SaveFileAs
    {
        public void Run()
        {
            OpenedFile file = WorkbenchSingleton.Workbench?.ActiveViewContent?.PrimaryFile;
            if (file == null)
            {
                return;
            }
            using (var dialog = new SaveFileDialog { FileName = Path.GetFileName(file.FileName), InitialDirectory = Path.GetDirectoryName(file.FileName) })
            {
                if (dialog.ShowDialog(WorkbenchSingleton.MainWin32Window) == DialogResult.OK)
                {
                    file.SaveToDisk(dialog.FileName);
                }
            }
        }
    }
}
