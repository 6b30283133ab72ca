/*
 * Builds the static tables that describe three WPF element kinds: plain elements, window elements
 * and element groups. Each table entry is a capability, with its attribute descriptors, and an
 * adapter entry that maps the type's short name to the type. The descriptors are created once
 * during type initialization, and the same instances are returned by Capabilities and Adapters.
 * Attribute names for the plain element combine core type and name attributes with prefixed
 * automation properties. The window capability carries a weight resolver that depends on the
 * configured tree selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutomationProperties = System.Windows.Automation.AutomationProperties;

using Ranorex.Plugin.Wpf;
using Ranorex.Core;

namespace Ranorex.Plugin {

	using static DepoMapCore;
	using static DepoGroupCore;
	using static UiaConfiguration;
//	using static UiaPropertyMap;

	using static WpfTreeSelection;
	using static WpfConfiguration;

	static class WpfCapabilities {

		#region "Constants"

		/// <summary>
		/// Each attribute name is paired with a lookup name that is the same text in upper case,
		/// for example FullType and FULLTYPE.
		/// </summary>
		internal const string RanorexObjectIDAttributeName = "RanorexObjectID";
		internal const string DependencyObjectTypeLineageAttributeName = "DependencyObjectTypeLineage";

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
		/// Taken from the shared type describer so that the window-level attributes carry the same
		/// names in both places.
		/// </summary>
		internal static readonly string Win32ParentWindowLevelAttributeName =
			DepoTypeDescriberCore.Win32ParentWindowLevelPropertyName;

		internal static readonly string Win32OwnerWindowLevelAttributeName =
			DepoTypeDescriberCore.Win32OwnerWindowLevelPropertyName;

		#endregion

		internal static readonly Capability wpfCapability = CreateWpfCapability();

		internal static readonly Capability wpfWin32Capability = CreateWpfWin32Capability();

		internal static readonly Capability wpfGroupCapability = CreateWpfGroupCapability();

		/// <summary>
		/// Static initializers run in textual order, so the three capability fields must stay above
		/// this line; otherwise the list would hold nulls.
		/// </summary>
		static readonly Capability[] capabilities = CreateCapabilityList();

		static readonly IList<KeyValuePair<string, Type>> adapters = CreateAdapterTypeList();

		/// <summary>
		/// Both properties return the single shared instance built during type initialization, not
		/// a copy.
		/// </summary>
		internal static Capability[] Capabilities => capabilities; // alias.

		internal static IList<KeyValuePair<string, Type>> Adapters => adapters; // alias.

		static Capability[] CreateCapabilityList()
		{
			return new[]
			{
				wpfCapability,
				wpfWin32Capability,
				wpfGroupCapability
			};
		}

		/// <summary>
		/// Adapters are keyed by the element type's short name, the same name CreateCapability uses
		/// for the capability, so the two tables line up per type.
		/// </summary>
		static IList<KeyValuePair<string, Type>> CreateAdapterTypeList()
		{
			return new[] {
				CreateAdapterEntry(typeof(WpfElement)),
				CreateAdapterEntry(typeof(WpfWin32Element)),
				CreateAdapterEntry(typeof(WpfGroupElement))
			};
		}

		static Capability CreateWpfCapability()
		{
			// Only the plain element capability has a label attribute, the AutomationId property
			// name, which CreateCapability lower-cases; it has no content attribute.
			return CreateCapability(
					typeof(WpfElement),
					"Capability of a WPF element.",
					GetWpfAttributes(),
					new ActionDescriptor[] {},
					AutomationProperties.AutomationIdProperty.Name,
					null);
		}

		static Capability CreateWpfWin32Capability()
		{
			return CreateCapability(
					typeof(WpfWin32Element),
					"Capability of a WPF window element.",
					GetWpfWin32Attributes(),
					new ActionDescriptor[] {} );
		}

		static Capability CreateWpfGroupCapability()
		{
			return CreateCapability(
					typeof(WpfGroupElement),
					"Capability of a group of WPF elements.",
					GetWpfGroupAttributes(),
					new ActionDescriptor[] {} );
		}

		static IList<AttributeDescriptor> GetWpfAttributes()
		{
			// The five core attributes come first, each with the extra true flag, followed by the
			// automation property attributes; ToList materializes the lazy sequence once.
			return new[] {
				new AttributeDescriptor(
					AutomationProperties.AutomationIdProperty.Name,
					"Identifies the System.Windows.Automation.AutomationProperties.AutomationId attached property",
					typeof(string),
					160,
					true),
				new AttributeDescriptor(
					NameAttributeName,
					"Name of the instance",
					typeof(string),
					150,
					true),
				new AttributeDescriptor(
					DependencyObjectFullTypeAttributeName,
					"FQTN of DependencyObject instance",
					typeof(string),
					0,
					true),
				new AttributeDescriptor(
					DependencyObjectShortTypeAttributeName,
					"Short type-name of DependencyObject instance",
					typeof(string),
					0,
					true),
				new AttributeDescriptor(
					DependencyObjectBaseTypeAttributeName,
					"FQTN of first known WPF type of DependencyObject instance's base-types",
					typeof(string),
					0,
					true)
			}.Concat(GetAutomationProperties()).ToList();
		}

		static IEnumerable<AttributeDescriptor> GetAutomationProperties()
		{
			// The prefix keeps these names apart from the core attributes:
			// AutomationProperties.NameProperty.Name is Name, giving AutomationProperties_Name
			// next to the plain Name attribute.
			string p = "AutomationProperties_";
			// Ten descriptors are yielded lazily in this fixed order, all with weight 0 and
			// without the fifth flag argument that the core attributes pass.
			yield return new AttributeDescriptor(p + AutomationProperties.AcceleratorKeyProperty.Name, "Identifies the System.Windows.Automation.AutomationProperties.AcceleratorKey attached property", typeof(string), 0);
			yield return new AttributeDescriptor(p + AutomationProperties.AccessKeyProperty.Name, "Identifies the System.Windows.Automation.AutomationProperties.AccessKey attached property", typeof(string), 0);
			yield return new AttributeDescriptor(p + AutomationProperties.HelpTextProperty.Name, "Identifies the System.Windows.Automation.AutomationProperties.HelpText attached property", typeof(string), 0);
			yield return new AttributeDescriptor(p + AutomationProperties.IsColumnHeaderProperty.Name, "Identifies the System.Windows.Automation.AutomationProperties.IsColumnHeader attached property", typeof(bool), 0);
			yield return new AttributeDescriptor(p + AutomationProperties.IsRequiredForFormProperty.Name, "Identifies the System.Windows.Automation.AutomationProperties.IsRequiredForForm attached property", typeof(bool), 0);
			yield return new AttributeDescriptor(p + AutomationProperties.IsRowHeaderProperty.Name, "The identifier for the System.Windows.Automation.AutomationProperties.IsRowHeader dependency property", typeof(bool), 0);
			yield return new AttributeDescriptor(p + AutomationProperties.ItemStatusProperty.Name, "Identifies the System.Windows.Automation.AutomationProperties.ItemStatus attached property", typeof(string), 0);
			yield return new AttributeDescriptor(p + AutomationProperties.ItemTypeProperty.Name, "The identifier for the System.Windows.Automation.AutomationProperties.ItemType dependency property", typeof(string), 0);
			yield return new AttributeDescriptor(p + AutomationProperties.LabeledByProperty.Name, "Identifies the System.Windows.Automation.AutomationProperties.LabeledBy attached property", typeof(object), 0);
			yield return new AttributeDescriptor(p + AutomationProperties.NameProperty.Name, "Identifies the System.Windows.Automation.AutomationProperties.Name attached property", typeof(string), 0);
		}

		static IList<AttributeDescriptor> GetWpfWin32Attributes()
		{
			return new[] {
				WithWeightResolver(
					new AttributeDescriptor(
						IsWpfNativeAttributeName,
						"Indicates that the element is created by the native WPF plug-in. "
							+ "Used for path disambiguation when also using UIA.",
						typeof(bool),
						0,
						true),
                    (_, e) => {
						// The setting is read each time the resolver runs, not when the descriptor
						// is built; weight becomes 150 only for these four selections, and for any
						// other it stays at the 0 passed above.
						switch (WpfConfiguration.WpfApplicationTrees) {
						case TopWindows:
						case TopWindowHandles:
						case WpfOnly:
						case WpfOnlyHandles:
							e.Weight = 150;
							break;
						}
					}),
				new AttributeDescriptor(
					Win32ParentWindowLevelAttributeName, 
					"Number of parent windows",
					typeof(int),
					102,
					true),
				new AttributeDescriptor(
					Win32OwnerWindowLevelAttributeName,
					"Number of owning windows",
					typeof(int),	
					102,
					true)
			};
		}

		static IList<AttributeDescriptor> GetWpfGroupAttributes()
		{
			return new[] {
				new AttributeDescriptor(
					"Ranorex" + GroupObjectIDAttributeName.Replace(RanorexDependencyPropertyPrefix, ""),
					"GUID used to identify DependencyObjectGroup", 
					typeof(Guid),
					0,
					true),
				new AttributeDescriptor(
					"Ranorex" + GroupLeaderIDAttributeName.Replace(RanorexDependencyPropertyPrefix, ""),
					"GUID used to identify the leader of a DependencyObjectGroup", 
					typeof(Guid), 
					0,
					true),
				new AttributeDescriptor(
					"Ranorex" + GroupMemberIdsAttributeName.Replace(RanorexDependencyPropertyPrefix, ""),
					"GUIDs used to identify the members of a DependencyObjectGroup", 
					typeof(Guid[]), 
					0,
					true)
			};
		}

		static Capability CreateCapability(
			Type type,
			string description,
			IList<AttributeDescriptor> attributes,
			IList<ActionDescriptor> actions)
		{
			// Overload for capabilities that have neither a label nor a content attribute.
			return CreateCapability(type, description, attributes, actions, null, null);
		}

		static Capability CreateCapability(
			Type type,
			string description,
			IList<AttributeDescriptor> attributes,
			IList<ActionDescriptor> actions,
			string labelAttributeName,
			string contentAttributeName)
		{
			// Type.Name serves as both name arguments; the null-conditional lower-casing leaves a
			// missing label or content attribute null instead of throwing.
			return new Capability(
				type.Name,
				type.Name,
				description,
				UiaCapIcons.UIAutomation,
				false,
				actions,
				attributes,
				labelAttributeName?.ToLowerInvariant(),
				contentAttributeName?.ToLowerInvariant());
		}

		static KeyValuePair<string, Type> CreateAdapterEntry(Type type)
		{
			return Ranorex.Common.Collections.KeyValuePair.From(type.Name, type);
		}
	}
}
