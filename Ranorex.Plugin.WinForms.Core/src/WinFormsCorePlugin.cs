/*
 * Registers a flavor plugin for .NET Core Windows Forms controls. The instance constructor hands
 * the base class one capability with its actions and attributes, the flavor, the glue rules, a
 * capability-to-type map and the configuration parameters. The static constructor derives the
 * lowercase capability name and subscribes to plugin loading, so that the WPF-host rule is
 * registered once both the WinForms Core flavor and the UIA flavor exist. Initialize then hooks
 * the weighting of the native window "class" attribute, so that attribute counts for nothing on
 * elements that also carry the WinForms capability.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ranorex.Core;
using static Ranorex.Core.Configuration;
using Ranorex.Core.Contracts;
using Ranorex.Core.Injection;

namespace Ranorex.Plugin
{
  public class WinFormsCorePlugin : FlavorPlugin
  {
    /// <summary>
    /// Runs once, before any instance is built or any static member is read, so
    /// WinFormsCapabilityName is already set when ClassWeightResolving first uses it.
    /// </summary>
    static WinFormsCorePlugin()
    {
      // Example: "WinformsCoreControl" becomes "winformscorecontrol", the form passed to
      // HasCapability in ClassWeightResolving.
      WinFormsCapabilityName = WinFormsCoreCapabilityDisplayName.ToLowerInvariant();

      // The handler stays attached across plugin loads until PluginLoaded finds both flavors
      // registered and detaches itself.
      PluginManager.Instance.PluginLoaded += PluginLoaded;
    }

    /// <summary>
    /// Passes the base class, in order: the plugin name, a description, a link, one capability, the
    /// single flavor instance, four glue rules, a map from the capability display name to
    /// WinformsCoreControl, and the configuration parameters copied into a list by ToList. The
    /// capability uses the display name both as its name and as its display name, and passes the
    /// cached WinForm bitmap as its icon, so the first construction loads that resource. It
    /// declares four actions whose arguments and results must be serializable, and five attributes,
    /// each with a type and a number (150, 100, 50, 105, 90). The two final strings are the
    /// lowercase names of the control name and text attributes. The rules are listed in this order:
    /// the main replace rule, the ListView details rule, then two custom-control rules.
    /// </summary>
    public WinFormsCorePlugin() : base("WinForms.Core", 
                                        "A plugin for .NET Core Windows Forms controls.", 
                                        "http://www.vendor.example",
                                        new[] 
                                        { 
                                          new Capability(WinFormsCoreCapabilityDisplayName, 
                                                          WinFormsCoreCapabilityDisplayName,
                                                          "Capability of a .NET Core Windows Forms control.",
                                                          WinFormsCapIcons.WinForm, false,
                                                          new []
                                                                    {
                                                                      new ActionDescriptor("GetPropertyValue",
                                                                                           "Gets the (serializable) value of the specified control property.",
                                                                                           new ActionDescriptor.Argument("returns", typeof(object), "The value of the property."),
                                                                                           new[]
                                                                                                        {
                                                                                                          new ActionDescriptor.Argument("flags", typeof(BindingFlags), "A combination of flags that further specify which property to get."),
                                                                                                          new ActionDescriptor.Argument("name", typeof(string), "The name of the property.")
                                                                                                        }),
                                                                      new ActionDescriptor("SetPropertyValue",
                                                                                           "Sets the (serializable) value of the specified control property.",
                                                                                           null,
                                                                                            new[]
                                                                                                        {
                                                                                                          new ActionDescriptor.Argument("flags", typeof(BindingFlags), "A combination of flags that further specify which property to set."),
                                                                                                          new ActionDescriptor.Argument("name", typeof(string), "The name of the property."),
                                                                                                          new ActionDescriptor.Argument("value", typeof(object), "The value (must be serializable) to set the property to.")
                                                                                                        }),
                                                                      new ActionDescriptor("InvokeMethod",
                                                                                           "Invokes the specified method on the control. All parameters and the return value need to be serializable.",
                                                                                           new ActionDescriptor.Argument("returns", typeof(object), "The (serializable) return value of the invoked method."),
                                                                                           new[]
                                                                                                     {
                                                                                                       new ActionDescriptor.Argument("flags", typeof(BindingFlags), "A combination of flags that further specify which method to invoke."),
                                                                                                       new ActionDescriptor.Argument("name", typeof(string), "The name of the method to invoke."),
                                                                                                       new ActionDescriptor.Argument("args", typeof(object[]), "The (serializable) values passed as parameters to the method."),
                                                                                                       new ActionDescriptor.Argument("timeout", typeof(Duration), "The timeout for this action. The action will return after the timeout even if the method has not yet finished executing.")
                                                                                                     }),
                                                                       new ActionDescriptor("InvokeRemotely",
                                                                                           "Invokes the delegate remotely at the control. All parameters and the return value need to be serializable.",
                                                                                           new ActionDescriptor.Argument("returns", typeof(object), "The (serializable) return value of the remotely invoked delegate."),
                                                                                           new[]
                                                                                                     {
                                                                                                       new ActionDescriptor.Argument("assemblyPath", typeof(string), "The full path to the assembly which contains the remote method to be called at the remote control."),
                                                                                                       new ActionDescriptor.Argument("fullTypeName", typeof(string), "The full name of the type which contains the remote method to be called at the remote control."),
                                                                                                       new ActionDescriptor.Argument("methodName", typeof(string), "The name of the method which should be called at the remote control."),
                                                                                                       new ActionDescriptor.Argument("inputData", typeof(object), "The (serializable) input data passed to the remote method at the remote control."),
                                                                                                       new ActionDescriptor.Argument("timeout", typeof(Duration), "The timeout for this action. The action will return after the timeout even if the delegate has not yet finished executing.")
                                                                                                     })
                                                                    },
                                                          new []
                                                                      {
                                                                        new AttributeDescriptor("ControlName", "The name of the Windows Forms control.", typeof(string), 150),
                                                                        new AttributeDescriptor("ControlText", "The text of the Windows Forms control.", typeof(string), 100),
                                                                        new AttributeDescriptor("ControlType", "The full type name of the Windows Forms control.", typeof(string), 50),
                                                                        new AttributeDescriptor("ControlTypeName", "The (short) type name of the Windows Forms control.", typeof(string), 105),
                                                                        new AttributeDescriptor("FullTypeLineage", "The full type name lineage of the Windows Forms control.", typeof(string[]), 90)
                                                                      },
                                                          "controlname", "controltext")
                                        },
                                        new[]
                                                          {
                                                            WinFormsCoreFlavor.Instance
                                                          },
                                        new LineageGlueRule[]
                                                   {
                                                     new WinFormsCoreRule(),
                                                     new WinFormsListViewDetailsRule(),
                                                     // GcMultiRow rule
                                                     new Ranorex.Plugin.CustomControls.Mescius.GcMultiRow.Rules.WinFormsCoreGcMultiRowRule(),
                                                     new Ranorex.Plugin.CustomControls.Mescius.GcMultiRow.Rules.WinFormsCoreGcMultiRowChildrenRule()

                                                  },
                                        new[] { new KeyValuePair<string, Type>(WinFormsCoreCapabilityDisplayName, typeof(WinformsCoreControl)) },
                                        WinFormsCoreConfiguration.Parameters.ToList())
    {

    }

    /// <summary>
    /// The handler is attached only after base.Initialize has run. Calling Initialize a second time
    /// would subscribe the same static handler again.
    /// </summary>
    public override void Initialize()
    {
      base.Initialize();
      // Both indexers must find their keys: the "nativewindow" capability and its "class"
      // attribute have to be registered by the time this line runs.
      ElementEngine.Instance.Capabilities["nativewindow"].Attributes["class"].WeightResolving += ClassWeightResolving; 
    }

    /// <summary>
    /// Sets the weight to zero only for elements that have the WinForms capability, so for them the
    /// native class name carries no weight. For every other element the weight is left as it was
    /// resolved.
    /// </summary>
    static void ClassWeightResolving(object sender, AttributeDescriptor.WeightResolvingEventArgs e)
    {
      if(e.Element.HasCapability(WinFormsCapabilityName))
      {
        e.Weight = 0;
      }
    }

    /// <summary>
    /// Looks the name up in the engine's registered flavors, so the result depends on which plugins
    /// have loaded so far.
    /// </summary>
    static bool IsFlavorRegistered(string name)
    {
      return ElementEngine.Instance.Flavors.ContainsKey(name);
    }

    /// <summary>
    /// Called after each plugin load. Example: if the UIA flavor is registered but the WinForms
    /// Core flavor is not yet, the check fails and the handler stays attached; on a later load,
    /// once both are present, it detaches and registers the rule. Detaching before registering
    /// means later plugin loads cannot add a second WinFormsCoreWpfHostRule.
    /// </summary>
    static void PluginLoaded(object sender, PluginLoadedEventArgs args)
    {
      if (IsFlavorRegistered(WinFormsCoreFlavor.FlavorName) &&
         IsFlavorRegistered(UiaFlavor.Instance.Name))
      {
        PluginManager.Instance.PluginLoaded -= PluginLoaded;
        ElementEngine.Instance.Register(new WinFormsCoreWpfHostRule());
      }
    }

    /// <summary>
    /// The same string is used as the capability's name, as its display name and as the key mapping
    /// it to WinformsCoreControl.
    /// </summary>
    internal const string WinFormsCoreCapabilityDisplayName = "WinformsCoreControl";

    /// <summary>
    /// Assigned only in the static constructor, as the lowercase form of
    /// WinFormsCoreCapabilityDisplayName.
    /// </summary>
    internal static readonly string WinFormsCapabilityName;
  }
  
}
