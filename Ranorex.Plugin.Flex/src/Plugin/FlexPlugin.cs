/*
 * Registers the Flex plug-in. The base constructor declares four capabilities with their actions
 * and attributes, one flavor, five glue rules that are always active, and a map from lowercase
 * capability names to adapter types. Initialize adds further source rules for the Chrome, Firefox
 * and Qt web flavors, but only once those flavors are present in the element engine. It therefore
 * checks right away and again after every later plug-in load. Three flags keep each of those
 * registrations to a single time per plug-in instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ranorex;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>Flex plug-in. </summary>
	public class FlexPlugin: FlavorPlugin
	{
		/// <summary>
		/// Set after the Chrome rule is registered. TryAddDynamicRules checks it so that later
		/// plug-in loads do not register the rule a second time.
		/// </summary>
		bool chromeRuleAdded;
		/// <summary>
		/// Same role as chromeRuleAdded, for the Firefox rule.
		/// </summary>
		bool firefoxRuleAdded;
		/// <summary>
		/// One flag covers both Qt rules, because they are always registered together.
		/// </summary>
		bool qtRuleAdded;

		/// <summary>Initializes a new instance of the <see cref="FlexPlugin" /> class.</summary>
		public FlexPlugin() : base("Flex", "A plugin for Adobe Flash/Flex applications.",
		                           "http://www.ranorex.com",
		                           new Capability[]{
			new Capability("FlexObject", "FlexObject", "This element is a flex or flash application.", FlexCapIcons.flex_logo,
		                       false, new ActionDescriptor[]{
		},

		                       new AttributeDescriptor[]{
			new AttributeDescriptor("Id", "The identifier of the flex object from HTML code.", typeof(string), 121),
			new AttributeDescriptor("Movie", "The name of the SWF file used by the flash player.", typeof(string), 110),
			new AttributeDescriptor("RanorexLibVersion", "The version of the Ranorex instrumentation library/preloader.", typeof(string), 1),
			new AttributeDescriptor("FlashVersion", "Flash player version information.", typeof(string), 1)
		}),
			new Capability("AirWindow", "AirWindow", "This element is an Adobe AIR application.", FlexCapIcons.air_logo,
		                       false, new ActionDescriptor[]{
		},

		                       new AttributeDescriptor[]{
			new AttributeDescriptor("AppId", "The identifier of the air application.", typeof(string), 105),
			new AttributeDescriptor("Type", "The window type.", typeof(string), 104)
		}),
			new Capability("FlexElement", "FlexElem", "The element is a part of a flash application.", Role.Unknown.Icon, true,
		                       new ActionDescriptor[]{
				new ActionDescriptor("GetPropertyValue",
				                     "Gets the string value of the specified UIComponent property.",
				                     new ActionDescriptor.Argument("returns", typeof(string), "The value of the property."),
				                     new ActionDescriptor.Argument[]{
				                     new ActionDescriptor.Argument("name", typeof(string), "The name of the property."),
				                     new ActionDescriptor.Argument("propertyname", typeof(string), "The name of the sub-property, can be null.")}),
				new ActionDescriptor("SetPropertyValue",
				                     "Sets the value of the specified UIComponent property.",
				                     null,
				                     new ActionDescriptor.Argument[]{
				                     new ActionDescriptor.Argument("name", typeof(string), "The name of the property."),
				                     new ActionDescriptor.Argument("value", typeof(string), "The string value of the property to set.")}),
				new ActionDescriptor("GetStyle",
				                     "Gets the string value of the specified UIComponent style.",
				                     new ActionDescriptor.Argument("returns", typeof(string), "The contents of the requested style."),
				                     new ActionDescriptor.Argument[]{
				                     new ActionDescriptor.Argument("name", typeof(string), "The name of the style."),
				                     new ActionDescriptor.Argument("propertyname", typeof(string), "The name of the sub-property, can be null.")}),
				new ActionDescriptor("SetStyle",
				                     "Sets the string value of the specified UIComponent style.",
				                     null,
				                     new ActionDescriptor.Argument[]{
				                     new ActionDescriptor.Argument("name", typeof(string), "The name of the style."),
				                     new ActionDescriptor.Argument("value", typeof(string), "The string value of the style to set.")})
			}, new AttributeDescriptor[]{
				new AttributeDescriptor("Id", "The identifier of the flex element used in MXML, if available.", typeof(string), 120),
				new AttributeDescriptor("DisplayName", "The instance name for non-flex objects.", typeof(string), 115),
				new AttributeDescriptor("FlexUid", "The unique identifier of the flex element, if available.", typeof(string), 9),
				new AttributeDescriptor("AutomationValue", "The automation value of the flex element, if available.", typeof(string), 9),
				new AttributeDescriptor("AutomationName", "The automation name of the flex element, if available.", typeof(string), 125),
				new AttributeDescriptor("Type", "The type name of the flex element.", typeof(string), 102),
				new AttributeDescriptor("FullType", "The full type name of the flex element.", typeof(string), 101),
				new AttributeDescriptor("BaseType", "The full type name of the internal base class of the flex element.", typeof(string), 9)
			}, "Id"),
			new Capability("FlexDataItem", "DataItem", "The element is a part of a flex data provider collection.", Role.Unknown.Icon, true,
		                       new ActionDescriptor[]{
				new ActionDescriptor("GetPropertyValue",
				                     "Gets the string value of the specified item property.",
				                     new ActionDescriptor.Argument("returns", typeof(string), "The value of the property."),
				                     new ActionDescriptor.Argument[]{
				                     new ActionDescriptor.Argument("name", typeof(string), "The name of the property.")}),
				new ActionDescriptor("SetPropertyValue",
				                     "Sets the value of the specified item property.",
				                     null,
				                     new ActionDescriptor.Argument[]{
				                     new ActionDescriptor.Argument("name", typeof(string), "The name of the property."),
				                     new ActionDescriptor.Argument("value", typeof(string), "The string value of the property to set.")})
			}, new AttributeDescriptor[]{
				new AttributeDescriptor("DataItemType", "The full type name of the flex data item.", typeof(string), 100),
				new AttributeDescriptor("Expandable", "True if the item is expandable.", typeof(bool), 99),
				new AttributeDescriptor("Expanded", "True if the item is currently expanded.", typeof(bool), 99, false)
			}, "DataItemType")
		},
		                           new Flavor[]{FlexFlavor.Instance},
		new LineageGlueRule[]{
			new FlexObjectRule(),
			new FlexChildrenRule(),
			new FlexWinFormsObjectRule(),
			new AirWindowRule(),
			new FlexWin32ObjectRule()
		}, new KeyValuePair<string, Type>[]{
			new KeyValuePair<string, Type>("flexelement", typeof(FlexElement)),
			new KeyValuePair<string, Type>("flexobject", typeof(FlexObject)),
			new KeyValuePair<string, Type>("flexdataitem", typeof(FlexDataItem)),
			new KeyValuePair<string, Type>("airwindow", typeof(AirWindow))
		})
		{
		}

		/// <summary>
		/// Ties rule registration to plug-in loading, so that flavors supplied by plug-ins loaded
		/// after this one still get their Flex rules.
		/// </summary>
		public override void Initialize()
		{
			// Base initialization runs before any dynamic rule is registered.
			base.Initialize();
			// Runs on every later plug-in load. The flags make repeated calls skip rules that are
			// already in place.
			PluginManager.Instance.PluginLoaded += delegate {
				TryAddDynamicRules();
			};
			// Covers flavors that are already registered at this point, instead of waiting for the
			// next plug-in load event.
			TryAddDynamicRules();
		}

		/// <summary>
		/// Registers each flavor-specific source rule when its flavor key first appears. For
		/// example, with only "chromeweb" present the first call adds the Chrome rule, and a later
		/// call made after "qtweb" appears adds just the two Qt rules.
		/// </summary>
		void TryAddDynamicRules()
		{
			if (!chromeRuleAdded && ElementEngine.Instance.Flavors.ContainsKey("chromeweb"))
			{
				ElementEngine.Instance.Register(new FlexChromeObjectRule());
				chromeRuleAdded = true;
			}
			if (!firefoxRuleAdded && ElementEngine.Instance.Flavors.ContainsKey("firefoxweb"))
			{
				ElementEngine.Instance.Register(new FlexFirefoxObjectRule());
				firefoxRuleAdded = true;
			}

			// Both Qt rules depend on the "qtweb" key, even though the QAxWidget rule's own source
			// flavor is "qt".
			if (!qtRuleAdded && ElementEngine.Instance.Flavors.ContainsKey("qtweb"))
			{
				ElementEngine.Instance.Register(new FlexQtWebkitObjectRule());
				ElementEngine.Instance.Register(new FlexQtAxHostObjectRule());

				qtRuleAdded = true;
			}
		}
	}
}
