/*
 * Declares a UI Automation flavor plugin for the element engine and links it to other flavors at
 * run time. The instance constructor gives the base class a fixed set of inputs: a table of
 * capabilities with their attribute and action descriptors, the one flavor, three glue rules, a
 * map from capability display names to adapter types, and the plugin's configuration parameters. A
 * static constructor subscribes PluginLoaded. Each time a plugin loads and the UIA flavor is
 * present, that handler registers bridging glue rules for any present win32 or web flavor that is
 * not yet bridged, and it unsubscribes itself once all four bridges exist. Initialize and
 * PluginLoaded attach weight-resolving handlers that set the weight of the automation id and
 * native window class attributes to zero in specific cases, while UpdateFocusChangedEventHandler
 * keeps a process-wide focus-changed subscription in step with a flavor setting, guarded by a lock
 * and a flag.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Timers;
using System.Windows;
using System.Windows.Automation;
using Ranorex;
using Ranorex.Core;
using static Ranorex.Core.Configuration;
using Ranorex.Core.Testing;
using Ranorex.Core.Repository;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Holds no instance state: every field and helper is static. The instance only passes its
    /// descriptor tables to FlavorPlugin through the constructor and adds one handler in
    /// Initialize.
    /// </summary>
    public class UiaPlugin : FlavorPlugin
    {
        /// <summary>
        /// Looked up in ElementEngine.Instance.Capabilities only when the win32 flavor is present.
        /// It is already lowercase and, unlike the names below, has no display-name counterpart.
        /// </summary>
        internal static readonly string NativeWindowCapabilityName = "nativewindow";

        // Capability
        internal static readonly string UIAutomationCapabilityDisplayName = "UIAutomation";
        /// <summary>
        /// Each lowercase name is derived from its display name with ToLowerInvariant, so the two
        /// cannot drift apart; for example "UIAutomation" becomes "uiautomation". The lowercase
        /// form is used as a lookup key, as in Initialize and ClassWeightResolving, while the
        /// display form goes into the descriptors. Invariant casing keeps the result independent of
        /// the current culture.
        /// </summary>
        internal static readonly string UIAutomationCapabilityName = UIAutomationCapabilityDisplayName.ToLowerInvariant();

        // Capability
        internal static readonly string UIAutomationInvokeCapabilityDisplayName = "UIAutomationInvoke";
        internal static readonly string UIAutomationInvokeCapabilityName = UIAutomationInvokeCapabilityDisplayName.ToLowerInvariant();
        // Action
        internal static readonly string UIAutomationInvokeInvokeDisplayName = UIAutomationInvokeCapabilityDisplayName + "Invoke";
        /// <summary>
        /// Action names are the capability display name with the action suffix appended, so this
        /// yields "UIAutomationInvokeInvoke" and its lowercase twin "uiautomationinvokeinvoke". The
        /// doubled word comes straight from that concatenation.
        /// </summary>
        internal static readonly string UIAutomationInvokeInvokeName = UIAutomationInvokeInvokeDisplayName.ToLowerInvariant();

        // Capability
        internal static readonly string UIAutomationScrollItemCapabilityDisplayName = "UIAutomationScrollItem";
        internal static readonly string UIAutomationScrollItemCapabilityName = UIAutomationScrollItemCapabilityDisplayName.ToLowerInvariant();
        // Action
        internal static readonly string UIAutomationScrollItemInvokeDisplayName = UIAutomationScrollItemCapabilityDisplayName + "ScrollIntoView";
        /// <summary>
        /// Same scheme: "UIAutomationScrollItem" plus "ScrollIntoView" gives
        /// "UIAutomationScrollItemScrollIntoView".
        /// </summary>
        internal static readonly string UIAutomationScrollItemInvokeName = UIAutomationScrollItemInvokeDisplayName.ToLowerInvariant();

        // Capability
        internal static readonly string UIAutomationToggleCapabilityDisplayName = "UIAutomationToggle";
        internal static readonly string UIAutomationToggleCapabilityName = UIAutomationToggleCapabilityDisplayName.ToLowerInvariant();
        // Action
        internal static readonly string UIAutomationToggleToggleDisplayName = UIAutomationToggleCapabilityDisplayName + "Toggle";
        internal static readonly string UIAutomationToggleToggleName = UIAutomationToggleToggleDisplayName.ToLowerInvariant();
        // Attribute
        internal static readonly string UIAutomationToggleToggleStateDisplayName = UIAutomationToggleCapabilityDisplayName + "ToggleState";
        /// <summary>
        /// Attribute names follow the action scheme, here "UIAutomationToggleToggleState". It is
        /// the only attribute of the toggle capability and is declared with type ToggleState.
        /// </summary>
        internal static readonly string UIAutomationToggleToggleStateName = UIAutomationToggleToggleStateDisplayName.ToLowerInvariant();

        // Capability
        internal static readonly string UIAutomationValueCapabilityDisplayName = "UIAutomationValue";
        internal static readonly string UIAutomationValueCapabilityName = UIAutomationValueCapabilityDisplayName.ToLowerInvariant();
        // Attribute
        internal static readonly string UIAutomationValueIsReadOnlyDisplayName = UIAutomationValueCapabilityDisplayName + "IsReadOnly";
        /// <summary>
        /// Value and RangeValue each define their own IsReadOnly and Value names. The capability
        /// prefix keeps the two pairs distinct, for example "uiautomationvalueisreadonly" versus
        /// "uiautomationrangevalueisreadonly".
        /// </summary>
        internal static readonly string UIAutomationValueIsReadOnlyName = UIAutomationValueIsReadOnlyDisplayName.ToLowerInvariant();
        internal static readonly string UIAutomationValueValueDisplayName = UIAutomationValueCapabilityDisplayName + "Value";
        /// <summary>
        /// The lowercase form is passed as the last argument of the Value capability, after a null.
        /// That is the position where the first capability passes "name", commented there as the
        /// required order.
        /// </summary>
        internal static readonly string UIAutomationValueValueName = UIAutomationValueValueDisplayName.ToLowerInvariant();

        // Capability
        internal static readonly string UIAutomationRangeValueCapabilityDisplayName = "UIAutomationRangeValue";
        internal static readonly string UIAutomationRangeValueCapabilityName = UIAutomationRangeValueCapabilityDisplayName.ToLowerInvariant();
        // Attribute
        internal static readonly string UIAutomationRangeValueIsReadOnlyDisplayName = UIAutomationRangeValueCapabilityDisplayName + "IsReadOnly";
        internal static readonly string UIAutomationRangeValueIsReadOnlyName = UIAutomationRangeValueIsReadOnlyDisplayName.ToLowerInvariant();
        internal static readonly string UIAutomationRangeValueValueDisplayName = UIAutomationRangeValueCapabilityDisplayName + "Value";
        /// <summary>
        /// Passed the same way for RangeValue. Its Value attribute is declared as double, while the
        /// Value capability's one is a string.
        /// </summary>
        internal static readonly string UIAutomationRangeValueValueName = UIAutomationRangeValueValueDisplayName.ToLowerInvariant();

        // Capability
        internal static readonly string UIAutomationVirtualizedItemCapabilityDisplayName = "UIAutomationVirtualizedItem";
        internal static readonly string UIAutomationVirtualizedItemCapabilityName = UIAutomationVirtualizedItemCapabilityDisplayName.ToLowerInvariant();
        // Action
        internal static readonly string UIAutomationVirtualizedItemRealizeDisplayName = UIAutomationVirtualizedItemCapabilityDisplayName + "Realize";
        /// <summary>
        /// The Realize action of the virtualized item capability, described in the constructor as
        /// making the item and its children fully accessible.
        /// </summary>
        internal static readonly string UIAutomationVirtualizedItemRealizeName = UIAutomationVirtualizedItemRealizeDisplayName.ToLowerInvariant();

        // Capability
        internal static readonly string WinAppCapabilityDisplayName = "WindowsApp";
        /// <summary>
        /// Display name of the capability mapped to the WindowsApp type. Its attributes below use
        /// short display names without this prefix, such as "AppId".
        /// </summary>
        internal static readonly string WinAppCapabilityName = WinAppCapabilityDisplayName.ToLowerInvariant();

        /// <summary>
        /// Passed as a descriptor display name exactly as it stands, and, unlike the other app
        /// attributes, it has no lowercase twin.
        /// </summary>
        internal static readonly string WinAppFrameTitleName = "AppFrameTitle";

        // Attributes
        internal static readonly string WinAppIdDisplayName = "AppId";
        /// <summary>
        /// App attribute names keep short display names, so "AppId" becomes "appid" here.
        /// </summary>
        internal static readonly string WinAppIdName = WinAppIdDisplayName.ToLowerInvariant();

        internal static readonly string WinAppPackageDisplayName = "PackageName";
        internal static readonly string WinAppPackageName = WinAppPackageDisplayName.ToLowerInvariant();

        internal static readonly string WinAppPackageFullDisplayName = "PackageFullName";
        internal static readonly string WinAppPackageFullName = WinAppPackageFullDisplayName.ToLowerInvariant();

        internal static readonly string WinAppPublisherDisplayName = "AppPublisher";
        internal static readonly string WinAppPublisherName = WinAppPublisherDisplayName.ToLowerInvariant();

        internal static readonly string WinAppFamilyDisplayName = "AppFamilyName";
        internal static readonly string WinAppFamilyName = WinAppFamilyDisplayName.ToLowerInvariant();

        internal static readonly string WinAppPathDisplayName = "AppPath";
        internal static readonly string WinAppPathName = WinAppPathDisplayName.ToLowerInvariant();

        internal static readonly string WinAppVersionDisplayName = "AppVersion";
        /// <summary>
        /// Declared in the constructor with type Version, while every other app attribute is a
        /// string.
        /// </summary>
        internal static readonly string WinAppVersionName = WinAppVersionDisplayName.ToLowerInvariant();


        /// <summary>
        /// Names of the two app actions. Their descriptors pass null for the argument list, where
        /// every other action passes an empty ActionDescriptor.Argument array.
        /// </summary>
        internal static readonly string WinAppEnableDebuggingDisplayName = "AppEnableDebugging";
        internal static readonly string WinAppEnableDebuggingName = WinAppEnableDebuggingDisplayName.ToLowerInvariant();

        internal static readonly string WinAppDisableDebuggingDisplayName = "AppDisableDebugging";
        internal static readonly string WinAppDisableDebuggingName = WinAppDisableDebuggingDisplayName.ToLowerInvariant();


        /// <summary>
        /// Runs once, before the type is first used, so the PluginLoaded hook is in place for
        /// plugins that load afterwards. The subscription is static and lasts until PluginLoaded
        /// removes it.
        /// </summary>
        static UiaPlugin()
        {
            // The handler is a static method group, so the later -= in PluginLoaded names the same
            // method and removes this subscription.
            PluginManager.Instance.PluginLoaded += PluginLoaded;
        }

        /// <summary>
        /// Hands the base class, in order: the flavor display name, a description, a link, the
        /// capability table, the flavor list, the glue rules, the capability-to-type map and the
        /// configuration parameters. Every capability passes false for the action flag and an icon
        /// from UiaCapIcons. The type map reuses the same display-name fields as the capabilities,
        /// so each of the eight capabilities stays paired by name with its adapter type. The
        /// "automationid" and "name" strings given to the first capability are lowercase forms of
        /// descriptors in its own list.
        /// </summary>
        public UiaPlugin()
            : base(
                  UiaFlavor.displayName,
                  "A plugin for UIAutomation.",
                  "http://www.vendor.example",

                   new Capability[] 
                   { 
                        new Capability(
                            UIAutomationCapabilityDisplayName,        // capability name for UI
                            "Uia",                 // (short) name (used by code generator)
                            "Capability of an UI AutomationElement.",   // describing the capability

                            UiaCapIcons.UIAutomation,
                            false,                                  // not an action capability

                            new ActionDescriptor[0],           // actions

                            new AttributeDescriptor[]
                            {
                                         new AttributeDescriptor("AcceleratorKey", "The accelerator key combination of the element.", typeof (string), 140),
                                         new AttributeDescriptor("AccessKey", "The access key character of the element.", typeof(string), 130 ),
                                         new AttributeDescriptor("AutomationId", "The UI automation identifier of the element.", typeof (string), 160),
                                         new AttributeDescriptor("ClassName", "The class name of the element.", typeof (string), 140),
                                         new AttributeDescriptor("ControlType", "The control type of the element.", typeof (string), 50),
                                         new AttributeDescriptor("FrameworkId", "The name of the underlying UI framework.", typeof (string), 5),
                                         new AttributeDescriptor("HelpText", "The help text associated with the element.", typeof (string), 110, true, -1),
                                         new AttributeDescriptor("IsContentElement", "A value that specifies whether the element is a content element.", typeof (bool), 105),
                                         new AttributeDescriptor("IsControlElement", "A value that indicates whether the element is viewed as a control.", typeof (bool), 105),
                                         new AttributeDescriptor("IsKeyboardFocusable", "A value that indicates whether the element can accept keyboard focus.", typeof (bool), 105),
                                         new AttributeDescriptor("IsPassword", "A value that indicates whether the element contains protected content.", typeof(bool), 105),
                                         new AttributeDescriptor("IsRequiredForForm", "A value that indicates whether the element is required to be filled out on a form.", typeof (bool), 5),
                                         new AttributeDescriptor("ItemStatus", "A description of the status of an item within an element.", typeof (string), 110),
                                         new AttributeDescriptor("ItemType", "A description of the type of an item.", typeof (string), 120),
                                         new AttributeDescriptor("LocalizedControlType", "A description of the control type.", typeof (string), 5),
                                         new AttributeDescriptor("Name", "The name of the element.", typeof (string), 150, true, -1),
                                         new AttributeDescriptor("NativeWindowHandle", "The handle of the element's window.", typeof (int), 5),
                                         new AttributeDescriptor("Orientation", "The orientation of the control.", typeof (OrientationType), 110),
                                         new AttributeDescriptor("ProcessId", "The process identifier (ID) of this element.", typeof (int), 5)
                            },
                            "automationid",   // default order
                            "name" // required order
                        ),

                        new Capability(
                            UIAutomationInvokeCapabilityDisplayName,        // capability name for UI
                            "UiaInvoke",                 // (short) name (used by code generator)
                            "Capability for the UIA Invoke pattern.",   // describing the capability

                            UiaCapIcons.UIAutomation,
                            false,                                  // not an action capability

                            new []
                            {
                                new ActionDescriptor(            // action descriptor
                                    UIAutomationInvokeInvokeDisplayName,
                                    "Sends a request to the element to initiate its action.", null, new ActionDescriptor.Argument[0])
                            },
                            new AttributeDescriptor[0]
                        ),

                        new Capability(
                            UIAutomationScrollItemCapabilityDisplayName,        // capability name for UI
                            "UiaScrollIntoView",                 // (short) name (used by code generator)
                            "Capability for the UIA ScrollItem pattern.",   // describing the capability

                            UiaCapIcons.UIAutomation,
                            false,                                  // not an action capability

                            new []
                            {
                                new ActionDescriptor(            // action descriptor
                                    UIAutomationScrollItemInvokeDisplayName,
                                    "Sends a request to the element to scroll into view.", null, new ActionDescriptor.Argument[0])
                            },
                            new AttributeDescriptor[0]
                        ),

                        new Capability(
                            UIAutomationToggleCapabilityDisplayName,        // capability name for UI
                            "UiaToggle",                 // (short) name (used by code generator)
                            "Capability for the UIA Toggle pattern.",   // describing the capability

                            UiaCapIcons.UIAutomation,
                            false,                                  // not an action capability

                            new []
                            {
                                new ActionDescriptor(            // action descriptor
                                    UIAutomationToggleToggleDisplayName,
                                    "Cycles through the toggle states of the element.", null, new ActionDescriptor.Argument[0])
                            },
                            new AttributeDescriptor[]
                            {
                                new AttributeDescriptor(
                                    UIAutomationToggleToggleStateDisplayName,
                                    "The value of the element.",
                                    typeof(ToggleState), 5)
                            }
                        ),

                        new Capability(
                            UIAutomationRangeValueCapabilityDisplayName,        // capability name for UI
                            "UiaRangeValue",                 // (short) name (used by code generator)
                            "Capability for the UIA RangeValue pattern.",   // describing the capability

                            UiaCapIcons.UIAutomation,
                            false,                                  // not an action capability

                            new ActionDescriptor[0],
                            new []
                            {
                                new AttributeDescriptor(        // boolean attribute
                                    UIAutomationRangeValueIsReadOnlyDisplayName,
                                    "A value that specifies whether the value attribute is read-only.",
                                    typeof(bool), 5),
                                new AttributeDescriptor(
                                    UIAutomationRangeValueValueDisplayName,
                                    "The value of the element.",
                                    typeof(double), 5, false)
                            },
                            null,
                            UIAutomationRangeValueValueName
                        ),

                        new Capability(
                            UIAutomationValueCapabilityDisplayName,        // capability name for UI
                            "UiaValue",                 // (short) name (used by code generator)
                            "Capability for the UIA Value pattern.",   // describing the capability

                            UiaCapIcons.UIAutomation,
                            false,                                  // not an action capability

                            new ActionDescriptor[0],
                            new []
                            {
                                new AttributeDescriptor(        // boolean attribute
                                    UIAutomationValueIsReadOnlyDisplayName,
                                    "A value that specifies whether the value attribute is read-only.",
                                    typeof(bool), 5),
                                new AttributeDescriptor(
                                    UIAutomationValueValueDisplayName,
                                    "The value of the element.",
                                    typeof(string), 5, false)
                            },
                            null,
                            UIAutomationValueValueName
                        ),

                        new Capability(
                            UIAutomationVirtualizedItemCapabilityDisplayName,        // capability name for UI
                            "UiaVirtualizedItem",                 // (short) name (used by code generator)
                            "Capability for the UIA VirtualizedItem pattern.",   // describing the capability

                            UiaCapIcons.UIAutomation,
                            false,                                  // not an action capability

                            new ActionDescriptor[]
                            {
                                new ActionDescriptor(
                                    UIAutomationVirtualizedItemRealizeDisplayName,
                                    "Realizes the virtual item to make it and its children fully accessible.", null, new ActionDescriptor.Argument[0])
                            },
                            new AttributeDescriptor[0]
                        ),

                        new Capability(
                            WinAppCapabilityDisplayName,        // capability name for UI
                            "WinApp",                 // (short) name (used by code generator)
                            "Capability for Windows UI apps.",   // describing the capability

							UiaCapIcons.WinApp,
                            false,                                  // not an action capability

                            new ActionDescriptor[]              // actions
                            {
                                new ActionDescriptor(
                                    WinAppEnableDebuggingDisplayName,
                                    "Enables the debugging mode for the app package.",
                                    null,
                                    null),
                                new ActionDescriptor(
                                    WinAppDisableDebuggingDisplayName,
                                    "Disables the debugging mode for the app package.",
                                    null,
                                    null)
                            },

                            new AttributeDescriptor[]
                            {
                                         new AttributeDescriptor(WinAppIdDisplayName, "The ID of the app.", typeof(string), 170),
                                         new AttributeDescriptor(WinAppPackageDisplayName, "The name of the package the app belongs to.", typeof(string), 180),
                                         new AttributeDescriptor(WinAppPublisherDisplayName, "The publisher of the app.", typeof(string), 5),
                                         new AttributeDescriptor(WinAppFamilyDisplayName, "The family name of the package the app belongs to.", typeof(string), 50),
                                         new AttributeDescriptor(WinAppPathDisplayName, "The location where the app is installed at.", typeof(string), 5),
                                         new AttributeDescriptor(WinAppFrameTitleName, "The title of the outer container frame.", typeof(string), 1),
                                         new AttributeDescriptor(WinAppVersionDisplayName, "The version of the app.", typeof(Version), 5)
                            }
                        )
                    },

                    new Flavor[] { UiaFlavor.Instance },

                    new LineageGlueRule[] 
                    { 
                        new UiaRootRule(),
                        new UiaChildRule(),
                        new Ranorex.Plugin.WinApp.WinAppWithFrameRule()
                    },
                    

                    new KeyValuePair<string,Type>[] 
                    { 
                        new KeyValuePair<string, Type>(UIAutomationCapabilityDisplayName, typeof(UIAutomation)),
                        new KeyValuePair<string, Type>(UIAutomationInvokeCapabilityDisplayName, typeof(UIAutomationInvoke)),
                        new KeyValuePair<string, Type>(UIAutomationScrollItemCapabilityDisplayName, typeof(UIAutomationScrollItem)),
                        new KeyValuePair<string, Type>(UIAutomationToggleCapabilityDisplayName, typeof(UIAutomationToggle)),
                        new KeyValuePair<string, Type>(UIAutomationRangeValueCapabilityDisplayName, typeof(UIAutomationRangeValue)),
                        new KeyValuePair<string, Type>(UIAutomationValueCapabilityDisplayName, typeof(UIAutomationValue)),
                        new KeyValuePair<string, Type>(UIAutomationVirtualizedItemCapabilityDisplayName, typeof(UIAutomationVirtualizedItem)),
                        new KeyValuePair<string, Type>(WinAppCapabilityDisplayName, typeof(WindowsApp))
                    },

                    new CustomConfigurationParam[]
                    {
                        new CustomConfigurationParam(
                            "plugins.wpf.ExpensiveAttributesEnabled",
                            "Evaluate computationally expensive attributes",
                            UiaFlavor.displayName,
                            "Setting this value to true will instruct the plugin to evaluate attributes that are " +
                            "expensive to compute and may result in longer delays when getting such attributes. Note " +
                            "that spying an element with such expensive attributes may then take considerable time.",
                            true),
                        new CustomConfigurationParam(
                            "plugins.wpf.ForceVirtualItemRealization",
                            "Force virtual items to be realized",
                            UiaFlavor.displayName,
                            "Forces virtual items to be realized when trying to get their child elements. Setting " +
                            "this value to true will allow to search lists with virtual items, but realizing may have " +
                            "undesired effects on the list depending on the list implementation, e.g. that the list is " +
                            "scrolled to make the realized item visible.",
                            true),
                        new CustomConfigurationParam(
                            "plugins.wpf.UseItemContainerPattern",
                            "Enumerate lists using the ItemContainerPattern",
                            UiaFlavor.displayName,
                            "Setting this value to true instructs the plugin to use the ItemContainerPattern to " +
                            "iterate items of virtual lists that implement this UI Automation pattern. Depending on " +
                            "the implementation of the control, iterating children using this pattern should also " +
                            "return items that are currently scrolled out of view, but might also be slower " +
                            "than the usual way to get child elements. Note that switching this setting can render " +
                            "existing RanoreXPaths invalid for controls implementing the ItemContainerPattern.",
                            false),
                        new CustomConfigurationParam(
                            "plugins.wpf.EnableNativeUiaSupport",
                            "Provide elements for non-WPF windows natively implementing UIA",
                            UiaFlavor.displayName,
                            "Setting this value to true instructs the plugin to provide elements also for non-WPF " +
                            "windows which natively implement the UIA interface.",
                            true),
                        new CustomConfigurationParam(
                            "plugins.wpf.UseWinAppDebugMode",
                            "Enable debugging mode for Windows apps",
                            UiaFlavor.displayName,
                            "If set to true, the debugging mode for Windows apps will be enabled, causing them to not be " +
                            "suspended until the logon session is closed (user logout). When set to false, the plugin will instead try to " +
                            "resume suspended apps when it needs to access them (possible race condition may cause freeze until app is manually resumed).",
                            true),
                        new CustomConfigurationParam(
                            "plugins.wpf.EnableWinAppFrameFiltering",
                            "Enable filtering of Windows app frames",
                            UiaFlavor.displayName,
                            "If set to true, the frames of Windows apps introduced with Windows 10 are filtered and all relevant elements " +
                            "of those frames are displayed as child of the app element. This allows for transparent automation of Windows apps " +
                            "in windowed and full-screen mode.",
                            true),
                        new CustomConfigurationParam(
                            "plugins.uia.SubscribeToFocusChangedEvent",
                            "Subscribe to the UIA FocusChangedEvent",
                            UiaFlavor.displayName,
                            "If set to true, the plugin subscribes to the UIA FocusChangedEvent which may cause applications (like MS PowerPoint) to create more UIA " +
                            "elements and thus may improve object recognition, but may also negatively influence performance.",
                            false),
                        new CustomConfigurationParam(
                            "plugins.uia.ForceRecognitionOfContextMenusWithUIAPlugin",
                            "Force recognition of context menus with UIA plugin",
                            UiaFlavor.displayName,
                            "If set to true, context menus will be recognized with UIA plugin if possible. Otherwise, they will be recognized with MSAA plugin.",
                            false),
                        new CustomConfigurationParam(
                            "plugins.uia.SupportElementsWithWindowPatternProperty",
                            "Try to convert UI elements with WindowPattern property to UIA elements",
                            UiaFlavor.displayName,
                            "If set to true, UI elements with WindowPattern property will be converted into UIA elements if possible. Otherwise, they will not be added into element tree hierarchy.",
                            true)
                    })
        {
        }

        /// <summary>
        /// Calls base.Initialize first, then attaches AutomationIdWeightResolving to the
        /// "automationid" attribute of the UIAutomation capability. That key is the lowercase form
        /// of the "AutomationId" descriptor declared in the constructor, and the capability is
        /// found through UIAutomationCapabilityName.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // The handler is static, so it needs no reference to this plugin instance and only
            // ever lowers the weight to zero.
            ElementEngine.Instance.Capabilities[UIAutomationCapabilityName].Attributes["automationid"].WeightResolving += AutomationIdWeightResolving;
        }

        /// <summary>
        /// Matches an id that ends in ".AppSpace." followed by one or more digits. For example,
        /// "Shell.AppSpace.3" matches, while "Shell.AppSpace.x" does not, and neither does
        /// "AppSpace.3", because the leading dot is required. The regex is built once as a static
        /// field and reused by every weight resolution.
        /// </summary>
        private static readonly Regex appSpaceAutomationIdRegex = new Regex("\\.AppSpace\\.[0-9]+$");

        /// <summary>
        /// Sets the automation id weight to zero in two cases, checked in order: the parent's
        /// preferred capability is "objecttag", or the element's own automation id matches
        /// appSpaceAutomationIdRegex. In every other case e.Weight is left as the engine supplied
        /// it.
        /// </summary>
        private static void AutomationIdWeightResolving(object sender, AttributeDescriptor.WeightResolvingEventArgs e)
        {
            // A root element has no parent, so the null check sends it straight to the regex test.
            var parent = e.Element.Parent;

            // The capability name is compared with string ==, which is an exact, case-sensitive
            // match against the literal "objecttag".
            if (parent != null && parent.PreferredCapability.Name == "objecttag")
            {
                e.Weight = 0;
            }
            else
            {
                // The attribute is read by the descriptor's own name. The as-cast plus property
                // pattern skips the regex when the value is null or not a string, so such elements
                // keep their weight. For example, "Main.AppSpace.12" gets weight 0, while
                // "Main.Search" is left untouched.
                if (e.Element.GetAttributeValue(e.Descriptor.Name) as string is { } automationId &&
                    appSpaceAutomationIdRegex.IsMatch(automationId))
                {
                    e.Weight = 0;
                }
            }
        }

        /// <summary>
        /// True when a flavor with this exact key is in the engine's flavor dictionary.
        /// PluginLoaded uses it both for its own flavor and for the win32, "web", "chromeweb" and
        /// "firefoxweb" flavors.
        /// </summary>
        internal static bool IsFlavorRegistered(string name)
        {
            return ElementEngine.Instance.Flavors.ContainsKey(name);
        }

        // ---

        #region FocusChangedEvent handling

        private static readonly object subscribedToFocusChangedEventLockObject = new object();
        /// <summary>
        /// The same delegate instance is handed to both AddAutomationFocusChangedEventHandler and
        /// RemoveAutomationFocusChangedEventHandler, so the removal refers to exactly what was
        /// added.
        /// </summary>
        private static readonly AutomationFocusChangedEventHandler focusChangedEventHandler = DoNothing;
        /// <summary>
        /// Records whether the handler is currently registered with Automation. It is read and
        /// written only inside the lock in UpdateFocusChangedEventHandler.
        /// </summary>
        private static bool subscribedToFocusChangedEvent = false;

        /// <summary>
        /// Brings the registration in line with UiaFlavor.Instance.SubscribeToFocusChangedEvent and
        /// does nothing when they already agree. Trace: with the setting true and no subscription,
        /// the first branch adds the handler and sets the flag; a second call with true skips both
        /// branches; once the setting turns false, the next call removes the handler and clears the
        /// flag. The two branches test opposite values of shouldSubscribe, so at most one runs per
        /// call.
        /// </summary>
        internal static void UpdateFocusChangedEventHandler()
        {
            // The setting is read once, before the lock is taken, and that single value drives
            // both branch tests.
            var shouldSubscribe = UiaFlavor.Instance.SubscribeToFocusChangedEvent;

            // The lock makes the flag test and the add or remove one step, so two concurrent
            // callers cannot both register the handler.
            lock (subscribedToFocusChangedEventLockObject)
            {
                if (shouldSubscribe && !subscribedToFocusChangedEvent)
                {
                    // The flag is set only after the add returns. If the call throws, the flag
                    // stays false and a later call tries again.
                    Automation.AddAutomationFocusChangedEventHandler(focusChangedEventHandler);
                    subscribedToFocusChangedEvent = true;
                }
                if (!shouldSubscribe && subscribedToFocusChangedEvent)
                {
                    // Likewise, if the removal throws, the flag stays true and the next call with
                    // the setting off retries the removal.
                    Automation.RemoveAutomationFocusChangedEventHandler(focusChangedEventHandler);
                    subscribedToFocusChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// The body is empty, so events are ignored and only the subscription itself has any
        /// effect. The SubscribeToFocusChangedEvent parameter describes that effect as prompting
        /// some applications to create more UIA elements, at a possible cost to performance.
        /// </summary>
        private static void DoNothing(object sender, AutomationFocusChangedEventArgs e)
        {
        }

        #endregion FocusChangedEvent handling

        // ---

        #region Special handling for dependencies of win32 and web plugins

        private static void PluginLoaded(object sender, PluginLoadedEventArgs args)
        {
            // Does nothing until the UIA flavor itself is registered. Until then the handler stays
            // subscribed and checks again on the next PluginLoaded event.
            if (UiaPlugin.IsFlavorRegistered(UiaFlavor.name))
            {
                // One flag per bridging rule. Each starts false and becomes true either when the
                // rule is already in the engine or when this call registers it.
                bool uiaWindowRuleLoaded = false;
                bool uiaSilverlightWebRuleLoaded = false;
                bool uiaSilverlightChromeWebRuleLoaded = false;
                bool uiaSilverlightFirefoxWebRuleLoaded = false;

                // Scans the registered glue rules by name, so a rule registered on an earlier
                // event, or by other code, is not registered a second time.
                foreach (LineageGlueRule rule in ElementEngine.Instance.GlueRules)
                {
                    // Names are compared by ordinal string equality with each rule type's NAME
                    // constant, and the else-if chain sets at most one flag per rule.
                    if (rule.Name == UiaWindowRule.NAME)
                        uiaWindowRuleLoaded = true;
                    else if (rule.Name == UiaSilverlightWebRule.NAME)
                        uiaSilverlightWebRuleLoaded = true;
                    else if (rule.Name == UiaSilverlightChromeWebRule.NAME)
                        uiaSilverlightChromeWebRuleLoaded = true;
                    else if (rule.Name == UiaSilverlightFirefoxWebRule.NAME)
                        uiaSilverlightFirefoxWebRuleLoaded = true;
                }

                // Requires the win32 flavor. Three rules are registered together, but only
                // UiaWindowRule's name is checked, so UiaHwndHostRule and UiaWin32ChildRule are
                // added only alongside it and never on their own.
                if (!uiaWindowRuleLoaded && UiaPlugin.IsFlavorRegistered(Win32Flavor.name))
                {
                    ElementEngine.Instance.Register(new UiaWindowRule());
                    ElementEngine.Instance.Register(new UiaHwndHostRule());
                    ElementEngine.Instance.Register(new UiaWin32ChildRule());
                    // Setting the flag here lets the final check count the rule as present without
                    // scanning again.
                    uiaWindowRuleLoaded = true;

                    // Attaches ClassWeightResolving to the "class" attribute of the native window
                    // capability. That capability is looked up only after the win32 flavor is
                    // confirmed present.
                    ElementEngine.Instance.Capabilities[NativeWindowCapabilityName].Attributes["class"].WeightResolving += ClassWeightResolving;
                }

                // Each web flavor gets its own bridging rule, keyed by the flavor names "web",
                // "chromeweb" and "firefoxweb". Each is checked independently, so they can arrive
                // on different events and in any order.
                if (!uiaSilverlightWebRuleLoaded && UiaPlugin.IsFlavorRegistered("web"))
                {
                    ElementEngine.Instance.Register(new UiaSilverlightWebRule());
                    uiaSilverlightWebRuleLoaded = true;
                }

                if (!uiaSilverlightChromeWebRuleLoaded && UiaPlugin.IsFlavorRegistered("chromeweb"))
                {
                    ElementEngine.Instance.Register(new UiaSilverlightChromeWebRule());
                    uiaSilverlightChromeWebRuleLoaded = true;
                }

                if (!uiaSilverlightFirefoxWebRuleLoaded && UiaPlugin.IsFlavorRegistered("firefoxweb"))
                {
                    ElementEngine.Instance.Register(new UiaSilverlightFirefoxWebRule());
                    uiaSilverlightFirefoxWebRuleLoaded = true;
                }

                // Unsubscribes only when all four rules are present. If one of these flavors never
                // loads, the handler keeps running on every later plugin load and rescans the glue
                // rules each time.
                if (uiaWindowRuleLoaded && uiaSilverlightWebRuleLoaded && uiaSilverlightChromeWebRuleLoaded && uiaSilverlightFirefoxWebRuleLoaded)
                {
                    // The -= names the same static method that the static constructor added, which
                    // removes that subscription.
                    PluginManager.Instance.PluginLoaded -= PluginLoaded;
                }
            }
        }

        /// <summary>
        /// Sets the weight of the native window "class" attribute to zero for elements that also
        /// carry the UIAutomation capability, checked by its lowercase name. Elements without that
        /// capability keep the weight they had. The handler is attached only when the win32 flavor
        /// is registered.
        /// </summary>
        private static void ClassWeightResolving(object sender, AttributeDescriptor.WeightResolvingEventArgs e)
        {
            if (e.Element.HasCapability(UIAutomationCapabilityName))
            {
                // anything that is uia but not natively win32
                e.Weight = 0;
            }
        }

        #endregion Special handling for dependencies of win32 and web plugins
    }
}
