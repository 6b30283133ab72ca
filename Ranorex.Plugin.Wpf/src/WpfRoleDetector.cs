/*
 * Holds a fixed table that maps full WPF control type names to detected roles, each role pairing a
 * generic role with a WPF-specific selection. A single shared instance exposes the table through
 * GetKnownMappings, and no lookup logic lives here.
 */
using System.Collections.Generic;
using Ranorex.Plugin.Wpf;

namespace Ranorex.Plugin
{
    /// <summary>
    /// The roles of the standard WPF control types, which the classic tree configuration hands to the application.
    /// </summary>
    internal sealed class WpfRoleDetector
    {
        /// <summary>
        /// Instance is initialized before knownMappings, which works because the private
        /// constructor does not read the table.
        /// </summary>
        public static readonly WpfRoleDetector Instance = new WpfRoleDetector();

        /// <summary>
        /// Eighteen entries keyed by exact full type names. Label and TextBlock both map to the
        /// Text role but keep different selections, and ScrollBar is listed under its Primitives
        /// namespace.
        /// </summary>
        private static readonly KeyValuePair<string, DetectedRole>[] knownMappings =
        {
            Map("System.Windows.Controls.Button", DetectedRole.Custom(RanorexRole.Button, WpfRoleSelection.Button)),
            Map("System.Windows.Controls.CheckBox", DetectedRole.Custom(RanorexRole.CheckBox, WpfRoleSelection.CheckBox)),
            Map("System.Windows.Controls.RadioButton", DetectedRole.Custom(RanorexRole.RadioButton, WpfRoleSelection.RadioButton)),
            Map("System.Windows.Controls.ComboBox", DetectedRole.Custom(RanorexRole.ComboBox, WpfRoleSelection.ComboBox)),
            Map("System.Windows.Controls.DatePicker", DetectedRole.Custom(RanorexRole.DateTime, WpfRoleSelection.Datepicker)),
            Map("System.Windows.Controls.Label", DetectedRole.Custom(RanorexRole.Text, WpfRoleSelection.Label)),
            Map("System.Windows.Controls.TextBlock", DetectedRole.Custom(RanorexRole.Text, WpfRoleSelection.TextBlock)),
            Map("System.Windows.Controls.ListView", DetectedRole.Custom(RanorexRole.List, WpfRoleSelection.ListView)),
            Map("System.Windows.Controls.ListViewItem", DetectedRole.Custom(RanorexRole.ListItem, WpfRoleSelection.ListViewItem)),
            Map("System.Windows.Controls.MenuItem", DetectedRole.Custom(RanorexRole.MenuItem, WpfRoleSelection.MenuItem)),
            Map("System.Windows.Controls.ProgressBar", DetectedRole.Custom(RanorexRole.ProgressBar, WpfRoleSelection.ProgressBar)),
            Map("System.Windows.Controls.Slider", DetectedRole.Custom(RanorexRole.Slider, WpfRoleSelection.Slider)),
            Map("System.Windows.Controls.Primitives.ScrollBar", DetectedRole.Custom(RanorexRole.ScrollBar, WpfRoleSelection.ScrollBar)),
            Map("System.Windows.Controls.TabItem", DetectedRole.Custom(RanorexRole.TabPage, WpfRoleSelection.TabItem)),
            Map("System.Windows.Controls.ToolTip", DetectedRole.Custom(RanorexRole.ToolTip, WpfRoleSelection.ToolTip)),
            Map("System.Windows.Controls.TreeViewItem", DetectedRole.Custom(RanorexRole.TreeItem, WpfRoleSelection.TreeViewItem)),
            Map("System.Windows.Controls.DataGridRow", DetectedRole.Custom(RanorexRole.Row, WpfRoleSelection.DataGridRow)),
            Map("System.Windows.Window", DetectedRole.Custom(RanorexRole.Form, WpfRoleSelection.Window)),
        };

        private WpfRoleDetector()
        {
        }

        public IEnumerable<KeyValuePair<string, DetectedRole>> GetKnownMappings()
        {
            // Returns the static array itself, in declared order, not a copy.
            return knownMappings;
        }

        private static KeyValuePair<string, DetectedRole> Map(string typeName, DetectedRole role)
        {
            return new KeyValuePair<string, DetectedRole>(typeName, role);
        }
    }
}
