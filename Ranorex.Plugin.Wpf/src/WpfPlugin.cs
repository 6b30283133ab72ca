/*
 * Plugin entry point that hands the base FlavorPlugin the WPF capabilities, one WPF flavor, five
 * lineage rules, the adapters and the configuration parameters. The flavor and rules are built
 * once in a static wrapper so the base constructor arguments can reach them. Attribute weight
 * resolvers that push the weight of remote or unremoteable WPF values to zero are registered as
 * soon as the win32 flavor exists, either immediately in the constructor or later on a
 * PluginLoaded event. Initialize forces the improved application tree one time, pushes the tree
 * setting into configuration, and repeats that push on every configuration file change.
 */
using System;
using System.Linq;
using NLog;
using Ranorex.Core;
using Ranorex.Core.Injection;
using Ranorex.Core.Repository;
using Ranorex.Plugin.Wpf;

namespace Ranorex.Plugin
{
    /// <summary>Registers WPF capabilities, adapters, flavors and rules in the ranorex plugin model.</summary>
    public sealed class WpfPlugin : FlavorPlugin
    {
        private const string PluginName = "WPF";
        private const string PluginDescription = "A plugin for the Windows Presentation Foundation.";
        private const string PluginUrl = "http://www.plugin-vendor.example";
        private const string NativeWindowCapabilityName = "nativewindow";
        /// <summary>
        /// typeof(WpfElement).Name is "WpfElement", so this holds "wpfelement", the capability name
        /// the global resolver checks.
        /// </summary>
        private static readonly string WpfElementCapabilityName = typeof(WpfElement).Name.ToLowerInvariant();
        private static readonly Logger log = LoggerFactory.Get();

        /// <summary>
        /// Static initialisation finishes before the instance constructor runs, so the base call
        /// can read wpf's flavors and rules.
        /// </summary>
        private static readonly WpfFlavorWrapper wpf = new WpfFlavorWrapper();

        /// <summary>
        /// Creates the single WPF flavor and the lineage rules that share it, and keeps them for
        /// the plugin's base constructor.
        /// </summary>
        private sealed class WpfFlavorWrapper
        {
            private readonly WpfFlavor flavorInstance;
            private readonly Flavor[] wpfFlavors;
            private readonly WpfRootRule rootRuleInstance;
            private readonly WpfChildrenRule childRuleInstance;
            private readonly WpfHwndHostRule hwndHostRuleInstance;
            private readonly WpfGcSpreadGridRule gcSpreadGridRuleInstance;
            private readonly WpfGcSpreadGridChildrenRule gcSpreadGridRuleChildrenInstance;
            private readonly LineageGlueRule[] lineageRules;

            public WpfFlavorWrapper()
            {
                flavorInstance = new WpfFlavor();
                // A WpfFlavor[] stored as Flavor[] through array covariance; storing any other
                // Flavor type into it would throw ArrayTypeMismatchException.
                Flavor[] flavors = new WpfFlavor[] { flavorInstance };
                wpfFlavors = flavors;

                // All rules except the hwnd host rule receive the same flavor instance.
                rootRuleInstance = new WpfRootRule(flavorInstance);
                childRuleInstance = new WpfChildrenRule(flavorInstance);
                hwndHostRuleInstance = new WpfHwndHostRule();
                gcSpreadGridRuleInstance = new WpfGcSpreadGridRule(flavorInstance);
                gcSpreadGridRuleChildrenInstance = new WpfGcSpreadGridChildrenRule(flavorInstance);

                lineageRules = new LineageGlueRule[]
                {
                    rootRuleInstance,
                    childRuleInstance,
                    hwndHostRuleInstance,
                    gcSpreadGridRuleInstance,
                    gcSpreadGridRuleChildrenInstance,
                };
            }

            public WpfFlavor FlavorInstance { get { return flavorInstance; } }
            public Flavor[] WpfFlavors { get { return wpfFlavors; } }
            public WpfRootRule RootRuleInstance { get { return rootRuleInstance; } }
            public WpfChildrenRule ChildRuleInstance { get { return childRuleInstance; } }
            public WpfHwndHostRule HwndHostRuleInstance { get { return hwndHostRuleInstance; } }
            public WpfGcSpreadGridRule GcSpreadGridRuleInstance { get { return gcSpreadGridRuleInstance; } }
            public WpfGcSpreadGridChildrenRule GcSpreadGridRuleChildrenInstance { get { return gcSpreadGridRuleChildrenInstance; } }
            public LineageGlueRule[] LineageRules { get { return lineageRules; } }
        }

        public WpfPlugin()
            : base(WpfPlugin.PluginName,
                   WpfPlugin.PluginDescription,
                   WpfPlugin.PluginUrl,
                   WpfCapabilities.Capabilities,
                   wpf.WpfFlavors,
                   wpf.LineageRules,
                   WpfCapabilities.Adapters,
                   WpfConfiguration.Parameters.ToList())
        {
            // The resolvers need the win32 flavor; if it is not loaded yet, registration waits for
            // PluginLoaded.
            if (HasNativeWindow())
            {
                RegisterWeightResolver();
            }
            else
            {
                PluginManager.Instance.PluginLoaded += new PluginLoadedEventHandler(PluginLoaded);
            }
        }

        public override void Initialize()
        {
            base.Initialize();

            log.Debug("WpfPlugin initialized.");

            // Forcing runs first so the following update pushes the forced tree choice into
            // configuration.
            SetWpfImprovedTreeAsDefaultOnceAfterInstallHack();
            UpdateWpfApplicationTreeSetting();

            Configuration.ConfigurationFileChanged.Subscribe(ConfigChanged);
        }

        private static void SetWpfImprovedTreeAsDefaultOnceAfterInstallHack()
        {
            // The flag persists in configuration, so the improved tree is forced only while the
            // flag is unset or false; later user choices are kept.
            if (!Configuration.Current.Get<bool>("plugins.wpfnative.tree.WpfImprovedAlreadyForcedAsDefault"))
            {
                Configuration.Current["plugins.wpfnative.tree.WpfImprovedAlreadyForcedAsDefault"] = true;
                WpfConfiguration.WpfApplicationTrees = WpfTreeSelection.UseWpfImprovedApplicationTree;
            }
        }

        private static void ConfigChanged(object sender, EventArgs e)
        {
            UpdateWpfApplicationTreeSetting();
        }

        private static void UpdateWpfApplicationTreeSetting()
        {
            Configuration.UpdateCustomConfigurationParameterValue(WpfConfiguration.FlagParameter.DisplayName, WpfConfiguration.WpfApplicationTrees);
        }

        private static void PluginLoaded(object sender, PluginLoadedEventArgs args)
        {
            // Ignores loads that still leave win32 missing and keeps listening.
            if (!HasNativeWindow())
            {
                return;
            }

            // Unsubscribing after registering ensures the resolvers are added only once; the
            // static method group removes the same handler that was added.
            RegisterWeightResolver();
            PluginManager.Instance.PluginLoaded -= PluginLoaded;
        }

        private static bool HasNativeWindow()
        {
            return ElementEngine.Instance.Flavors.ContainsKey("win32");
        }

        private static void RegisterWeightResolver()
        {
            // Zeroes the weight of attributes on elements with the wpfelement capability whose
            // values are remote references rather than plain data. Weights already at 0 and
            // elements without that capability are left alone.
            AttributeDescriptor.GlobalWeightResolving += static (s, e) =>
            {
                if (e.Weight == 0)
                {
                    return;
                }

                if (!e.Element.HasCapability(WpfElementCapabilityName))
                {
                    return;
                }

                if (e.Element.FlavorElement == null)
                {
                    // Without a flavor element only the text form is available, e.g. a value shown
                    // as "ByRef<...>" or "(value not remoteable)" gets weight 0.
                    string peekText = e.Element.GetAttributeValueText(e.Descriptor.Name);
                    if (peekText != null && (peekText.StartsWith("WpfRemote<") || peekText.StartsWith("ByRef<") || peekText == "(value not remoteable)"))
                    {
                        e.Weight = 0;
                    }
                }
                else
                {
                    // With a flavor element the value object itself is inspected by type.
                    object attValue = e.Element.GetAttributeValue(e.Descriptor.Name);
                    if (attValue is WpfRemoteObject || attValue is WpfUnremoteable || attValue is MarshalByRefObject)
                    {
                        e.Weight = 0;
                    }
                }
                return;
            };

            // The class attribute of nativewindow is zero-weighted for WPF flavor elements, so
            // that attribute carries no weight for them; this registration runs only once the
            // win32 flavor is present.
            ElementEngine.Instance.Capabilities[NativeWindowCapabilityName].Attributes["class"]
                .WeightResolving += static (s, e) =>
            {
                if (e.Element.FlavorElement is WpfFlavorElement)
                {
                    e.Weight = 0;
                }
                return;
            };
        }
    }
}
