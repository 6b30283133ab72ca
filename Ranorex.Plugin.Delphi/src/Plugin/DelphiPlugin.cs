/*
 * Describes the Delphi VCL plugin to the core by passing its whole definition to the FlavorPlugin
 * base constructor. That definition holds two capabilities, one for controls and items and one for
 * application windows, each with attributes and no actions. It also holds the single DelphiFlavor
 * instance, the window and children glue rules, adapter types keyed by lower-case capability name,
 * and the configuration parameters. The class adds no behaviour of its own, so attribute or rule
 * changes are made in this argument list.
 */
using System;
using System.Collections.Generic;
using Ranorex.Core;

namespace Ranorex.Plugin
{
    /// <summary>
    /// The plugin for Delphi VCL applications.
    /// </summary>
    public class DelphiPlugin : FlavorPlugin
    {
        /// <summary>
        /// The argument order is fixed by the base constructor. Each capability name has a matching
        /// lower-case key in the adapter map below ("DelphiElement" and "delphielement"). The
        /// attributes' declared types (string, string[], int) are the targets that
        /// ValueTranslator.GetValue converts read values to.
        /// </summary>
        public DelphiPlugin()
            : base("Delphi", "A plugin for Delphi VCL applications.", "http://www.vendor.example",
                new Capability[]
                {
                    new Capability("DelphiElement", "DelphiElement", "Capability of a Delphi control or item.",
                        null, false, new ActionDescriptor[0],
                        new AttributeDescriptor[]
                        {
                            new AttributeDescriptor("Name", "The name of the Delphi object.", typeof(string), 150),
                            new AttributeDescriptor("Type", "The class name of the Delphi object.", typeof(string), 120),
                            new AttributeDescriptor("FullType", "The qualified class name of the Delphi object.", typeof(string), 5),
                            new AttributeDescriptor("FullTypeLineage", "The class names of the object's type and its base types.", typeof(string[]), 0),
                            new AttributeDescriptor("Row", "The row of the item within its parent.", typeof(int), 110)
                        }),
                    new Capability("DelphiWindow", "DelphiWindow", "Capability of a Delphi application's window.",
                        null, false, new ActionDescriptor[0],
                        new AttributeDescriptor[]
                        {
                            new AttributeDescriptor("DelphiVersion", "The compiler version of the application.", typeof(string), 5),
                            new AttributeDescriptor("Technology", "The UI library of the application.", typeof(string), 5),
                            new AttributeDescriptor("DelphiPlatform", "The platform of the application process.", typeof(string), 5),
                            new AttributeDescriptor("Language", "The language the application was built with.", typeof(string), 5)
                        })
                },
                new Flavor[] { DelphiFlavor.Instance },
                new LineageGlueRule[] { new DelphiWindowRule(), new DelphiChildrenRule() },
                new KeyValuePair<string, Type>[]
                {
                    new KeyValuePair<string, Type>("delphielement", typeof(Ranorex.DelphiElement)),
                    new KeyValuePair<string, Type>("delphiwindow", typeof(Ranorex.DelphiWindow))
                },
                DelphiConfiguration.Parameters)
        {
        }
    }
}
