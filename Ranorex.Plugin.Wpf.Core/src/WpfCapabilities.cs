/*
 * Builds, once per process, the capability descriptions the plugin registers for its three element
 * kinds: WPF elements, WPF window elements and groups of WPF elements. Each capability bundles its
 * own attribute descriptors with the same single action descriptor. The adapter list maps each
 * element class's short name to its type. The constants pair each attribute name with an
 * all-uppercase lookup spelling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using Ranorex.Core;
using static Ranorex.Core.Configuration;
using Ranorex.Core.Testing;
using Ranorex.Plugin.Wpf;

namespace Ranorex.Plugin;

internal static class WpfCapabilities
{
	internal static readonly string Win32ParentWindowLevelAttributeName =
		DepoTypeDescriberCore.Win32ParentWindowLevelPropertyName;

	internal static readonly string Win32OwnerWindowLevelAttributeName =
		DepoTypeDescriberCore.Win32OwnerWindowLevelPropertyName;

	/// <summary>Capabilities of this plugin</summary>
	internal static readonly Capability wpfCapability =
		CreateWpfCapability();

	internal static readonly Capability wpfWin32Capability =
		CreateWpfWin32Capability();

	internal static readonly Capability wpfGroupCapability =
		CreateWpfGroupCapability();

	/// <summary>The returned array must remain without changes</summary>
	internal static Capability[] Capabilities { get; } = CreateCapabilityList();

	/// <summary>
	/// Each attribute name here has a lookup name that is its uppercase spelling; for example,
	/// FullType pairs with FULLTYPE.
	/// </summary>
	internal const string RanorexObjectIDAttributeName = "RanorexObjectID";

	internal const string DependencyObjectTypeLineageAttributeName =
		"DependencyObjectTypeLineage";

	internal const string RanorexObjectIDLookupName = "RANOREXOBJECTID";
	internal const string DependencyObjectTypeLineageLookupName = "DEPENDENCYOBJECTTYPELINEAGE";

	internal const string DependencyObjectFullTypeAttributeName = "FullType";
	internal const string DependencyObjectFullTypeLookupName = "FULLTYPE";

	internal const string DependencyObjectShortTypeAttributeName = "Type";
	internal const string DependencyObjectShortTypeLookupName = "TYPE";

	internal const string DependencyObjectBaseTypeAttributeName = "BaseType";
	internal const string DependencyObjectBaseTypeLookupName = "BASETYPE";

	internal const string NameAttributeName = "Name";
	internal const string NameLookupName = "NAME";

	internal const string IsWpfNativeAttributeName = "WpfNative";
	internal const string IsWpfNativeLookupName = "WPFNATIVE";

	/// <summary>
	/// Reads the three capability fields, which are set only because they are declared above the
	/// Capabilities property, since static initializers run in textual order. Declared below it,
	/// the array would hold nulls.
	/// </summary>
	private static Capability[] CreateCapabilityList()
	{
		return
		[
			wpfCapability,
			wpfWin32Capability,
			wpfGroupCapability
		];
	}

	/// <summary>
	/// Mapping to our own classes. This is necessay to save and load referenced recordings.
	/// </summary>
	internal static IList<KeyValuePair<string, Type>> Adapters { get; } = CreateAdapterTypeList();

	/// <summary>
	/// Keys are short class names, such as WpfCoreElement, which is also the capability name that
	/// CreateCapability gives the same class.
	/// </summary>
	private static IList<KeyValuePair<string, Type>> CreateAdapterTypeList()
	{
		return
		[
			CreateAdapterEntry(typeof(WpfCoreElement)),
			CreateAdapterEntry(typeof(WpfCoreWin32Element)),
			CreateAdapterEntry(typeof(WpfCoreGroupElement))
		];
	}

	/// <summary>
	/// The label attribute is the AutomationId property name, passed on in lowercase as
	/// automationid. No content attribute is set.
	/// </summary>
	private static Capability CreateWpfCapability()
	{
		return CreateCapability(typeof(WpfCoreElement),
			"Capability of a WPF element.",
			GetWpfAttributes(),
			GetWpfActions(),
			labelAttributeName: AutomationProperties.AutomationIdProperty.Name,
			contentAttributeName: null);
	}

	/// <summary>
	/// Window and group capabilities get neither a label nor a content attribute.
	/// </summary>
	private static Capability CreateWpfWin32Capability()
	{
		return CreateCapability(typeof(WpfCoreWin32Element),
			"Capability of a WPF window element.",
			GetWpfWin32Attributes(),
			GetWpfActions());
	}

	private static Capability CreateWpfGroupCapability()
	{
		return CreateCapability(typeof(WpfCoreGroupElement),
			"Capability of a group of WPF elements.",
			GetWpfGroupAttributes(),
			GetWpfActions());
	}

	/// <summary>
	/// A fresh list is built on each call, so each capability holds its own list with the one
	/// UiaDisconnectAllProviders action, which takes no arguments and returns a bool.
	/// </summary>
	private static IList<ActionDescriptor> GetWpfActions()
	{
		return
		[
			new ActionDescriptor(
				"UiaDisconnectAllProviders",
				"Releases all Microsoft UI Automation resources that are held by all providers associated with the calling process.",
				new ActionDescriptor.Argument(
					"returns",
					typeof(bool),
					"Returns true if native function UiaDisconnectAllProviders returns success code(0), otherwise false"),
				Array.Empty<ActionDescriptor.Argument>())
		];
	}

	/// <summary>
	/// The five fixed descriptors come first, followed by the ten from GetAutomationProperties.
	/// ToList runs that lazy iterator once, so the list holds fifteen descriptors.
	/// </summary>
	private static IList<AttributeDescriptor> GetWpfAttributes()
	{
		return new AttributeDescriptor[]
		{
			new(AutomationProperties.AutomationIdProperty.Name,
				"Identifies the System.Windows.Automation.AutomationProperties.AutomationId attached property",
				typeof(string), 160),
			new(NameAttributeName,
				$"Name of the instance",
				typeof(string), 150),
			new(DependencyObjectFullTypeAttributeName,
				$"FQTN of DependencyObject instance",
				typeof(string), 0),
			new(DependencyObjectShortTypeAttributeName,
				$"Short type-name of DependencyObject instance",
				typeof(string), 0),
			new(DependencyObjectBaseTypeAttributeName,
				$"FQTN of first known WPF type of DependencyObject instance's base-types",
				typeof(string), 0)
		}.Concat(GetAutomationProperties()).ToList();
	}

	/// <summary>
	/// Each name joins the class name and the property name with an underscore, for example
	/// AutomationProperties_HelpText, which keeps AutomationProperties_Name apart from the plain
	/// Name attribute.
	/// </summary>
	private static IEnumerable<AttributeDescriptor> GetAutomationProperties()
	{
		yield return new(
			$"{nameof(AutomationProperties)}_{AutomationProperties.AcceleratorKeyProperty.Name}",
			"Identifies the System.Windows.Automation.AutomationProperties.AcceleratorKey attached property",
			typeof(string), 0);

		yield return new(
			$"{nameof(AutomationProperties)}_{AutomationProperties.AccessKeyProperty.Name}",
			"Identifies the System.Windows.Automation.AutomationProperties.AccessKey attached property",
			typeof(string), 0);

		yield return new(
			$"{nameof(AutomationProperties)}_{AutomationProperties.HelpTextProperty.Name}",
			"Identifies the System.Windows.Automation.AutomationProperties.HelpText attached property",
			typeof(string), 0);

		yield return new(
			$"{nameof(AutomationProperties)}_{AutomationProperties.IsColumnHeaderProperty.Name}",
			"Identifies the System.Windows.Automation.AutomationProperties.IsColumnHeader attached property",
			typeof(bool), 0);

		yield return new(
			$"{nameof(AutomationProperties)}_{AutomationProperties.IsRequiredForFormProperty.Name}",
			"Identifies the System.Windows.Automation.AutomationProperties.IsRequiredForForm attached property",
			typeof(bool), 0);

		yield return new(
			$"{nameof(AutomationProperties)}_{AutomationProperties.IsRowHeaderProperty.Name}",
			"The identifier for the System.Windows.Automation.AutomationProperties.IsRowHeader dependency property",
			typeof(bool), 0);

		yield return new(
			$"{nameof(AutomationProperties)}_{AutomationProperties.ItemStatusProperty.Name}",
			"Identifies the System.Windows.Automation.AutomationProperties.ItemStatus attached property",
			typeof(string), 0);

		yield return new(
			$"{nameof(AutomationProperties)}_{AutomationProperties.ItemTypeProperty.Name}",
			"The identifier for the System.Windows.Automation.AutomationProperties.ItemType dependency property",
			typeof(string), 0);

		yield return new(
			$"{nameof(AutomationProperties)}_{AutomationProperties.LabeledByProperty.Name}",
			"Identifies the System.Windows.Automation.AutomationProperties.LabeledBy attached property",
			typeof(object), 0);

		yield return new(
			$"{nameof(AutomationProperties)}_{AutomationProperties.NameProperty.Name}",
			"Identifies the System.Windows.Automation.AutomationProperties.Name attached property",
			typeof(string), 0);
	}

	/// <summary>
	/// Holds the WpfNative flag plus the parent and owner window levels, both typed int.
	/// </summary>
	private static IList<AttributeDescriptor> GetWpfWin32Attributes()
	{
		return
		[
			new(IsWpfNativeAttributeName,
				$"Indicates that the element is created by the native WPF plug-in. Used for path disambiguation when also using UIA.",
				typeof(bool), 0),
			new(Win32ParentWindowLevelAttributeName,
				$"Number of parent windows",
				typeof(int), 102),
			new(Win32OwnerWindowLevelAttributeName,
				$"Number of owning windows",
				typeof(int), 102)
		];
	}

	/// <summary>
	/// Each name is Ranorex followed by the group attribute name with DepoMapCore's prefix removed.
	/// Replace removes that prefix wherever it occurs in the name, not only at its start.
	/// </summary>
	private static IList<AttributeDescriptor> GetWpfGroupAttributes()
	{
		return
		[
			new("Ranorex" + DepoGroupCore.GroupObjectIDAttributeName.Replace(DepoMapCore.RanorexDependencyPropertyPrefix, ""),
				$"GUID used to identify DependencyObjectGroup",
				typeof(Guid), 0),
			new("Ranorex" + DepoGroupCore.GroupLeaderIDAttributeName.Replace(DepoMapCore.RanorexDependencyPropertyPrefix, ""),
				$"GUID used to identify the leader of a DependencyObjectGroup",
				typeof(Guid), 0),
			new("Ranorex" + DepoGroupCore.GroupMemberIdsAttributeName.Replace(DepoMapCore.RanorexDependencyPropertyPrefix, ""),
				$"GUIDs used to identify the members of a DependencyObjectGroup",
				typeof(Guid[]), 0)
		];
	}

	private static Capability CreateCapability(Type type,
		string description,
		IList<AttributeDescriptor> attributes,
		IList<ActionDescriptor> actions)
	{
		return CreateCapability(type, description, attributes, actions, null, null);
	}

	/// <summary>
	/// The capability name and its display name are both the short type name. Label and content
	/// names are lowercased, and a null stays null.
	/// </summary>
	private static Capability CreateCapability(Type type,
		string description,
		IList<AttributeDescriptor> attributes,
		IList<ActionDescriptor> actions,
		string labelAttributeName,
		string contentAttributeName)
	{
		return new(
			type.Name,
			type.Name,
			description,
			UiaCapIcons.UIAutomation,
			default,
			actions,
			attributes,
			labelAttributeName?.ToLowerInvariant(),
			contentAttributeName?.ToLowerInvariant());
	}

	private static KeyValuePair<string, Type> CreateAdapterEntry(Type type)
	{
		return Common.Collections.KeyValuePair.From(type.Name, type);
	}
}
