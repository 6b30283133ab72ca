using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ranorex.Common.Types;

namespace Ranorex.Controls.Dialogs.Models.ChooseTestExecutable
{
    using Button = System.Windows.Forms.Button;
    using Control = System.Windows.Forms.Control;
    using Form = System.Windows.Forms.Form;
    using ListBox = System.Windows.Forms.ListBox;

    /// <summary>
    /// Finds the test executable that runs a test suite: the one named after the suite in the
    /// suite's folder, else the only executable there, else the one the user picks.
    /// </summary>
    public static class ChooseTestExecutableService
    {
        /// <summary>
        /// Without any executable in the folder the suite's own name is returned, so that the
        /// caller reports the missing file. None when the user cancels the choice.
        /// </summary>
        public static Opt<AbsoluteFilePath> FindForTestSuite(string testSuitePath, IWin32Window owner)
        {
            var directory = Path.GetDirectoryName(Path.GetFullPath(testSuitePath));
            var ownExecutable = Path.Combine(directory, Path.GetFileNameWithoutExtension(testSuitePath) + ".exe");
            var executables = Directory.GetFiles(directory, "*.exe").OrderBy(f => f, StringComparer.OrdinalIgnoreCase).ToArray();

            if (File.Exists(ownExecutable) || executables.Length == 0)
                return Opt.From(AbsoluteFilePath.FromString(ownExecutable));
            if (executables.Length == 1)
                return Opt.From(AbsoluteFilePath.FromString(executables[0]));

            var chosen = Choose(executables, owner);
            return chosen == null ? Opt<AbsoluteFilePath>.None : Opt.From(AbsoluteFilePath.FromString(chosen));
        }

        private static string Choose(string[] executables, IWin32Window owner)
        {
            using (var form = new Form())
            using (var list = new ListBox())
            using (var ok = new Button())
            using (var cancel = new Button())
            {
                form.Text = "Choose the test executable";
                form.StartPosition = FormStartPosition.CenterParent;
                form.ClientSize = new System.Drawing.Size(420, 220);
                form.MinimizeBox = form.MaximizeBox = false;
                list.Dock = DockStyle.Top;
                list.Height = 180;
                list.Items.AddRange(executables.Select(Path.GetFileName).ToArray());
                list.SelectedIndex = 0;
                list.DoubleClick += (s, e) => form.DialogResult = DialogResult.OK;
                ok.Text = "OK";
                ok.DialogResult = DialogResult.OK;
                ok.SetBounds(250, 188, 75, 25);
                cancel.Text = "Cancel";
                cancel.DialogResult = DialogResult.Cancel;
                cancel.SetBounds(335, 188, 75, 25);
                form.Controls.AddRange(new Control[] { list, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;

                return form.ShowDialog(owner) == DialogResult.OK && list.SelectedIndex >= 0
                    ? executables[list.SelectedIndex]
                    : null;
            }
        }
    }
}
