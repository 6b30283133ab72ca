// Stand-in of the IDE framework's new-file dialog (Src.Gui.Dialogs.CreateSolution, not served; a WPF window there, a
// Windows Forms dialog here): asks the name of the new file; OK creates the template's files.
using System.Drawing;
using System.Windows.Forms;

namespace Src.Gui.Dialogs.CreateSolution
{
    public class CreateFileView : Form
    {
        readonly CreateFileViewModel model;
        readonly TextBox name = new TextBox { Left = 12, Top = 12, Width = 300 };

        CreateFileView(CreateFileViewModel model)
        {
            this.model = model;
            Text = model.Template.Name;
            ClientSize = new Size(324, 80);
            name.Text = model.FileName;
            var ok = new Button { Text = "OK", Left = 156, Top = 44, DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", Left = 237, Top = 44, DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { name, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public static CreateFileView CreateNewFileDialog(CreateFileViewModel model, System.Windows.Window owner)
        {
            return new CreateFileView(model);
        }

        public new bool? ShowDialog()
        {
            if (base.ShowDialog() != DialogResult.OK || name.Text.Trim().Length == 0)
            {
                return false;
            }
            model.FileName = name.Text.Trim();
            model.CreateFiles();
            return true;
        }
    }
}
