using System;
using System.Collections.Generic;
using System.Linq;

using Ranorex.Core;
using Ranorex.Plugin.Wpf;
using static Ranorex.Core.Configuration;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Exposes the native WPF specific (and a few UIA-related) settings for the Ranorex Tree View window
	/// </summary>
	public static class WpfConfiguration
	{
		#region Names of Configurations

		internal const string WpfTreeConfigurationSection = "WPF Tree";
		internal const string WpfMagicSection = "WPF Magic Tree";

		internal const string EnableWpfDebugID = "plugins.wpfnative.enablewpfdebug";
		internal const string IgnoreProcessesID = "plugins.wpfnative.proc.ignorelist";
		internal const string IgnoreAttributesID = "plugins.wpfnative.item.filter.attributes.prefixlist";
		internal const string AllowInstancePropertiesID = "plugins.wpfnative.attributes.allow";
		internal const string RealizeVirtualizedItemsID = "plugins.wpfnative.tree.realizedvirtualizeditems";
		internal const string ShowAllID = "plugins.wpfnative.tree.showall";
		internal const string NeverShowVisualID = "plugins.wpfnative.tree.showvisual.never";
		internal const string AlwaysShowVisualID = "plugins.wpfnative.tree.showvisual.always";
		internal const string SkipID = "plugins.wpfnative.tree.skip";
		internal const string SkipAndDescendID = "plugins.wpfnative.tree.skipanddescend";
		internal const string SkipAndDescendToSingleChildID = "plugins.wpfnative.tree.skipanddescend.singlechild";
		internal const string RemoveContentPresenterFromTree = "plugins.wpfnative.tree.removecontentpresenter";
		internal const string FlagsID = "plugins.wpfnative.flags";
		internal const string RoleMappingID = "plugins.wpfnative.roles";
		internal const string MagicSkipAndDescendID = "plugins.wpfnative.magictree.skipanddescend";
		internal const string WpfImprovedAlreadyForcedAsDefaultID = "plugins.wpfnative.tree.WpfImprovedAlreadyForcedAsDefault";

		private const string EntryFormatDescription = "\nExample: \"CurrentType|ParentType|ApparentParentType\"\nEach entry is a pipe (the | character) separated tuple of type-names for (current, parent, apparent-parent) elements. An empty field denotes match-all, e.g. \"FrameworkElement||\" matches for all parent and apparent-parent elements.";

		#endregion

		private static readonly CustomConfigurationParam flagParameter;

		#region Supported Settings

		/// <summary>
		/// Gets or sets a value indication whether the detailed WPF plugin debugging capability should be activated.
		/// </summary>
		public static bool EnableWpfDebugCapability
		{
			get { return Configuration.Current.Get<bool>(EnableWpfDebugID); }
			set { Configuration.Current[EnableWpfDebugID] = value; }
		}

		/// <summary>
		/// Three available settings named <see cref="WpfTreeSelection.UiaOnly"/>, <see cref="WpfTreeSelection.WpfPreferred"/>, and
		/// <see cref="WpfTreeSelection.UiaPreferred"/>, and <see cref="WpfTreeSelection.WpfOnly"/>.The first setting
		/// means that no WPF support by native plugin. However, UIAutomation is still enabled.The <see cref="WpfTreeSelection.WpfPreferred"/>
		/// means that elements of WPF and UIAutomation trees are returned as one single tree, where the WPF
		/// tree dominates the UI Automation tree. Same holds analogously for <see cref="WpfTreeSelection.UiaPreferred"/>.
		/// Finally, the <see cref="WpfTreeSelection.WpfOnly"/> sets the WPF plug in only. However, with this choice, one has no
		/// UIAutomation support by Ranorex at all.
		/// </summary>
		public static WpfTreeSelection WpfApplicationTrees
		{
			get { return UiaConfiguration.WpfApplicationTrees;}
			set { UiaConfiguration.WpfApplicationTrees = value; }
		}

		/// <summary>
		/// Gets or sets a list of processes to ignore if full WPF plugin was enabled.
		/// This just disables all WPF-changes introduced by the native plugin.
		/// Processes in the list will still provide WPF-information through the UIAutomation plugin.
		/// </summary>
		public static string[] DisableWpfNativeForProcesses
		{
			get { return Configuration.Current.Get<string[]>(IgnoreProcessesID); }
			set { UpdateList(value, DisableWpfNativeForProcesses, IgnoreProcessesID); }
		}

		/// <summary>
		/// This setting decides whether logically unconnected elements are shown with respect to
		/// parent and child: For example, disconnected items of bound trees will be shown as 
		/// children to the Container stub element.
		/// </summary>
		public static bool ShowCompleteVisualTree
		{
			get { return Configuration.Current.Get<bool>(ShowAllID); }
			set { Configuration.Current[ShowAllID] = value; }
		}

		/// <summary>
		/// By default, some WPf container (e.g. TreeView) virtualize their content; if
		/// setting this option to true, these containers expose all children, which may
		/// strongly decrease performance.
		/// </summary>
		public static bool RealizeVirtualizedItems
		{
			get { return Configuration.Current.Get<bool>(RealizeVirtualizedItemsID); }
			set { Configuration.Current[RealizeVirtualizedItemsID] = value; }
		}

		/// <summary>
		/// Use this setting to suppress the expansion of visual children for certain
		/// types.  For example, setting this to "System.Windows.Controls.StackPanel||" will
		/// prevent all stack-panels from descending into their visual children.
		/// </summary>
		public static IEnumerable<string> NeverShowVisual
		{
			get { return Configuration.Current.Get<string[]>(NeverShowVisualID); }
			set { UpdateList(value, NeverShowVisual, NeverShowVisualID); }
		}

		/// <summary>
		/// Use this setting to force the expansion of visual children for certain
		/// types even if a logical child is also present. For example, setting this to
		/// "System.Windows.Controls.ListBox||" will force the expansion of the visual
		/// children of all ListBox-elements even if those elements have logical children
		/// seeded for bound-collections etc.
		/// </summary>
		public static IEnumerable<string> AlwaysShowVisual
		{
			get { return Configuration.Current.Get<string[]>(AlwaysShowVisualID); }
			set { UpdateList(value, AlwaysShowVisual, AlwaysShowVisualID); }
		}

		/// <summary>
		/// Use this setting to for complete suppression of matching elements
		/// and their children. For example, setting this to
		/// "System.Windows.Controls.Border||" will eliminate all borders from
		/// the element tree and also remove their children.
		/// </summary>
		public static IEnumerable<string> Skip
		{
			get { return Configuration.Current.Get<string[]>(SkipID); }
			set { UpdateList(value, Skip, SkipID); }
		}

		/// <summary>
		/// Use this setting to remove matching elements but keep the elements children.
		/// For example, setting this to "System.Windows.Controls.Border||" will
		/// eliminate all borders from the element tree but not remove their children.
		/// </summary>
		public static IEnumerable<string> SkipAndDescend
		{
			get { return Configuration.Current.Get<string[]>(SkipAndDescendID); }
			set { UpdateList(value, SkipAndDescend, SkipAndDescendID); }
		}

		/// <summary>
		/// Same as <see cref="SkipAndDescend"/>, but always enabled when the WPF Magic is enabled.
		/// This is used to run the magic tree with separate default configuration.
		/// </summary>
		public static IEnumerable<string> MagicSkipAndDescend
		{
			get { return Configuration.Current[MagicSkipAndDescendID] as string[] ?? Enumerable.Empty<string>(); }
			set { UpdateList(value, SkipAndDescend, MagicSkipAndDescendID); }
		}

		/// <summary>
		/// Use this setting to remove matching elements but keep the elements children,
		/// i.e. descend into the the children, only if it is the *only* child. For
		/// example, setting this to "System.Windows.Controls.Border||" will eliminate
		/// all borders from the element tree but not remove their children -- Assuming
		/// there is exactly one child.
		/// </summary>
		public static IEnumerable<string> SkipAndDescendToSingleChild
		{
			get { return Configuration.Current.Get<string[]>(SkipAndDescendToSingleChildID); }
			set { UpdateList(value, SkipAndDescendToSingleChild, SkipAndDescendToSingleChildID); }
		}

		/// <summary>
		/// Use this setting to suppress non-interesting attributes.
		/// For example, setting this to "ignore." will eliminate all
		/// attributes beginning with "ignore." in the "Attributes" section.
		/// </summary>
		public static IEnumerable<string> IgnoreAttributesByPrefix
		{
			get { return Configuration.Current.Get<string[]>(IgnoreAttributesID); }
			set { UpdateList(value, IgnoreAttributesByPrefix, IgnoreAttributesID); }
		}

		/// <summary>
		/// Use this setting to enable plain .NET properties as available
		/// attributes.  Set this to, e.g., "FullTypeName|PropertyName" to
		/// make the PropertyName for objects of type FullTypeName available
		/// in the element tree.
		/// </summary>
		public static IEnumerable<string> AllowedInstanceProperties
		{
			get { return AllowInstanceProperties_General.Concat(Configuration.Current.Get<string[]>(AllowInstancePropertiesID)).Distinct(); }
			set { UpdateList(value, AllowedInstanceProperties, AllowInstancePropertiesID); }
		}

		/// <summary>
		/// Use this setting to select different WPF features; this is an advanced functionality.
		/// Just one flag is supported right now: "DontSearchVisualChildren" is used to reduce
		/// the element search size by not recursing into visual children.
		/// </summary>
		public static IEnumerable<string> Flags
		{
			get { return Configuration.Current[FlagsID] as string[] ?? Enumerable.Empty<string>(); }
			set { UpdateList(value, Flags, FlagsID); }
		}

		/// <summary>
		/// Use this setting to remove ContentPresenter elements from the element tree.
		/// This restores a legacy behavior, which was available in Ranorex version 10.7.6 and earlier.
		/// </summary>
		public static bool RemoveContentPresenterFromElementsTree
		{
			get { return Configuration.Current.Get<bool>(RemoveContentPresenterFromTree); }
			set { Configuration.Current[RemoveContentPresenterFromTree] = value; }
		}

		private static void UpdateList(IEnumerable<string> value, IEnumerable<string> orig, string keyName)
		{
			var origAr = orig.ToArray();
			var toAdd = value.Except(origAr);
			var toRemove = origAr.Except(value).ToLookup(x => x);
			Configuration.Current[keyName] =
				origAr.Where(x => !toRemove.Contains(x))
				.Concat(toAdd)
				.ToArray();
		}

		#endregion

		#region Presets

		
		private static readonly string[] Skip_General = { "System.Windows.Controls.Grid|System.Windows.Controls.Grid|System.Windows.Controls.DatePicker" };

		private static readonly string[] DescendIntoVisual_General = {
			"System.Windows.Controls.ScrollViewer",
			"System.Windows.Controls.ContentControl",
			"System.Windows.Controls.ContentPresenter"
		};

		private static readonly string[] NeverDescendVisual_General = {
			"System.Windows.Controls.TextBoxView",
			"System.Windows.Controls.ProgressBar",
			"System.Windows.Controls.PasswordBox",
			"System.Windows.Controls.Primitives.DatePickerTextBox",
		};

		private static readonly string[] SkipAndDescendToSingleChild_General = {
			"System.Windows.Controls.DockPanel",
			"System.Windows.Controls.Grid",
			"System.Windows.Controls.StackPanel",
			"System.Windows.Controls.UniformGrid",
			"System.Windows.Controls.WrapPanel",
		};

		private static readonly string[] SkipAndDescend_General = {
			"System.Windows.Controls.Decorator",
			"System.Windows.Controls.ContentPresenter",
			"System.Windows.Documents.AdornerLayer",

			"System.Windows.Shapes.Shape|System.Windows.Controls.Primitives.ButtonBase",
			"System.Windows.Controls.Grid|System.Windows.Controls.Button|System.Windows.Controls.Button",
			"System.Windows.Controls.Grid|System.Windows.Controls.Grid|System.Windows.Controls.Button",
			"System.Windows.Shapes.Shape|System.Windows.Controls.Grid|System.Windows.Controls.Button",
			"System.Windows.Controls.Grid|System.Windows.Controls.Primitives.ToggleButton|System.Windows.Controls.Primitives.ToggleButton",
			"System.Windows.Controls.Grid|System.Windows.Controls.ScrollViewer|System.Windows.Controls.Primitives.TextBoxBase",
			"System.Windows.Controls.Grid|System.Windows.Controls.Border|System.Windows.Controls.Slider",
			"System.Windows.Controls.Primitives.Track|System.Windows.Controls.Grid|System.Windows.Controls.Slider",
			"System.Windows.Shapes.Path|System.Windows.Controls.Grid|System.Windows.Controls.Primitives.Thumb",
			"System.Windows.Shapes.Rectangle|System.Windows.Controls.Primitives.Thumb|System.Windows.Controls.Primitives.Thumb",
			"System.Windows.Controls.Grid|System.Windows.Controls.Border|System.Windows.Controls.DatePicker",
		};

		private static readonly string[] AllowInstanceProperties_General = {
			"System.Windows.Controls.TextBox|SelectionStart",
			"System.Windows.Controls.TextBox|SelectionLength",
			"GrapeCity.Windows.SpreadGrid.GcSpreadGrid|RowCount",
			"GrapeCity.Windows.SpreadGrid.GcSpreadGrid|ColumnCount",
		};

		private static readonly string[] DescendIntoVisual_ItemContainers = {
			"System.Windows.Controls.ListBox",
			"System.Windows.Controls.ToolBar",
			"System.Windows.Controls.Primitives.ToolBarOverflowPanel"
		};

		private static readonly string [] Skip_ItemContainers =  {
			"System.Windows.Controls.DefinitionBase",
			"System.Windows.Controls.VirtualizingStackPanel|System.Windows.Controls.ItemsPresenter|System.Windows.Controls.ListBox"
		};

		private static readonly string[] SkipAndDescend_ItemContainers = {
			"System.Windows.Controls.ScrollViewer",
			"System.Windows.Controls.ItemsPresenter",
			"System.Windows.Controls.StackPanel||System.Windows.Controls.TreeView",
			"System.Windows.Controls.Grid||System.Windows.Controls.TreeView",
			"System.Windows.Controls.StackPanel|System.Windows.Controls.Grid|System.Windows.Controls.TreeView",
			"System.Windows.Shapes.Rectangle||System.Windows.Controls.TreeView",
			"System.Windows.Controls.Grid|System.Windows.Controls.TreeViewItem",
			"System.Windows.Controls.Grid|System.Windows.Controls.ScrollViewer|System.Windows.Controls.ListBox",
			"System.Windows.Controls.Grid|System.Windows.Controls.ToolBar|System.Windows.Controls.ToolBar",
			"System.Windows.Controls.DockPanel|System.Windows.Controls.Border|System.Windows.Controls.ToolBar",
			"System.Windows.Controls.Grid|System.Windows.Controls.GroupBox|System.Windows.Controls.GroupBox",
		};

		private static readonly string[] DescendIntoVisual_PopUp = {
			"System.Windows.Documents.NonLogicalAdornerDecorator",
		};

		private static readonly string[] SkipAndDescend_PopUp = {
			"System.Windows.Controls.Grid||System.Windows.Controls.Primitives.PopupRoot",
			"System.Windows.Controls.StackPanel||System.Windows.Controls.Primitives.PopupRoot",
			"System.Windows.Controls.VirtualizingStackPanel||System.Windows.Controls.Primitives.PopupRoot",
			"System.Windows.Controls.Grid|System.Windows.Controls.Border|System.Windows.Controls.MenuItem",
			"System.Windows.Controls.ContextMenu|System.Windows.Documents.NonLogicalAdornerDecorator|System.Windows.Controls.Primitives.PopupRoot",
			"System.Windows.Controls.Ribbon.Primitives.RibbonMenuItemsPanel||System.Windows.Controls.Primitives.PopupRoot"
		};

		private static readonly string[] DescendIntoVisual_Tabs = {
			"System.Windows.Controls.Ribbon.Ribbon",
		};

		private static readonly string[] NeverDescendVisual_Tabs = {
			"System.Windows.Controls.TabItem",
		};

		private static readonly string[] SkipAndDescend_Tabs = {
			"System.Windows.Controls.TextBlock|System.Windows.Controls.ContentPresenter|System.Windows.Controls.TabItem",
			"System.Windows.Controls.Grid|System.Windows.Controls.TabItem|System.Windows.Controls.TabItem",
			"System.Windows.Controls.Grid|System.Windows.Controls.Ribbon.RibbonTextBox|System.Windows.Controls.Ribbon.RibbonTextBox",
			"System.Windows.Controls.Grid|System.Windows.Controls.Grid|System.Windows.Controls.Ribbon.RibbonTextBox",
			"System.Windows.Controls.Grid|System.Windows.Controls.ScrollViewer|System.Windows.Controls.Ribbon.RibbonTextBox",
			"System.Windows.Controls.Ribbon.Primitives.RibbonTabHeadersPanel|System.Windows.Controls.ItemsPresenter|System.Windows.Controls.Ribbon.RibbonTabHeaderItemsControl",
			"System.Windows.Controls.Grid|System.Windows.Controls.ScrollViewer|System.Windows.Controls.Ribbon.RibbonTabHeaderItemsControl",
			"System.Windows.Controls.Grid|System.Windows.Controls.Ribbon.Ribbon|System.Windows.Controls.Ribbon.Ribbon",
			"System.Windows.Controls.Ribbon.Primitives.RibbonTabsPanel||System.Windows.Controls.Ribbon.Ribbon",
			"System.Windows.Controls.ContentControl|System.Windows.Controls.Grid|System.Windows.Controls.Ribbon.Ribbon",
			"System.Windows.Controls.DockPanel|System.Windows.Controls.Grid|System.Windows.Controls.Ribbon.Ribbon",
			"System.Windows.Controls.StackPanel|System.Windows.Controls.Border|System.Windows.Controls.Ribbon.RibbonButton",
			"System.Windows.Controls.Grid|System.Windows.Controls.Ribbon.RibbonTwoLineText|System.Windows.Controls.Ribbon.RibbonTwoLineText",
			"System.Windows.Controls.DockPanel|System.Windows.Controls.Grid|System.Windows.Controls.Ribbon.RibbonTwoLineText",
		};

		private static readonly string[] DescendIntoVisual_Doc = {
			"System.Windows.Controls.FlowDocumentReader",
			"System.Windows.Controls.FlowDocumentPageViewer",
		};

		private static readonly string[] NeverDescendVisual_Doc = {
			"System.Windows.Controls.Primitives.DocumentPageView",
			"System.Windows.Controls.Primitives.DocumentViewerBase",
		};

		private static readonly string[] Skip_Doc = {
			"System.Windows.Documents.FlowDocument|System.Windows.Controls.FlowDocumentReader",
		};

		private static readonly string[] SkipAndDescend_Doc = {
			"System.Windows.Controls.DockPanel|System.Windows.Controls.FlowDocumentReader|System.Windows.Controls.FlowDocumentReader",
			"System.Windows.Controls.Grid|System.Windows.Controls.DockPanel|System.Windows.Controls.FlowDocumentReader",
		};

		private static readonly string[] SkipAndDescend_DataGrid = {
			"System.Windows.Controls.Primitives.DataGridCellsPresenter",
			"System.Windows.Controls.Grid|System.Windows.Controls.ScrollViewer|System.Windows.Controls.DataGrid",
			"System.Windows.Controls.Primitives.SelectiveScrollingGrid|System.Windows.Controls.Border|System.Windows.Controls.DataGridRow",
			"System.Windows.Controls.DataGridCellsPanel|System.Windows.Controls.ItemsPresenter|System.Windows.Controls.DataGridRow",
			"System.Windows.Controls.DataGridCellsPanel|System.Windows.Controls.ItemsPresenter|System.Windows.Controls.Primitives.DataGridColumnHeadersPresenter",
			"System.Windows.Controls.Grid|System.Windows.Controls.Primitives.DataGridColumnHeadersPresenter|System.Windows.Controls.Primitives.DataGridColumnHeadersPresenter",
			"System.Windows.Controls.Grid|System.Windows.Controls.Primitives.DataGridColumnHeader|System.Windows.Controls.Primitives.DataGridColumnHeader",
		};

		private static readonly string[] SkipAndDescend_ScrollBar = {
			"|System.Windows.Controls.Primitives.ScrollBar",
		};
		
		private static readonly string[] NeverDescendVisual_Calendar = {
			"System.Windows.Controls.Primitives.CalendarDayButton",
			"System.Windows.Controls.Primitives.CalendarButton",
		};

		private static readonly string[] Skip_Calendar = {
			"System.Windows.Shapes.Rectangle|System.Windows.Controls.Grid|System.Windows.Controls.Calendar",
		};

		private static readonly string[] SkipAndDescend_Calendar = {
			"System.Windows.Controls.Primitives.CalendarItem",
			"System.Windows.Controls.Grid|System.Windows.Controls.Primitives.CalendarItem|System.Windows.Controls.Calendar",
			"System.Windows.Controls.Grid|System.Windows.Controls.Border|System.Windows.Controls.Calendar"
		};

		private static readonly string[] DescendIntoVisual_Infragistic = {
			"Infragistics.Windows.DataPresenter.XamDataGrid",
			"Infragistics.Windows.DataPresenter.HeaderPresenter",
			"Infragistics.Windows.Ribbon.ApplicationMenu2010"
		};
		private static readonly string[] DescendIntoVisual_Xceed = {
			"Xceed.Wpf.Toolkit.Chart.ChartPrimitive"
		};
		private static readonly string[] Skip_Xceed =  {
			"Xceed.Wpf.DataGrid.Views.TableflowViewItemsHost|System.Windows.Controls.ScrollContentPresenter|System.Windows.Controls.Grid"
		};
		private static readonly string[] SkipAndDescend_Xceed = {
			"System.Windows.Controls.Grid|Xceed.Wpf.DataGrid.DataGridControl|Xceed.Wpf.DataGrid.DataGridControl",
			"Xceed.Wpf.DataGrid.Views.TableflowViewItemsHost|System.Windows.Controls.Grid|Xceed.Wpf.DataGrid.DataGridControl"
		};
		private static readonly string[] DescendIntoVisual_Telerik = {
			"Telerik.Windows.Controls.GridView.GridViewVirtualizingPanel",
		};
		private static readonly string[] DescendIntoVisual_Microsoft = {
			"Microsoft.VisualStudio.PlatformUI.LayoutSynchronizedItemsControl",
			"Microsoft.VisualStudio.PlatformUI.Shell.Controls.CustomChromeWindow",
			"Microsoft.VisualStudio.PlatformUI.MainWindow",
			"Microsoft.VisualStudio.PlatformUI.SolutionPivotTreeView",
			"System.Windows.Controls.Grid|Microsoft.VisualStudio.PlatformUI.LayoutSynchronizedItemsControl",
			"System.Windows.Controls.Grid|System.Windows.Controls.ScrollViewer|Microsoft.TeamFoundation.Controls.WPF.DraggableListView",
			"System.Windows.Controls.Grid|System.Windows.Controls.ScrollViewer|Microsoft.Internal.VisualStudio.PlatformUI.VirtualizingTreeView",
		};
		private static readonly string[] SkipAndDescend_SpreadsheetGear = {
			"System.Windows.Controls.Grid|SpreadsheetGear.Windows.Controls.ColumnHeader",
			"System.Windows.Controls.Grid|SpreadsheetGear.Windows.Controls.RowHeader",
		};

		private static readonly string[] WpfRoleConfiguration = {
			"Xceed.Wpf.DataGrid.DataGridControl|Table"
		};

		private static readonly IList<CustomConfigurationParam> parameters = new CustomConfigurationParam[]
		{
			new CustomConfigurationParam(EnableWpfDebugID, "Enable WpfDebug capability", "WPF",
				"Enable the WpfDebug capability for all WPF elements.  This capability provides attributes and dynamic actions that are useful for analyzing issue in the element tree.",
				false)
			{
				VisibilityFilter = (_, __) => false,
			},
			flagParameter = new CustomConfigurationParam("plugins.wpfnative.applicationtrees", "WPF Legacy/UIA Interaction", "WPF",
				"Set to 'UiaOnly' to completely deactivate this plug-in, making all other settings obsolete.\nWPFImprovedOnly:  Show only the improved native WPF plug-in tree and suppress UIA. This is the system default.\nWPFOnly: Show only the native WPF plug-in tree and suppress UIA.\nWPFPreferred: Show both WPF and UIA trees, and return the WPF elements for tracking.\nUIAPreferred:  Show both UIA and WPF trees, and return UIA elements for tracking.\nUIAOnly: Use to completely deactivate this plug-in making all other settings obsolete. This does not use the native WPF plug-in.\nUIAPreferred_WithWPFImproved:  Show both UIA and WPF trees, and return UIA elements for tracking.  Both trees are improved.\nWPFImprovedPreferred:  Show both WPF and UIA trees, and return the WPF elements for tracking.  Both trees are improved.",
				WpfTreeSelection.WpfImproved),
			new CustomConfigurationParam(IgnoreProcessesID, "Disable WPF plug-in for processes", "WPF",
				"Do not use the native WPF plug-in for any process specified in the list; keep using UIAutomation for WPF as in Ranorex version up to 5.2.",
				Array.Empty<string>())
			{
				VisibilityFilter = AnyWpf,
			},
			new CustomConfigurationParam(WpfImprovedAlreadyForcedAsDefaultID,
				"WpfImproved forced once as default in Ranorex Setting hack", null,
				"Set WpfImproved always default for new Ranorex 7 version",
				false){
				VisibilityFilter = AnyWpf
			},
			new CustomConfigurationParam(IgnoreAttributesID, "Ignore attributes starting with", "WPF",
				"Reduce clutter in the list of dynamic attributes.",
				new string[]
				{
					"AreAnyTouches",
					"IsKeyboard",
					"IsMouse",
					"IsStylus",
					"IsFocused",
					"IsVisible",
					"IsEnabled",
					"Ranorex",
				})
			{
				VisibilityFilter = AnyWpf,
			},
			new CustomConfigurationParam(AllowInstancePropertiesID, "Allow selected instance properties", "WPF",
				"Extend the dynamic attribute list with entries for plain .NET properties.  Each line specifies a full-type name and the attribute name, separated by a pipe, like: Ranorex.ExampleType|IsAvailable",
				AllowInstanceProperties_General)
			{
				VisibilityFilter = AnyWpf,
			},
			new CustomConfigurationParam(ShowAllID, "Show all elements", "WPF",
				"Show the complete element tree, incorporating all visual and logical WPF elements. This option disables any other filtering, and is useful for analyzing the structure of WPF applications when elements cannot be accessed.",
				false)
			{
				VisibilityFilter = AnyWpf,
			},
			new CustomConfigurationParam(RealizeVirtualizedItemsID, "Realize items in virtualizing containers", "WPF",
				"Many WPF containers only show children which are also visible on the screen; to show all child-items, set this option to true.  By default this is false, as the performance impact for large grids can be very high.",
				false)
			{
				VisibilityFilter = AnyWpf,
			},
			new CustomConfigurationParam(NeverShowVisualID, "Never show visual children", "WPF Tree",
				"Do not show the visual children for matching elements, even if those types do not have any logical children. Reduces unnecessary element tree branched. " + EntryFormatDescription,
				NeverDescendVisual_Calendar.Concat(NeverDescendVisual_Doc).Concat(NeverDescendVisual_General).Concat(NeverDescendVisual_Tabs).Distinct().ToArray())
			{
				VisibilityFilter = IsClassicOnlyParam,
			},
			new CustomConfigurationParam(AlwaysShowVisualID, "Always show visual children", "WPF Tree",
				"Always show the visual children for specific types, even if those type do also have one or more logical children. Enables accessing elements that are not part of the logical WPF element tree, like data-binding generated elements for well-known types. " + EntryFormatDescription,
				DescendIntoVisual_Doc.Concat(DescendIntoVisual_General).Concat(DescendIntoVisual_Infragistic).Concat(DescendIntoVisual_ItemContainers).Concat(DescendIntoVisual_Microsoft).Concat(DescendIntoVisual_PopUp).Concat(DescendIntoVisual_Tabs).Concat(DescendIntoVisual_Telerik).Concat(DescendIntoVisual_Xceed).Distinct().ToArray())
			{
				VisibilityFilter = IsClassicOnlyParam,
			},
			new CustomConfigurationParam(SkipID, "Skip elements", "WPF Tree",
				"Neither show nor traverse elements for specific types. Reduces the size of the element tree by hiding types not used in UI testing. " + EntryFormatDescription,
				Skip_Calendar.Concat(Skip_Doc).Concat(Skip_General).Concat(Skip_ItemContainers).Concat(Skip_Xceed).Distinct().ToArray())
			{
				VisibilityFilter = IsClassicOnlyParam,
			},
			new CustomConfigurationParam(SkipAndDescendToSingleChildID, "Skip elements but descend to single child", "WPF Tree",
				"Reduce the hierarchy levels by hiding redundant containers, if they have none or only one child element. By default this hides some layout-containers.  Containers will be shown if they contain at least two children. " + EntryFormatDescription,
				SkipAndDescendToSingleChild_General)
			{
				VisibilityFilter = IsClassicOnlyParam,
			},
			new CustomConfigurationParam(SkipAndDescendID, "Skip elements but descend to children", "WPF Tree",
				"Reduce the hierarchy levels by always hiding redundant elements, and instead continuing the tree with its children. By default this skips over some common nested containers constructs. " + EntryFormatDescription,
				SkipAndDescend_Calendar.Concat(SkipAndDescend_DataGrid).Concat(SkipAndDescend_Doc).Concat(SkipAndDescend_General).Concat(SkipAndDescend_ItemContainers).Concat(SkipAndDescend_PopUp).Concat(SkipAndDescend_ScrollBar).Concat(SkipAndDescend_SpreadsheetGear).Concat(SkipAndDescend_Tabs).Concat(SkipAndDescend_Xceed).Distinct().ToArray())
			{
				VisibilityFilter = IsClassicOnlyParam,
			},
			new CustomConfigurationParam(FlagsID, "Active WPF feature flags", "WPF Magic Tree",
				"Available flags: " + string.Join(", ", Array.Empty<string>()),
				Array.Empty<string>())
			{
				VisibilityFilter = (_, __) => false,
			},
			new CustomConfigurationParam(RemoveContentPresenterFromTree, "Legacy paths without ContentPresenter elements", "WPF",
				"Set this setting to True if you want to build legacy RxPaths without ContentPresenter elements. This can result in having similar paths as in versions earlier than Ranorex Studio 10.7.6.",
				false)
			{
				VisibilityFilter = AnyWpf,
			},
		};

		internal static IEnumerable<CustomConfigurationParam> Parameters => parameters;
		internal static CustomConfigurationParam FlagParameter => flagParameter;

		#endregion

		#region Elements Tree Building Configuration

		/// <summary>
		/// Get an instance of <see cref="TreeBuildConfiguration"/> which is created with 
		/// settings from the current configuration.
		/// </summary>
		internal static TreeBuildConfiguration GetTreeBuildConfiguration()
		{
			return WpfApplicationTrees != WpfTreeSelection.WpfImproved
				&& WpfApplicationTrees != WpfTreeSelection.UiaPreferred_WpfImproved
				&& WpfApplicationTrees != WpfTreeSelection.WpfImproved_WpfClassicInvisible
								   ? GetClassicalTreeBuildConfiguration()
								   : GetRemaginedTreeBuildConfiguration();
		}

		/// <summary>
		/// Get an instance of <see cref="TreeBuildConfiguration"/> which is created with 
		/// settings from the current configuration.
		/// </summary>
		internal static TreeBuildConfiguration GetClassicalTreeBuildConfiguration()
		{
			return TreeBuildConfiguration.CreateClassical(
				ShowCompleteVisualTree,
				RealizeVirtualizedItems,
				AllowedInstanceProperties.ToArray(),
				new string[0],
				NeverShowVisual.ToArray(),
				AlwaysShowVisual.ToArray(),
				Skip.ToArray(),
				SkipAndDescend.ToArray(),
				SkipAndDescendToSingleChild.ToArray());
		}

		/// <summary>
		/// Get an instance of <see cref="TreeBuildConfiguration"/> which is created with 
		/// settings from the current configuration.
		/// </summary>
		internal static TreeBuildConfiguration GetRemaginedTreeBuildConfiguration()
		{
			return TreeBuildConfiguration.CreateRemagined(
				ShowCompleteVisualTree,
				RealizeVirtualizedItems,
				AllowedInstanceProperties.ToArray(),
				Flags.ToArray(),
				WpfRoleMap.GetKnownMappings().Select(x => $"{x.Key}|{x.Value.Role.Name}").Concat(WpfRoleConfiguration).ToArray(),
				!RemoveContentPresenterFromElementsTree);
		}

		private static bool? AnyWpf(string changedParamName, object newValue)
		{
			return changedParamName == FlagParameter.DisplayName ?
				!((WpfTreeSelection)newValue == WpfTreeSelection.UiaOnly) : (bool?)null;
		}

		private static bool? IsMagicOnlyParam(string changedParamName, object newValue)
		{
			return changedParamName == FlagParameter.DisplayName ?
				((WpfTreeSelection)newValue == WpfTreeSelection.UiaPreferred_WpfImproved
				|| (WpfTreeSelection)newValue == WpfTreeSelection.WpfImproved
				|| (WpfTreeSelection)newValue == WpfTreeSelection.WpfImproved_WpfClassicInvisible) : (bool?)null;
		}

		private static bool? IsClassicOnlyParam(string changedParamName, object newValue)
		{
			return changedParamName == FlagParameter.DisplayName ?
				((WpfTreeSelection)newValue == WpfTreeSelection.UiaPreferred
				|| (WpfTreeSelection)newValue == WpfTreeSelection.WpfOnly
				|| (WpfTreeSelection)newValue == WpfTreeSelection.WpfPreferred) : (bool?)null;
		}

		#endregion
	}
}
