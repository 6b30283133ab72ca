/*
 * Edits a PathBuildOptions object that is read on Load from Config, or from the current
 * configuration when Config is null. OK copies the numeric boxes and the grid rows back into that
 * same object, writes it into the configuration and, when WriteToUserSettings is true, saves the
 * configuration to the user settings. The constructor places every control by hand, and AddNumeric
 * lays out each label and box pair at a given top. Cancel only closes the form through its
 * DialogResult, so the configuration stays unchanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Core.Path;

namespace Ranorex.Controls
{
    using Button = System.Windows.Forms.Button;
    using Form = System.Windows.Forms.Form;
    using Label = System.Windows.Forms.Label;

    /// <summary>
    /// Edits the RxPath generation options of a configuration (setting 'rxpath.pathbuildoptions'):
    /// the cost factors, the default capability cost and the cost of each capability.
    /// </summary>
    public class RxPathOptionsForm : Form
    {
        private readonly NumericUpDown numericCapCostFactor;
        private readonly NumericUpDown numericSiblingCostFactor;
        private readonly NumericUpDown numericAttributeCostFactor;
        private readonly NumericUpDown numericDefaultCapCost;
        private readonly DataGridView gridCapCosts;
        private readonly Button buttonOk;
        private readonly Button buttonCancel;
        /// <summary>
        /// Filled in Load and written back in buttonOk_Click, so OK needs Load to have run first.
        /// </summary>
        private PathBuildOptions options;

        public RxPathOptionsForm()
        {
            Text = "RxPath Generation Options";
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(420, 400);
            // A caller can switch this off after construction to change only the configuration
            // object.
            WriteToUserSettings = true;

            // Rows sit 28 pixels apart. The factors keep two decimal places, while the default
            // cost is a whole number.
            numericCapCostFactor = AddNumeric("Capability cost factor:", 12, 2, 1000);
            numericSiblingCostFactor = AddNumeric("Sibling cost factor:", 40, 2, 1000);
            numericAttributeCostFactor = AddNumeric("Attribute cost factor:", 68, 2, 1000);
            numericDefaultCapCost = AddNumeric("Default capability cost:", 96, 0, 100000);

            gridCapCosts = new DataGridView
            {
                Location = new Point(12, 130),
                Size = new Size(396, 224),
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                RowHeadersWidth = 24
            };
            gridCapCosts.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Capability", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            // With ValueType int, the grid converts typed text to int, which lets OK test the cell
            // with "is int".
            gridCapCosts.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Cost", Width = 80, ValueType = typeof(int) });
            // Handling DataError keeps the grid from showing its default error dialog when a cell
            // fails to convert, such as text in Cost, and Cancel keeps that edit from being
            // committed.
            gridCapCosts.DataError += (s, e) => e.Cancel = true;

            buttonOk = new Button { Text = "OK", Location = new Point(252, 364), Size = new Size(75, 26), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            buttonOk.Click += buttonOk_Click;
            buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(333, 364), Size = new Size(75, 26), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };

            // The labels and numeric boxes were already added by AddNumeric.
            Controls.AddRange(new Control[] { gridCapCosts, buttonOk, buttonCancel });
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
            // Values are read on Load rather than in the constructor, so Config can be set after
            // construction.
            Load += RxPathOptionsForm_Load;
        }

        /// <summary>
        /// Gets or sets the configuration whose options are edited (default: the current configuration).
        /// </summary>
        public Core.Configuration Config { get; set; }

        /// <summary>
        /// Gets or sets whether OK also writes the configuration to the user settings file
        /// (default true); otherwise only the configuration object is changed.
        /// </summary>
        public bool WriteToUserSettings { get; set; }

        private NumericUpDown AddNumeric(string text, int top, int decimalPlaces, int maximum)
        {
            var label = new Label { Text = text, AutoSize = true, Location = new Point(12, top + 3) };
            // Load assigns stored values directly, so each value must lie between 0 and this
            // maximum, or NumericUpDown throws ArgumentOutOfRangeException.
            var numeric = new NumericUpDown { Location = new Point(200, top), Width = 100, DecimalPlaces = decimalPlaces, Maximum = maximum };
            Controls.Add(label);
            Controls.Add(numeric);
            return numeric;
        }

        private void RxPathOptionsForm_Load(object sender, EventArgs e)
        {
            options = PathBuildOptions.CreateFromConfig(Config ?? Core.Configuration.Current);
            numericCapCostFactor.Value = (decimal)options.CapCostFactor;
            numericSiblingCostFactor.Value = (decimal)options.SiblingCostFactor;
            numericAttributeCostFactor.Value = (decimal)options.AttributeCostFactor;
            numericDefaultCapCost.Value = options.DefaultCapCost;
            foreach (var capCost in options.CapCost)
                gridCapCosts.Rows.Add(capCost.Key, capCost.Value);
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            var config = Config ?? Core.Configuration.Current;
            options.CapCostFactor = (double)numericCapCostFactor.Value;
            options.SiblingCostFactor = (double)numericSiblingCostFactor.Value;
            options.AttributeCostFactor = (double)numericAttributeCostFactor.Value;
            options.DefaultCapCost = (int)numericDefaultCapCost.Value;
            // The dictionary is rebuilt from the rows, so a capability deleted in the grid is
            // dropped from the options.
            options.CapCost.Clear();
            foreach (DataGridViewRow row in gridCapCosts.Rows)
            {
                var name = row.Cells[0].Value as string;
                // Skips the grid's blank new row and any row without a capability name.
                if (row.IsNewRow || string.IsNullOrEmpty(name))
                    continue;
                // An empty or non-int cost falls back to the default just set above; for example,
                // a default of 50 and an empty cost store 50. When a name appears twice, the later
                // row's cost wins.
                options.CapCost[name] = row.Cells[1].Value is int cost ? cost : options.DefaultCapCost;
            }

            // This only changes the configuration object. Saving to the user settings is the
            // separate step below.
            options.SetToConfig(config);
            if (WriteToUserSettings)
                config.TrySaveToUserSettings();

            // Setting DialogResult before Close lets a ShowDialog caller see OK.
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
