/*
 * Registers the MSAA flavor with the framework by passing everything the base constructor needs:
 * the two capabilities built by the static factories below, the single MsaaFlavor instance, the
 * window and child glue rules, and five settings. Capability keys are paired with their adapter
 * types through the public name constants. Those keys are the lowercase strings "accessible" and
 * "accessibletreeitem", while the Capability objects carry the capitalized names. The factories
 * are static because they run as constructor arguments, before the base class exists.
 */
using System;
using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Libs;

namespace Ranorex.Plugin
{
	/// <summary>
	/// The plug-in of the Microsoft Active Accessibility flavor: the accessible objects of native windows.
	/// </summary>
	public class MsaaPlugin : FlavorPlugin
	{
		/// <summary>
		/// Name of the capability of every MSAA element.
		/// </summary>
		public static readonly string MsaaCapabilityName = "accessible";

		/// <summary>
		/// Name of the capability of MSAA outline items that were nested by their level.
		/// </summary>
		public static readonly string MsaaTreeItemCapabilityName = "accessibletreeitem";

		/// <summary>
		/// All five settings share this category, so a new MSAA setting should use it too.
		/// </summary>
		private const string ConfigurationCategory = "MSAA";

		/// <summary>
		/// Creates the plug-in with its flavor, capabilities, rules and settings.
		/// </summary>
		public MsaaPlugin()
			: base("MSAA", "Microsoft Active Accessibility objects of native windows.", string.Empty,
			       new Capability[] { CreateAccessibleCapability(), CreateAccessibleTreeItemCapability() },
			       new Flavor[] { MsaaFlavor.Instance },
			       new LineageGlueRule[] { new MsaaWindowRule(), new MsaaChildRule() },
			       new KeyValuePair<string, Type>[]
			       {
				       new KeyValuePair<string, Type>(MsaaCapabilityName, typeof(Accessible)),
				       new KeyValuePair<string, Type>(MsaaTreeItemCapabilityName, typeof(AccessibleTreeItem))
			       },
			       new Configuration.CustomConfigurationParam[]
			       {
				       new Configuration.CustomConfigurationParam((CaseInsensitiveString)"plugins.msaa.FilterEnabled",
					       "Filter MSAA elements", ConfigurationCategory, "Leaves out MSAA elements that add nothing to the native windows.", true),
				       new Configuration.CustomConfigurationParam((CaseInsensitiveString)"plugins.msaa.WinFormsFilterEnabled",
					       "Filter MSAA elements of Windows Forms", ConfigurationCategory, "Leaves out MSAA elements of Windows Forms controls.", true),
				       new Configuration.CustomConfigurationParam((CaseInsensitiveString)"plugins.msaa.FilterCompatibilityLevel",
					       "Filter compatibility level", ConfigurationCategory, "The version whose MSAA filtering is followed.", MsaaFlavor.CompatibilityLevel.Current),
				       new Configuration.CustomConfigurationParam((CaseInsensitiveString)"plugins.msaa.ExpensiveAttributesEnabled",
					       "Expensive attributes", ConfigurationCategory, "Evaluates MSAA attributes that take long to read.", false),
				       new Configuration.CustomConfigurationParam((CaseInsensitiveString)"plugins.msaa.FromPointRefineEnabled",
					       "Refine element from point", ConfigurationCategory, "Refines the MSAA element found at a screen location by its bounds.", true)
			       })
		{
		}

		/// <summary>
		/// Builds the capability that every MSAA element carries.
		/// </summary>
		private static Capability CreateAccessibleCapability()
		{
			// It has one action with no arguments and nine attributes of type string or of the
			// WinForms role and state enums. AccessibleName is given 100 and AccessibleRole 90,
			// while every other attribute gets 0. The two trailing strings are the lowercase names
			// of two of these attributes, so renaming an attribute means changing the matching
			// string here as well.
			return new Capability("Accessible", "Accessible", "An object of Microsoft Active Accessibility.", MsaaCapIcons.Accessible, true,
				new ActionDescriptor[]
				{
					new ActionDescriptor("AccessibleDoDefaultAction", "Performs the default action of the object.", null, new ActionDescriptor.Argument[0])
				},
				new AttributeDescriptor[]
				{
					new AttributeDescriptor("AccessibleDefaultAction", "The default action of the object.", typeof(string), 0, true),
					new AttributeDescriptor("AccessibleDescription", "The description of the object.", typeof(string), 0, true),
					new AttributeDescriptor("AccessibleHelp", "The help text of the object.", typeof(string), 0, true),
					new AttributeDescriptor("AccessibleHelpTopic", "The help topic of the object.", typeof(string), 0, true),
					new AttributeDescriptor("AccessibleKeyboardShortcut", "The keyboard shortcut of the object.", typeof(string), 0, true),
					new AttributeDescriptor("AccessibleName", "The name of the object.", typeof(string), 100, true),
					new AttributeDescriptor("AccessibleRole", "The role of the object.", typeof(System.Windows.Forms.AccessibleRole), 90, true),
					new AttributeDescriptor("AccessibleState", "The state of the object.", typeof(System.Windows.Forms.AccessibleStates), 0, true),
					new AttributeDescriptor("AccessibleValue", "The value of the object.", typeof(string), 0, true)
				},
				"accessiblename", "accessiblevalue");
		}

		/// <summary>
		/// Builds the capability that MsaaTreeItemFlavorElement appends to the MSAA capabilities of
		/// each nested outline item. It reuses the same icon.
		/// </summary>
		private static Capability CreateAccessibleTreeItemCapability()
		{
			// The element's InvokeAction checks for the lowercase form of this action name, so the
			// two strings must be renamed together. The capability declares no attributes of its
			// own.
			return new Capability("AccessibleTreeItem", "AccessibleTreeItem", "An outline item of Microsoft Active Accessibility, nested by its level.", MsaaCapIcons.Accessible, true,
				new ActionDescriptor[]
				{
					new ActionDescriptor("AccessibleTreeItemUpdateSubTree", "Reads the items below this item again.", null, new ActionDescriptor.Argument[0])
				},
				new AttributeDescriptor[0]);
		}
	}
}
