/*
 * Registers the Windows Forms flavor plugin: two capabilities with their actions and attributes,
 * the flavor instance, the lineage glue rules, and a map from capability display names to types.
 * Initialize hooks the native window "class" attribute so that it carries weight 0 for elements
 * that already have the WinForms capability. A static handler on plugin loading waits until both
 * the WinForms flavor and the UIA flavor are registered, then registers the WPF host rule and
 * detaches itself. That is why the WPF host rule does not appear in the constructor's rule list.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using NLog;

using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Utils.Help;
using Ranorex.Plugin.CustomControls.Mescius.GcMultiRow.Rules;
using Ranorex.Plugin.CustomControls.PosListBox.Rules;
using Ranorex.Plugin.WinForms;

namespace Ranorex.Plugin
{
    public class WinFormsPlugin : FlavorPlugin
    {
        /// <summary>
        /// A static constructor runs once, before the type is first used, so the loading handler is
        /// attached even if no instance is ever created.
        /// </summary>
        static WinFormsPlugin()
        {
            PluginManager.Instance.PluginLoaded += PluginLoaded;
        }

        /// <summary>
        /// The Control capability offers four actions: get and set a property by BindingFlags and
        /// name, invoke a method, and invoke a delegate remotely. The last two also take a Duration
        /// timeout, and all values must be serializable. Its attributes weigh 150 for ControlName,
        /// 105 for ControlTypeName, 100 for ControlText and 50 for ControlType. ControlNet11 has no
        /// actions and only ControlName. Each display name is mapped to the type listed at the end
        /// of the arguments.
        /// </summary>
        public WinFormsPlugin()
            : base(WinFormsFlavor.displayName,
                   "A plugin for .NET Windows Forms controls.",
                   "http://www.plugin-vendor.example",
                   new Capability[] {
                        new Capability(WinFormsCapabilityDisplayName, WinFormsCapabilityDisplayName,
                            "Capability of a .NET Windows Forms control.",
                            WinFormsCapIcons.WinForm,
                            false,
                            new[] {
                                new ActionDescriptor("GetPropertyValue",
                                                 "Gets the (serializable) value of the specified control property.",
                                                 new ActionDescriptor.Argument("returns", typeof(object),
                                                                               "The value of the property."), new[] {
                                                 new ActionDescriptor.Argument("flags", typeof(BindingFlags),
                                                                               "A combination of flags that further specify which property to get."),
                                                 new ActionDescriptor.Argument("name", typeof(string),
                                                                               "The name of the property.")}),
                                new ActionDescriptor("SetPropertyValue",
                                                 "Sets the (serializable) value of the specified control property.",
                                                 null, new[] {
                                                 new ActionDescriptor.Argument("flags", typeof(BindingFlags),
                                                                               "A combination of flags that further specify which property to set."),
                                                 new ActionDescriptor.Argument("name", typeof(string),
                                                                               "The name of the property."),
                                                 new ActionDescriptor.Argument("value", typeof(object),
                                                                               "The value (must be serializable) to set the property to.")}),
                                new ActionDescriptor("InvokeMethod",
                                                "Invokes the specified method on the control. All parameters and the return value need to be serializable.",
                                                new ActionDescriptor.Argument("returns", typeof(object),
                                                                               "The (serializable) return value of the invoked method."), new[] {
                                                 new ActionDescriptor.Argument("flags", typeof(BindingFlags),
                                                                               "A combination of flags that further specify which method to invoke."),
                                                 new ActionDescriptor.Argument("name", typeof(string),
                                                                               "The name of the method to invoke."),
                                                 new ActionDescriptor.Argument("args", typeof(object[]),
                                                                               "The (serializable) values passed as parameters to the method."),
                                                 new ActionDescriptor.Argument("timeout", typeof(Duration),
                                                                               "The timeout for this action. The action will return after the timeout even if the method has not yet finished executing.")}),
                                new ActionDescriptor("InvokeRemotely",
                                                "Invokes the delegate remotely at the control. All parameters and the return value need to be serializable.",
                                                new ActionDescriptor.Argument("returns", typeof(object),
                                                                               "The (serializable) return value of the remotely invoked delegate."), new[] {
                                                 new ActionDescriptor.Argument("deleg", typeof(RemotelyInvokedDelegate),
                                                                               "The delegate to invoke at the remote control."),
                                                 new ActionDescriptor.Argument("inputData", typeof(object),
                                                                               "The (serializable) input data passed to the delegate at the remote control."),
                                                 new ActionDescriptor.Argument("timeout", typeof(Duration),
                                                                               "The timeout for this action. The action will return after the timeout even if the delegate has not yet finished executing.")}),
                         },
                         new AttributeDescriptor[]
                         {
                             new AttributeDescriptor("ControlName",
                                                "The name of the Windows Forms control.", typeof(string),
                                                150),
                             new AttributeDescriptor("ControlText",
                                                "The text of the Windows Forms control.", typeof(string),
                                                100, false, -1),
                             new AttributeDescriptor("ControlType",
                                                "The full type name of the Windows Forms control.", typeof(string),
                                                50),
                             new AttributeDescriptor("ControlTypeName",
                                                "The (short) type name of the Windows Forms control.",
                                                typeof(string),
                                                105)
                         }, "controlname", "controltext"),
                    new Capability(WinForms11CapabilityDisplayName, WinForms11CapabilityDisplayName,
                                   "Capability of a .NET 1.1 Windows Forms control.",
                                   WinFormsCapIcons.WinForm,
                                   false, new ActionDescriptor[0],
                                   new AttributeDescriptor[]
                                   {
                                       new AttributeDescriptor("ControlName", "The name of the Windows Forms control.",
                                           typeof(string), 150)
                                   }, "controlname", null)
                    }, new[] { WinFormsFlavor.Instance },
                new LineageGlueRule[] {
                    new WinFormsRule(),
                    new WinFormsListViewDetailsRule(),
                    new WinFormsPosLixBoxChildrenRule(),
                    new WinFormsPosLixBoxRule(),
                    new WinFormsGcMultiRowRule(),
                    new WinFormsGcMultiRowChildrenRule(),
                },
                new[] {
                    new KeyValuePair<string, Type>(WinFormsCapabilityDisplayName, typeof(Control)),
                    new KeyValuePair<string, Type>(WinForms11CapabilityDisplayName, typeof(ControlNet11)),
                })
        {
        }

        public override void Initialize()
        {
            // Base initialization runs first; only then is the "class" attribute of the
            // nativewindow capability looked up by name and hooked.
            base.Initialize();
            var attr = Ranorex.Core.ElementEngine.Instance.Capabilities["nativewindow"].Attributes["class"];
            attr.WeightResolving += ClassWeightResolving;
        }

        private static void ClassWeightResolving(object sender, AttributeDescriptor.WeightResolvingEventArgs e)
        {
            // Weight 0 is set only for elements that have the WinForms capability; for all other
            // elements, e.Weight is left as it came in.
            if (e.Element.HasCapability(WinFormsCapabilityName))
            {
                e.Weight = 0;
            }
        }

        /// <summary>
        /// The lower-case forms derived below, "control" and "controlnet11", are the names that
        /// HasCapability is checked against.
        /// </summary>
        internal const string WinFormsCapabilityDisplayName = "Control";
        internal const string WinForms11CapabilityDisplayName = "ControlNet11";
        internal static readonly string WinFormsCapabilityName = WinFormsCapabilityDisplayName.ToLowerInvariant();
        internal static readonly string WinForms11CapabilityName = WinForms11CapabilityDisplayName.ToLowerInvariant();

        private static bool IsFlavorRegistered(string name)
        {
            return Ranorex.Core.ElementEngine.Instance.Flavors.ContainsKey(name);
        }

        /// <summary>
        /// This runs after each plugin load until both flavors are present, so it works whichever
        /// of the WinForms and UIA plugins loads first.
        /// </summary>
        private static void PluginLoaded(object sender, PluginLoadedEventArgs args)
        {
            // we register the WinFormsWpfHostRule only if both, the winforms and the uia flavor, are registered
            if (IsFlavorRegistered(WinFormsFlavor.name) && IsFlavorRegistered(UiaFlavor.Instance.Name))
            {
                // once we registered it, we can unregister the handler
                PluginManager.Instance.PluginLoaded -= PluginLoaded;
                // The handler was removed just before this call, so later plugin loads do not
                // register the rule again.
                Ranorex.Core.ElementEngine.Instance.Register(new WinFormsWpfHostRule());
            }
        }

    }
}
