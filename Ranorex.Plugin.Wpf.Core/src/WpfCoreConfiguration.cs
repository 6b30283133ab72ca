using System.Collections.Generic;
using System.Linq;
using Ranorex.Core;
using Ranorex.Plugin.Wpf;
using CustomConfigurationParam = Ranorex.Core.Configuration.CustomConfigurationParam;

namespace Ranorex.Plugin
{
	/// <summary>
	///   Provides access to the WPF Core plug-in configuration.
	/// </summary>
	public static class WpfCoreConfiguration
	{
		internal const string WpfTreeConfigurationSection = "WPF Tree";
		internal const string EnableWpfDebugID = "plugins.wpfcore.enablewpfdebug";
		internal const string EnableWpfCoreID = "plugins.wpfcore.enablewpfcore";
		internal const string IgnoreProcessesID = "plugins.wpfcore.proc.ignorelist";
		internal const string IgnoreAttributesID = "plugins.wpfcore.item.filter.attributes.prefixlist";
		internal const string AllowInstancePropertiesID = "plugins.wpfcore.attributes.allow";
		internal const string RealizeVirtualizedItemsID = "plugins.wpfcore.tree.realizedvirtualizeditems";
		internal const string UseLegacySerializationMechanism = "plugins.wpfcore.uselegacyserializationmechanism";
		internal const string EnableSerializationTracing = "plugins.wpfcore.enableserializationtracing";
		internal const string ShowAllID = "plugins.wpfcore.tree.showall";
		internal const string RemoveContentPresenterFromTree = "plugins.wpfcore.tree.removecontentpresenter";
		internal const string FlagsID = "plugins.wpfcore.flags";
		internal const string RoleMappingID = "plugins.wpfcore.roles";

		private static readonly string[] AllowInstanceProperties_General =
		[
			"System.Windows.Controls.TextBox|SelectionStart",
			"System.Windows.Controls.TextBox|SelectionLength",
			"GrapeCity.Windows.SpreadGrid.GcSpreadGrid|RowCount",
			"GrapeCity.Windows.SpreadGrid.GcSpreadGrid|ColumnCount"
		];

		private static readonly string[] WpfRoleConfiguration =
		[
			"Xceed.Wpf.DataGrid.DataGridControl|Table"
		];

		// ReSharper disable once InconsistentNaming
		private static readonly CustomConfigurationParam flagParameter;

		/// <summary>
		/// Defines whether we have a debug capability.
		/// </summary>
		public static bool EnableWpfDebugCapability
		{
			get => Configuration.Current.Get<bool>(EnableWpfDebugID);
			set => Configuration.Current[EnableWpfDebugID] = value;
		}

		/// <summary>
		///   Forwards to <see cref="UiaConfiguration.WpfApplicationTrees" />.
		/// </summary>
		public static WpfTreeSelection WpfApplicationTrees
		{
			get => UiaConfiguration.WpfApplicationTrees;
			set => UiaConfiguration.WpfApplicationTrees = value;
		}

		/// <summary>
		///   Specifies if the WPF Core Plugin should be loaded at all.
		///   Turns off any operation of the WPF Core Plugin.
		/// </summary>
		public static bool Enabled
		{
			get => Configuration.Current.Get<bool?>(EnableWpfCoreID) ?? true;
			set => Configuration.Current[EnableWpfCoreID] = value;
		}

		/// <summary>
		///   A configuration key list of processes that should not be processed using this WPF Plugin,
		///   but be passed on to the Uia plugin.
		///   Effectively disables WPF Support for these processes, makes all other settings obsolete for
		///   these processes.
		/// </summary>
		public static string[] DisableWpfNativeForProcesses
		{
			get => Configuration.Current.Get<string[]>(IgnoreProcessesID);
			set => UpdateList(value, DisableWpfNativeForProcesses, IgnoreProcessesID);
		}

		/// <summary>
		///   Specifies whether the complete element tree with all visual and logical elements is shown.
		/// </summary>
		public static bool ShowCompleteVisualTree
		{
			get => Configuration.Current.Get<bool>(ShowAllID);
			set => Configuration.Current[ShowAllID] = value;
		}

		/// <summary>
		///  Some WPF applications virtualize child-items in ways that will cut off
		///  some child-items when they are not visible in the enclosing application
		///  window.  Sometimes this can cause other issues like failing entire
		///  UI Automation trees.
		///  This setting tells all elements in the tree to ask their WPF containers
		///  to generate all visual children no matter if they are actually visible or not.
		/// </summary>
		public static bool RealizeVirtualizedItems
		{
			get => Configuration.Current.Get<bool>(RealizeVirtualizedItemsID);
			set => Configuration.Current[RealizeVirtualizedItemsID] = value;
		}

		/// <summary>
		///   Provides a list of attribute-prefixes that will be used to
		///   filter out attributes in the tree.
		/// </summary>
		public static IEnumerable<string> IgnoreAttributesByPrefix
		{
			get => Configuration.Current.Get<string[]>(IgnoreAttributesID);
			set => UpdateList(value, IgnoreAttributesByPrefix, IgnoreAttributesID);
		}

		/// <summary>
		///   Any attribute added to this list will be evaluated for all instances (in the tree) of the matching type.
		/// </summary>
		public static IEnumerable<string> AllowedInstanceProperties
		{
			get => AllowInstanceProperties_General
					.Concat(Configuration.Current.Get<string[]>(AllowInstancePropertiesID)).Distinct();
			set => UpdateList(value, AllowedInstanceProperties, AllowInstancePropertiesID);
		}

		/// <summary>
		///   Provides the set of flags to toggle additional functionality in the WPF element tree to make sure
		///   all information for all elements is included. Also useful for debugging missing elements.
		/// </summary>
		public static IEnumerable<string> Flags
		{
			get => Configuration.Current[FlagsID] as string[] ?? Enumerable.Empty<string>();
			set => UpdateList(value, Flags, FlagsID);
		}

		/// <summary>
		/// We are using a new serialization mechanism that is supposed to be faster.
		/// This option allows to use a legacy serialization mechanism if users have any issue with
		/// the new one.
		/// </summary>
		public static bool UseLegacySerialization
		{
			get => Configuration.Current.Get<bool>(UseLegacySerializationMechanism);
			set => Configuration.Current[UseLegacySerializationMechanism] = value;
		}

		/// <summary>
		/// Enables tracing logs for the new serialization mechanism.
		/// </summary>
		public static bool EnableTracing
		{
			get => Configuration.Current.Get<bool>(EnableSerializationTracing);
			set => Configuration.Current[EnableSerializationTracing] = value;
		}

		/// <summary>
		/// Removes ContentPresenter elements from the element tree.
		/// Useful for generating paths consintet with earlier Ranorex Studio versions.
		/// </summary>
		public static bool RemoveContentPresenterFromElementsTree
		{
			get => Configuration.Current.Get<bool>(RemoveContentPresenterFromTree);
			set => Configuration.Current[RemoveContentPresenterFromTree] = value;
		}

		private static void UpdateList(IEnumerable<string> value, IEnumerable<string> orig, string keyName)
		{
			var currentArray = orig.ToArray();
			var toAdd = value.Except(currentArray);
			var toRemove = currentArray.Except(value).ToLookup(x => x);
			Configuration.Current[keyName] =
				currentArray.Where(x => !toRemove.Contains(x)).Concat(toAdd).ToArray();
		}

		internal static IEnumerable<CustomConfigurationParam> Parameters => parameters;

		private static readonly IList<CustomConfigurationParam> parameters =
		[
			new(
				name: EnableWpfDebugID,
				displayName: "Enable WpfDebug capability",
				category: "WPF.Core",
				description: "Enable the WpfDebug capability for all WPF elements.  This capability provides attributes and dynamic actions that are useful for analyzing issue in the element tree.",
				defaultValue: false)
			{
				VisibilityFilter = (_, __) => false,
			},
			flagParameter = new(
				name: EnableWpfCoreID,
				displayName: "WPF Core Plugin enabled",
				category: "WPF.Core",
				description: "Set to 'false' to completely deactivate this plug-in, making all other settings obsolete.\n",
				defaultValue: true),
			new(
				name: IgnoreProcessesID,
				displayName: "Disable WPF plug-in for processes",
				category: "WPF.Core",
				description: "Do not use the native WPF plug-in for any process specified in the list; keep using UIAutomation for WPF as in Ranorex version up to 5.2.",
				defaultValue: System.Array.Empty<string>())
			{
				VisibilityFilter = AnyWpf
			},
			new(
				name: IgnoreAttributesID,
				displayName: "Ignore attributes starting with",
				category: "WPF.Core",
				description: "Reduce clutter in the list of dynamic attributes.",
				defaultValue: new[]
				{
					"AreAnyTouches",
					"IsKeyboard",
					"IsMouse",
					"IsStylus",
					"IsFocused",
					"IsVisible",
					"IsEnabled",
					"Ranorex"
				})
			{
				VisibilityFilter = AnyWpf
			},
			new(name: AllowInstancePropertiesID,
				displayName: "Allow selected instance properties",
				category: "WPF.Core",
				description:
				"Extend the dynamic attribute list with entries for plain .NET properties.  Each line specifies a full-type name and the attribute name, separated by a pipe, like: Ranorex.ExampleType|IsAvailable",
				defaultValue: AllowInstanceProperties_General)
			{
				VisibilityFilter = AnyWpf
			},
			new(
				name: ShowAllID,
				displayName: "Show all elements",
				category: "WPF.Core",
				description: "Show the complete element tree, incorporating all visual and logical WPF elements. This option disables any other filtering, and is useful for analyzing the structure of WPF applications when elements cannot be accessed.",
				defaultValue: false)
			{
				VisibilityFilter = AnyWpf
			},
			new(name: RealizeVirtualizedItemsID,
				displayName: "Realize items in virtualizing containers",
				category: "WPF.Core",
				description:
				"Many WPF containers only show children which are also visible on the screen; to show all child-items, set this option to true.  By default this is false, as the performance impact for large grids can be very high.",
				defaultValue: false)
			{
				VisibilityFilter = AnyWpf
			},
			new(
				name: UseLegacySerializationMechanism,
				displayName: "Use a legacy serialization mechanism",
				category: "WPF.Core",
				description: "A new faster serialization mechanism is being used. " +
				             "Please use the legacy serialization mechanism in case of any issues caused by the new one. " +
				             "Make sure to restart an AUT after changing this setting.",
				defaultValue: false)
			{
				VisibilityFilter = AnyWpf
			},
			new(
				name: EnableSerializationTracing,
				displayName: "Enable tracing logs for the new serialization",
				category: "WPF.Core",
				description: "Enable tracing logs for the new serialization mechanism. " +
				             @"This option can be used to gather serialization logs for support analysis, logs are gathered into 2 files: C:\Temp\Ranorex\RanorexLogs_Server.txt and C:\Temp\Ranorex\RanorexLogs_Client.txt.",
				defaultValue: false)
			{
				VisibilityFilter = AnyWpf
			},
			new(
				name: RemoveContentPresenterFromTree,
				displayName: "Legacy paths without ContentPresenter elements",
				category: "WPF.Core",
				description: "Set this setting to True if you want to build legacy RxPaths without ContentPresenter elements. This can result in having similar paths as in versions earlier than Ranorex Studio 10.7.6.",
				defaultValue: false)
			{
				VisibilityFilter = AnyWpf
			}
		];

		internal static TreeBuildConfiguration GetTreeBuildConfiguration()
		{
			return GetRemaginedTreeBuildConfiguration();
		}

		internal static TreeBuildConfiguration GetRemaginedTreeBuildConfiguration()
		{
			return TreeBuildConfiguration.CreateRemagined(
				ShowCompleteVisualTree,
				RealizeVirtualizedItems,
				AllowedInstanceProperties.ToArray(),
				Flags.ToArray(),
				WpfRoleConfiguration.ToArray(),
				includeContentPresenter: !RemoveContentPresenterFromElementsTree);
		}

		private static bool? AnyWpf(string changedParamName, object newValue)
		{
			if(changedParamName == flagParameter.DisplayName)
				return (bool)newValue;

			return default;
		}
	}
}
