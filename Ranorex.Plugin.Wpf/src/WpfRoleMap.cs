/*
 * Resolves role keys produced by the WPF role detector into IWpfRole implementations through one
 * static lookup table. The static constructor builds the table once, before first use. GetRole
 * then answers every lookup from it, and any key not in the table falls back to a shared unknown
 * passthrough. The table has two kinds of keys. Passthrough keys wrap a plain RanorexRole and
 * mostly map to a WpfPassthrough of the matching Core.Role. Custom keys pair a RanorexRole with a
 * WpfRoleSelection and map to dedicated role singletons. GetKnownMappings reuses GetRole to attach
 * a resolved role to each mapping the detector reports.
 */
using System.Collections.Generic;
using System.Linq;

using Ranorex.Common.Collections;
using Ranorex.Plugin.Wpf;
using static Ranorex.Plugin.Wpf.WpfRoleSelection;

namespace Ranorex.Plugin
{
	static class WpfRoleMap
	{
		/// <summary>
		/// The enum's zero value, so a detected role that carries no role still has a table entry
		/// and resolves to an unknown passthrough.
		/// </summary>
		const RanorexRole None = default(RanorexRole);
		/// <summary>
		/// These class constants take precedence over the same-named members imported by the using
		/// static directive. Inside this class a bare Button is therefore the RanorexRole, which is
		/// why the table spells out WpfRoleSelection wherever it means the selection.
		/// </summary>
		const RanorexRole Button = RanorexRole.Button;
		const RanorexRole Cell = RanorexRole.Cell;
		const RanorexRole CheckBox = RanorexRole.CheckBox;
		const RanorexRole Column = RanorexRole.Column;
		const RanorexRole ComboBox = RanorexRole.ComboBox;
		const RanorexRole Container = RanorexRole.Container;
		const RanorexRole ContextMenu = RanorexRole.ContextMenu;
		const RanorexRole DateTime = RanorexRole.DateTime;
		const RanorexRole Desktop = RanorexRole.Desktop;

		const RanorexRole Form = RanorexRole.Form;
		const RanorexRole Grip = RanorexRole.Grip;
		const RanorexRole Host = RanorexRole.Host;
		const RanorexRole Indicator = RanorexRole.Indicator;
		const RanorexRole Link = RanorexRole.Link;
		const RanorexRole List = RanorexRole.List;
		const RanorexRole ListItem = RanorexRole.ListItem;
		const RanorexRole MenuBar = RanorexRole.MenuBar;
		const RanorexRole MenuItem = RanorexRole.MenuItem;
		const RanorexRole Picture = RanorexRole.Picture;
		const RanorexRole ProgressBar = RanorexRole.ProgressBar;
		const RanorexRole RadioButton = RanorexRole.RadioButton;
		const RanorexRole Row = RanorexRole.Row;
		const RanorexRole ScrollBar = RanorexRole.ScrollBar;
		const RanorexRole Separator = RanorexRole.Separator;
		const RanorexRole Slider = RanorexRole.Slider;
		const RanorexRole StatusBar = RanorexRole.StatusBar;
		const RanorexRole Table = RanorexRole.Table;
		const RanorexRole TabPage = RanorexRole.TabPage;
		const RanorexRole TabPageList = RanorexRole.TabPageList;
		const RanorexRole Text = RanorexRole.Text;
		const RanorexRole TitleBar = RanorexRole.TitleBar;
		const RanorexRole ToolBar = RanorexRole.ToolBar;
		const RanorexRole ToolTip = RanorexRole.ToolTip;
		const RanorexRole Tree = RanorexRole.Tree;
		const RanorexRole TreeItem = RanorexRole.TreeItem;
		const RanorexRole Unknown = RanorexRole.Unknown;
		const RanorexRole Foreign = RanorexRole.Foreign;
		
		/// <summary>
		/// Filled only by the static constructor and read by GetRole. If two keys in the
		/// initializer compare equal, Dictionary.Add throws during type initialization and every
		/// later use of this class fails.
		/// </summary>
		readonly static Dictionary<DetectedRole, IWpfRole> DetectedRoleMap;
		/// <summary>
		/// Returned by GetRole for any key missing from the table. It is a separate object from the
		/// None and Unknown entries, although all three wrap Core.Role.Unknown.
		/// </summary>
		readonly static WpfPassthrough UnknownPassthrough;

		static WpfRoleMap()
		{
			UnknownPassthrough = new WpfPassthrough(Core.Role.Unknown);
			DetectedRoleMap = GetDetectedRoleMap();
		}

		/// <summary>
		/// Never returns null. For example, a Custom key whose selection is not listed for that
		/// role misses the lookup and gets UnknownPassthrough.
		/// </summary>
		public static IWpfRole GetRole(DetectedRole key)
		{
			IWpfRole role;
			if (DetectedRoleMap.TryGetValue(key, out role))
			{
				return role;
			}

			return UnknownPassthrough;
		}

		/// <summary>
		/// Select is lazy, so GetRole runs only while the result is enumerated. A detector value
		/// with no table entry appears here as the unknown passthrough rather than being dropped.
		/// </summary>
		public static IEnumerable<KeyValuePair<string, IWpfRole>> GetKnownMappings()
		{
			return WpfRoleDetector.Instance.GetKnownMappings()
				.Select(x => Ranorex.Common.Collections.KeyValuePair.From(x.Key, GetRole(x.Value)));
		}

		/// <summary>
		/// Most passthrough entries create a fresh WpfPassthrough around the same-named Core.Role.
		/// There are two exceptions: Form maps to WpfSlimForm and Foreign maps to WpfForeign.
		/// </summary>
		static Dictionary<DetectedRole, IWpfRole> GetDetectedRoleMap()
		{
			// Custom keys select richer implementations for specific WPF control kinds. Three
			// roles are split by selection: Cell has ColumnHeader, Content and RowHeader; Text has
			// FlowDocument, Label and TextBlock; Container has Items and HwndHost.
			// Custom(Container, HwndHost) shares WpfForeign with Passthrough(Foreign), and
			// Custom(Form, Window) gets the full WpfForm rather than the slim one.
			return new Dictionary<DetectedRole, IWpfRole> {
				{ DetectedRole.Passthrough(None), new WpfPassthrough(Core.Role.Unknown)},
				{ DetectedRole.Passthrough(Button), new WpfPassthrough(Core.Role.Button)},
				{ DetectedRole.Passthrough(Cell), new WpfPassthrough(Core.Role.Cell)},
				{ DetectedRole.Passthrough(CheckBox), new WpfPassthrough(Core.Role.CheckBox)},
				{ DetectedRole.Passthrough(Column), new WpfPassthrough(Core.Role.Column)},
				{ DetectedRole.Passthrough(ComboBox), new WpfPassthrough(Core.Role.ComboBox)},
				{ DetectedRole.Passthrough(Container), new WpfPassthrough(Core.Role.Container)},
				{ DetectedRole.Passthrough(ContextMenu), new WpfPassthrough(Core.Role.ContextMenu)},
				{ DetectedRole.Passthrough(DateTime), new WpfPassthrough(Core.Role.DateTime)},
				{ DetectedRole.Passthrough(Desktop), new WpfPassthrough(Core.Role.Desktop)},
				{ DetectedRole.Passthrough(Form), WpfSlimForm.Instance},
				{ DetectedRole.Passthrough(Grip), new WpfPassthrough(Core.Role.Grip)},
				{ DetectedRole.Passthrough(Host), new WpfPassthrough(Core.Role.Host)},
				{ DetectedRole.Passthrough(Indicator), new WpfPassthrough(Core.Role.Indicator)},
				{ DetectedRole.Passthrough(Link), new WpfPassthrough(Core.Role.Link)},
				{ DetectedRole.Passthrough(List), new WpfPassthrough(Core.Role.List)},
				{ DetectedRole.Passthrough(ListItem), new WpfPassthrough(Core.Role.ListItem)},
				{ DetectedRole.Passthrough(MenuBar), new WpfPassthrough(Core.Role.MenuBar)},
				{ DetectedRole.Passthrough(MenuItem), new WpfPassthrough(Core.Role.MenuItem)},
				{ DetectedRole.Passthrough(Picture), new WpfPassthrough(Core.Role.Picture)},
				{ DetectedRole.Passthrough(ProgressBar), new WpfPassthrough(Core.Role.ProgressBar)},
				{ DetectedRole.Passthrough(RadioButton), new WpfPassthrough(Core.Role.RadioButton)},
				{ DetectedRole.Passthrough(Row), new WpfPassthrough(Core.Role.Row)},
				{ DetectedRole.Passthrough(ScrollBar), new WpfPassthrough(Core.Role.ScrollBar)},
				{ DetectedRole.Passthrough(Separator), new WpfPassthrough(Core.Role.Separator)},
				{ DetectedRole.Passthrough(Slider), new WpfPassthrough(Core.Role.Slider)},
				{ DetectedRole.Passthrough(StatusBar), new WpfPassthrough(Core.Role.StatusBar)},
				{ DetectedRole.Passthrough(Table), new WpfPassthrough(Core.Role.Table)},
				{ DetectedRole.Passthrough(TabPage), new WpfPassthrough(Core.Role.TabPage)},
				{ DetectedRole.Passthrough(TabPageList), new WpfPassthrough(Core.Role.TabPageList)},
				{ DetectedRole.Passthrough(Text), new WpfPassthrough(Core.Role.Text)},
				{ DetectedRole.Passthrough(TitleBar), new WpfPassthrough(Core.Role.TitleBar)},
				{ DetectedRole.Passthrough(ToolBar), new WpfPassthrough(Core.Role.ToolBar)},
				{ DetectedRole.Passthrough(ToolTip), new WpfPassthrough(Core.Role.ToolTip)},
				{ DetectedRole.Passthrough(Tree), new WpfPassthrough(Core.Role.Tree)},
				{ DetectedRole.Passthrough(TreeItem), new WpfPassthrough(Core.Role.TreeItem)},
				{ DetectedRole.Passthrough(Unknown), new WpfPassthrough(Core.Role.Unknown)},
				{ DetectedRole.Passthrough(Foreign), WpfForeign.Instance},
				{ DetectedRole.Custom(Button, WpfRoleSelection.Button), WpfButton.Instance},
				{ DetectedRole.Custom(CheckBox, WpfRoleSelection.CheckBox), WpfCheckBox.Instance},
				{ DetectedRole.Custom(Cell, WpfRoleSelection.ColumnHeader), WpfColumnHeaderCell.Instance},
				{ DetectedRole.Custom(Cell, WpfRoleSelection.Content), WpfContentCell.Instance},
				{ DetectedRole.Custom(Column, WpfRoleSelection.GridViewColumn), WpfColumn.Instance},
				{ DetectedRole.Custom(ComboBox, WpfRoleSelection.ComboBox), WpfComboBox.Instance},
				{ DetectedRole.Custom(Container, WpfRoleSelection.Items), WpfContainer.Instance},
				{ DetectedRole.Custom(DateTime, WpfRoleSelection.Datepicker), WpfDateTime.Instance},
				{ DetectedRole.Custom(Text, WpfRoleSelection.FlowDocument), WpfDocument.Instance},
				{ DetectedRole.Custom(Container, WpfRoleSelection.HwndHost), WpfForeign.Instance},
				{ DetectedRole.Custom(Form, WpfRoleSelection.Window), WpfForm.Instance},
				{ DetectedRole.Custom(Text, WpfRoleSelection.Label), WpfLabel.Instance},
				{ DetectedRole.Custom(List, WpfRoleSelection.ListView), WpfList.Instance},
				{ DetectedRole.Custom(ListItem, WpfRoleSelection.ListViewItem), WpfListItem.Instance},
				{ DetectedRole.Custom(MenuItem, WpfRoleSelection.MenuItem), WpfMenuItem.Instance},
				{ DetectedRole.Custom(Cell, WpfRoleSelection.RowHeader), WpfRowHeaderCell.Instance},
				{ DetectedRole.Custom(ProgressBar, WpfRoleSelection.ProgressBar), WpfProgressBar.Instance},
				{ DetectedRole.Custom(Row, WpfRoleSelection.DataGridRow), WpfRow.Instance},
				{ DetectedRole.Custom(RadioButton, WpfRoleSelection.RadioButton), WpfRadioButton.Instance},
				{ DetectedRole.Custom(Slider, WpfRoleSelection.Slider), WpfSlider.Instance},
				{ DetectedRole.Custom(ScrollBar, WpfRoleSelection.ScrollBar), WpfScrollBar.Instance},
				{ DetectedRole.Custom(TabPage, WpfRoleSelection.TabItem), WpfTabPage.Instance},
				{ DetectedRole.Custom(Text, WpfRoleSelection.TextBlock), WpfText.Instance},
				{ DetectedRole.Custom(ToolTip, WpfRoleSelection.ToolTip), WpfToolTip.Instance},
				{ DetectedRole.Custom(TreeItem, WpfRoleSelection.TreeViewItem), WpfTreeItem.Instance},
				};
		}
	}
}
