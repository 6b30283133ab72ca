/*
 * Resolves a detected role key to the IWpfRole that handles attribute reads, writes and actions
 * for it. The table is built once by a static initializer and only read afterwards. Passthrough
 * keys wrap a plain RanorexRole and mostly map to a generic WpfPassthrough carrying the matching
 * Role. Custom keys pair a RanorexRole with a WpfRoleSelection and resolve to singleton classes
 * such as WpfDocument, WpfLabel or WpfForm. A key missing from the table resolves to a shared
 * Unknown passthrough, so GetRole never returns null.
 */
using System;
using System.Collections.Generic;

using Ranorex.Core;
using Ranorex.Plugin.Wpf;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Holds no state besides the table and the fallback, both created during type initialization.
    /// </summary>
    internal static class WpfRoleMap
    {
        /// <summary>
        /// Static initializers run in declaration order, so this is filled before
        /// UnknownPassthrough exists; GetDetectedRoleMap must therefore not read
        /// UnknownPassthrough, which would still be null at that point.
        /// </summary>
        private static readonly Dictionary<DetectedRole, IWpfRole> DetectedRoleMap = GetDetectedRoleMap();

        /// <summary>
        /// A single TryGetValue lookup. A miss, e.g. a Custom key whose RanorexRole and
        /// WpfRoleSelection pairing is not listed, returns UnknownPassthrough instead of null or an
        /// exception.
        /// </summary>
        public static IWpfRole GetRole( DetectedRole key )
        {
            if( DetectedRoleMap.TryGetValue( key, out var role ) )
            {
                return role;
            }

            return UnknownPassthrough;
        }

        /// <summary>
        /// One shared fallback instance for every unmatched key. It is a separate object from the
        /// two Role.Unknown passthroughs stored in the table, though it is built with the same
        /// Role.Unknown argument.
        /// </summary>
        private static readonly WpfPassthrough UnknownPassthrough
            = new WpfPassthrough( Role.Unknown );

        /// <summary>
        /// Builds a new dictionary on each call; within this class it is called only from the
        /// DetectedRoleMap initializer.
        /// </summary>
        private static Dictionary<DetectedRole, IWpfRole> GetDetectedRoleMap()
        {
            // Index initializers call the indexer setter, so a repeated key would silently replace
            // the earlier entry instead of throwing as Add would. Passthrough Form goes to
            // WpfSlimForm, while the Custom Window selection gets WpfForm. UnindexedRelation maps
            // to Role.Unknown, and WpfForeignObject shares WpfForeign.Instance with the Custom
            // HwndHost container. Several Custom keys share a RanorexRole (Cell with ColumnHeader,
            // Content and RowHeader; Text with FlowDocument, Label and TextBlock) and are told
            // apart only by the WpfRoleSelection.
            return new Dictionary<DetectedRole, IWpfRole>
            {
                [DetectedRole.Passthrough( RanorexRole.Unknown )] = new WpfPassthrough( Role.Unknown ),
                [DetectedRole.Passthrough( RanorexRole.Button )] = new WpfPassthrough( Role.Button ),
                [DetectedRole.Passthrough( RanorexRole.Cell )] = new WpfPassthrough( Role.Cell ),
                [DetectedRole.Passthrough( RanorexRole.CheckBox )] = new WpfPassthrough( Role.CheckBox ),
                [DetectedRole.Passthrough( RanorexRole.Column )] = new WpfPassthrough( Role.Column ),
                [DetectedRole.Passthrough( RanorexRole.ComboBox )] = new WpfPassthrough( Role.ComboBox ),
                [DetectedRole.Passthrough( RanorexRole.Container )] = new WpfPassthrough( Role.Container ),
                [DetectedRole.Passthrough( RanorexRole.ContextMenu )] = new WpfPassthrough( Role.ContextMenu ),
                [DetectedRole.Passthrough( RanorexRole.DateTime )] = new WpfPassthrough( Role.DateTime ),
                [DetectedRole.Passthrough( RanorexRole.Desktop )] = new WpfPassthrough( Role.Desktop ),
                [DetectedRole.Passthrough( RanorexRole.Form )] = WpfSlimForm.Instance,
                [DetectedRole.Passthrough( RanorexRole.Grip )] = new WpfPassthrough( Role.Grip ),
                [DetectedRole.Passthrough( RanorexRole.Host )] = new WpfPassthrough( Role.Host ),
                [DetectedRole.Passthrough( RanorexRole.Indicator )] = new WpfPassthrough( Role.Indicator ),
                [DetectedRole.Passthrough( RanorexRole.Link )] = new WpfPassthrough( Role.Link ),
                [DetectedRole.Passthrough( RanorexRole.List )] = new WpfPassthrough( Role.List ),
                [DetectedRole.Passthrough( RanorexRole.ListItem )] = new WpfPassthrough( Role.ListItem ),
                [DetectedRole.Passthrough( RanorexRole.MenuBar )] = new WpfPassthrough( Role.MenuBar ),
                [DetectedRole.Passthrough( RanorexRole.MenuItem )] = new WpfPassthrough( Role.MenuItem ),
                [DetectedRole.Passthrough( RanorexRole.Picture )] = new WpfPassthrough( Role.Picture ),
                [DetectedRole.Passthrough( RanorexRole.ProgressBar )] = new WpfPassthrough( Role.ProgressBar ),
                [DetectedRole.Passthrough( RanorexRole.RadioButton )] = new WpfPassthrough( Role.RadioButton ),
                [DetectedRole.Passthrough( RanorexRole.Row )] = new WpfPassthrough( Role.Row ),
                [DetectedRole.Passthrough( RanorexRole.ScrollBar )] = new WpfPassthrough( Role.ScrollBar ),
                [DetectedRole.Passthrough( RanorexRole.Separator )] = new WpfPassthrough( Role.Separator ),
                [DetectedRole.Passthrough( RanorexRole.Slider )] = new WpfPassthrough( Role.Slider ),
                [DetectedRole.Passthrough( RanorexRole.StatusBar )] = new WpfPassthrough( Role.StatusBar ),
                [DetectedRole.Passthrough( RanorexRole.Table )] = new WpfPassthrough( Role.Table ),
                [DetectedRole.Passthrough( RanorexRole.TabPage )] = new WpfPassthrough( Role.TabPage ),
                [DetectedRole.Passthrough( RanorexRole.TabPageList )] = new WpfPassthrough( Role.TabPageList ),
                [DetectedRole.Passthrough( RanorexRole.Text )] = new WpfPassthrough( Role.Text ),
                [DetectedRole.Passthrough( RanorexRole.TitleBar )] = new WpfPassthrough( Role.TitleBar ),
                [DetectedRole.Passthrough( RanorexRole.ToolBar )] = new WpfPassthrough( Role.ToolBar ),
                [DetectedRole.Passthrough( RanorexRole.ToolTip )] = new WpfPassthrough( Role.ToolTip ),
                [DetectedRole.Passthrough( RanorexRole.Tree )] = new WpfPassthrough( Role.Tree ),
                [DetectedRole.Passthrough( RanorexRole.TreeItem )] = new WpfPassthrough( Role.TreeItem ),
                [DetectedRole.Passthrough( RanorexRole.UnindexedRelation )] = new WpfPassthrough( Role.Unknown ),
                [DetectedRole.Passthrough( RanorexRole.WpfForeignObject )] = WpfForeign.Instance,
                [DetectedRole.Custom( RanorexRole.Button, WpfRoleSelection.Button )] = WpfButton.Instance,
                [DetectedRole.Custom( RanorexRole.CheckBox, WpfRoleSelection.CheckBox )] = WpfCheckBox.Instance,
                [DetectedRole.Custom( RanorexRole.Cell, WpfRoleSelection.ColumnHeader )] = WpfColumnHeaderCell.Instance,
                [DetectedRole.Custom( RanorexRole.Cell, WpfRoleSelection.Content )] = WpfContentCell.Instance,
                [DetectedRole.Custom( RanorexRole.Column, WpfRoleSelection.GridViewColumn )] = WpfColumn.Instance,
                [DetectedRole.Custom( RanorexRole.ComboBox, WpfRoleSelection.ComboBox )] = WpfComboBox.Instance,
                [DetectedRole.Custom( RanorexRole.Container, WpfRoleSelection.Items )] = WpfContainer.Instance,
                [DetectedRole.Custom( RanorexRole.DateTime, WpfRoleSelection.Datepicker )] = WpfDateTime.Instance,
                [DetectedRole.Custom( RanorexRole.Text, WpfRoleSelection.FlowDocument )] = WpfDocument.Instance,
                [DetectedRole.Custom( RanorexRole.Container, WpfRoleSelection.HwndHost )] = WpfForeign.Instance,
                [DetectedRole.Custom( RanorexRole.Form, WpfRoleSelection.Window )] = WpfForm.Instance,
                [DetectedRole.Custom( RanorexRole.Text, WpfRoleSelection.Label )] = WpfLabel.Instance,
                [DetectedRole.Custom( RanorexRole.List, WpfRoleSelection.ListView )] = WpfList.Instance,
                [DetectedRole.Custom( RanorexRole.ListItem, WpfRoleSelection.ListViewItem )] = WpfListItem.Instance,
                [DetectedRole.Custom( RanorexRole.MenuItem, WpfRoleSelection.MenuItem )] = WpfMenuItem.Instance,
                [DetectedRole.Custom( RanorexRole.Cell, WpfRoleSelection.RowHeader )] = WpfRowHeaderCell.Instance,
                [DetectedRole.Custom( RanorexRole.ProgressBar, WpfRoleSelection.ProgressBar )] = WpfProgressBar.Instance,
                [DetectedRole.Custom( RanorexRole.Row, WpfRoleSelection.DataGridRow )] = WpfRow.Instance,
                [DetectedRole.Custom( RanorexRole.RadioButton, WpfRoleSelection.RadioButton )] = WpfRadioButton.Instance,
                [DetectedRole.Custom( RanorexRole.Slider, WpfRoleSelection.Slider )] = WpfSlider.Instance,
                [DetectedRole.Custom( RanorexRole.ScrollBar, WpfRoleSelection.ScrollBar )] = WpfScrollBar.Instance,
                [DetectedRole.Custom( RanorexRole.TabPage, WpfRoleSelection.TabItem )] = WpfTabPage.Instance,
                [DetectedRole.Custom( RanorexRole.Text, WpfRoleSelection.TextBlock )] = WpfText.Instance,
                [DetectedRole.Custom( RanorexRole.ToolTip, WpfRoleSelection.ToolTip )] = WpfToolTip.Instance,
                [DetectedRole.Custom( RanorexRole.TreeItem, WpfRoleSelection.TreeViewItem )] = WpfTreeItem.Instance
            };
        }
    }
}
