/*
 * Shows the RawText plug-in's process and window class patterns as rows of a grid and writes the
 * edited rows back to the plug-in. The constructor builds the grid, OK and Cancel buttons in code
 * and fills the grid from RawTextFlavor.Instance, process patterns first and class patterns
 * second. On OK, every named row is parsed as a regular expression. The flavor's two lists are
 * replaced and saved only when every pattern is valid. The first invalid pattern stops the handler
 * with a warning and leaves the dialog open.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Ranorex.Plugin;

namespace Ranorex.Controls
{
    using Button = System.Windows.Forms.Button;
    using Form = System.Windows.Forms.Form;

    /// <summary>
    /// Edits the RawText plug-in's white list (setting 'plugins.rawtext.whitelist'): the process and
    /// window class names, as regular expressions, whose windows are searched for GDI text.
    /// </summary>
    public class RawTextSettingsForm : Form
    {
        /// <summary>
        /// The type column offers these two values; on OK a row goes to the class list only when
        /// its type equals ClassType, so any other or missing type counts as a process.
        /// </summary>
        internal const string ProcessType = "process";
        internal const string ClassType = "class";

        private readonly DataGridView grid;
        private readonly DataGridViewComboBoxColumn columnType;
        private readonly DataGridViewTextBoxColumn columnName;
        private readonly Button buttonOk;
        private readonly Button buttonCancel;

        public RawTextSettingsForm()
        {
            Text = "RawText Settings";
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(480, 300);
            // The default is set here, before the caller can change it, and is read only when OK
            // is clicked.
            WriteToUserSettings = true;

            columnType = new DataGridViewComboBoxColumn { HeaderText = "Type", Width = 100, FlatStyle = FlatStyle.Flat };
            columnType.Items.AddRange(ProcessType, ClassType);
            columnName = new DataGridViewTextBoxColumn { HeaderText = "Name (regular expression)", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill };
            grid = new DataGridView
            {
                Location = new Point(12, 12),
                Size = new Size(456, 240),
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                AllowUserToAddRows = true,
                AllowUserToDeleteRows = true,
                RowHeadersWidth = 24
            };
            grid.Columns.AddRange(columnType, columnName);
            // A row the user starts in the grid begins as a process entry, so a row given only a
            // name still has a type.
            grid.DefaultValuesNeeded += (s, e) => e.Row.Cells[0].Value = ProcessType;

            buttonOk = new Button { Text = "OK", Location = new Point(312, 262), Size = new Size(75, 26), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            buttonOk.Click += buttonOk_Click;
            // The button's DialogResult closes a modally shown form without a handler, so Cancel
            // never touches the plug-in's lists.
            buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(393, 262), Size = new Size(75, 26), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };

            Controls.AddRange(new Control[] { grid, buttonOk, buttonCancel });
            // Enter runs the OK handler and Escape the Cancel button.
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;

            var flavor = RawTextFlavor.Instance;
            // Each row shows the pattern text that Regex.ToString returns, which is what the OK
            // handler parses again.
            foreach (Regex name in flavor.ProcessNames)
                grid.Rows.Add(ProcessType, name.ToString());
            foreach (Regex name in flavor.ClassNames)
                grid.Rows.Add(ClassType, name.ToString());
        }

        /// <summary>
        /// Gets or sets whether OK also writes the configuration to the user settings file
        /// (default true); otherwise only the current configuration is changed.
        /// </summary>
        public bool WriteToUserSettings { get; set; }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            var flavor = RawTextFlavor.Instance;
            var processNames = new System.Collections.Generic.List<Regex>();
            var classNames = new System.Collections.Generic.List<Regex>();
            foreach (DataGridViewRow row in grid.Rows)
            {
                // The grid's empty row for new input is skipped, since it holds no user entry.
                if (row.IsNewRow)
                    continue;
                string name = row.Cells[1].Value as string;
                // Rows with a null or empty name are dropped rather than rejected; clearing a name
                // removes the entry just as deleting the row does.
                if (string.IsNullOrEmpty(name))
                    continue;

                Regex regex;
                try
                {
                    // An invalid pattern makes the Regex constructor throw ArgumentException,
                    // which is caught below.
                    regex = new Regex(name, RegexOptions.Compiled);
                }
                catch (ArgumentException ex)
                {
                    // The offending cell is focused and the handler returns before any list is
                    // changed, so the flavor keeps its old patterns.
                    grid.CurrentCell = row.Cells[1];
                    MessageBox.Show(this, "'" + name + "' is not a valid regular expression: " + ex.Message, Text,
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                (ClassType.Equals(row.Cells[0].Value) ? classNames : processNames).Add(regex);
            }

            // The lists are cleared and refilled only after every row parsed, so the flavor never
            // holds a partly edited set.
            flavor.ProcessNames.Clear();
            flavor.ClassNames.Clear();
            processNames.ForEach(flavor.ProcessNames.Add);
            classNames.ForEach(flavor.ClassNames.Add);
            // WriteToUserSettings chooses whether the user settings file is written or only the
            // current configuration is changed.
            flavor.SaveToConfig(WriteToUserSettings);

            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
