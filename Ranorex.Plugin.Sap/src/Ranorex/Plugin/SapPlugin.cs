/*
 * Registers the SAP flavor with the element engine. The constructor hands FlavorPlugin everything
 * it needs: a name and description, and three capabilities (SapElement, SapWindow, SapItem), each
 * with its actions, its attribute descriptors and two default attribute names. It also passes the
 * single SapFlavor instance, the window and children lineage glue rules, and a map from lowercase
 * capability keys to the adapter types SapItem, SapElement and SapWindow. The configuration
 * parameters from SapConfiguration come last. Initialize then runs the base setup and attaches one
 * weighting rule to the SapElement "Name" attribute, so that generic shell components get special
 * treatment.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Ranorex.Core;
using static Ranorex.Core.Configuration;
using Ranorex.Core.Reporting;

namespace Ranorex.Plugin
{
    /// <summary>
    /// The SAP plugin.
    /// </summary>
    public class SapPlugin : FlavorPlugin
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SapPlugin"/> class.
        /// </summary>
        public SapPlugin()
            : base("SAP",
                "A plugin for SAP GUI applications.",
                "http://www.vendor.example",
                new Capability[]
                {
                    new Capability("SapElement", "SapElem",
                        "The element is a part of an SAP GUI application.", SapCapIcons.SapIcon, false,
                        new ActionDescriptor[] {
                            new ActionDescriptor("ShowContextMenu",
                            "Opens the context menu associated with the component, if available.", null,
                            new ActionDescriptor.Argument[0])
                        }
                        ,
                        new AttributeDescriptor[]
                        {
                            new AttributeDescriptor("Name", "The name of the SAP component.", typeof(string),
                                120),
                            new AttributeDescriptor("Type", "The internal type of the SAP component.", typeof(string),
                                110),
                            new AttributeDescriptor("Text", "The text associated with this component.", typeof(string),
                                50),
                            new AttributeDescriptor("Tooltip", "The tooltip text associated with this component.",
                                typeof(string), 120),
                            new AttributeDescriptor("IconName", "The name of the icon for this component, if available.",
                                typeof(string), 100),
                            new AttributeDescriptor("Changeable",
                                "Determines whether the component has user-changeable content.", typeof(bool),
                                9),
                            new AttributeDescriptor("Modified", "Determines whether the component has unsaved content.",
                                typeof(bool), 9)
                        }, "name", "text"),
                    new Capability("SapWindow", "SapWnd",
                        "The element represents a top-level window of a SAP GUI application.", SapCapIcons.SapIcon, true,
                        new ActionDescriptor[0],
                        new AttributeDescriptor[]
                        {
                            new AttributeDescriptor("ApplicationServer",
                                "The host name of the SAP application server.", typeof(string),
                                9),
                            new AttributeDescriptor("Version", "The SAPGUI version number.", typeof(string),
                                9),
                            new AttributeDescriptor("ConnectionString", "The SAP server connection string.",
                                typeof(string), 9),
                            new AttributeDescriptor("ConnectionDescription",
                                "The SAP connection description supplied by the user.", typeof(string),
                                107),
                            new AttributeDescriptor("CodePage", "The code page used for the connection.",
                                typeof(string), 9),
                            new AttributeDescriptor("SystemName", "The name of the connected SAP system.",
                                typeof(string), 102),
                            new AttributeDescriptor("Transaction", "The currently running SAP transaction.",
                                typeof(string), 105),
                            new AttributeDescriptor("UserName", "The user name used to log on to the SAP system.",
                                typeof(string), 100),
                            new AttributeDescriptor("Language",
                                "The currently active language for the connection to the SAP system.", typeof(string),
                                9),
                            new AttributeDescriptor("Busy",
                                "Determines whether the server/transaction is currently busy processing.",
                                typeof(bool), 9),
                            new AttributeDescriptor("TestToolMode", "Determines whether the SAPGUI is in test tool mode.", typeof(bool),
                                9),
                            new AttributeDescriptor("Program",
                                "The name of the program used to connect to the SAP system.", typeof(string),
                                101)
                        }, "connectiondescription", "connectionstring"),
                    new Capability("SapItem", "SapItem",
                        "The element represents an item in a SAP data-bound control.", SapCapIcons.SapIcon, false,
                        new ActionDescriptor[] {
                            new ActionDescriptor("PerformDoubleClick", "Performs a simulated mouse-doubleclick on the item if supported.", null, new ActionDescriptor.Argument[0])
                        }, new AttributeDescriptor[]
                        {
                            new AttributeDescriptor("Color", "The color of the item, if available.", typeof(string),
                                9),
                            new AttributeDescriptor("State", "The current item state, such as selected or checked.",
                                typeof(string), 9),
                            new AttributeDescriptor("ToolTip", "The tooltip text assigned to the item.", typeof(string), 50),
                            new AttributeDescriptor("Type", "The general type of the item.", typeof(string),
                                101),
                            new AttributeDescriptor("Icon", "The name of the icon assigned to this item.",
                                typeof(string), 100),
                            new AttributeDescriptor("ColId", "The id of the column this item is assigned to, if available.",
                                typeof(string), 100),
                            new AttributeDescriptor("ItemId", "The id/key of the item, if available.",
                                typeof(string), 120),
                        }, "type", "tooltip")
                },
                new Flavor[] { SapFlavor.Instance },
                new LineageGlueRule[] { new SapWindowRule(), new SapChildrenRule() },
                new[]
                {
                    new KeyValuePair<string, Type>("sapitem", typeof (Ranorex.SapItem)),
                    new KeyValuePair<string, Type>("sapelement", typeof (Ranorex.SapElement)),
                    new KeyValuePair<string, Type>("sapwindow", typeof (Ranorex.SapWindow))
                },
                SapConfiguration.Parameters.ToList())
        { }

        /// <summary>
        /// Initialize the plugin.
        /// </summary>
        public override void Initialize()
        {
                // The base setup runs first, and the capability table is indexed only afterwards.
                // The lookup uses the lowercase keys "sapelement" and "name", which are the
                // lowercase forms of the SapElement capability and its Name attribute declared in
                // the constructor. The same lowercase spelling appears in the constructor's
                // adapter type map.
                base.Initialize();

            // The handler is added with +=, so each call to Initialize subscribes one more
            // handler. Every handler does the same thing, so repeated subscriptions only repeat
            // the same assignment. The handler reads the element's attributes through e.Element,
            // and it changes the outcome only by writing e.Weight. In every other case the weight
            // is left as the engine resolved it.
            ElementEngine.Instance.Capabilities["sapelement"].Attributes["name"]
                .WeightResolving += (sender, e) =>
                {
                    // The null-conditional operator means a missing or null "type" or "name" value
                    // never reaches ToString. Such a value compares unequal, so the weight stays
                    // unchanged. Both comparisons are exact, case-sensitive string equality. For
                    // example, type "GuiShell" with name "shell" gets weight 0. Type "GuiShell"
                    // with name "shell1", or type "GuiTextField" with name "shell", keeps its
                    // weight.
                    if (e.Element["type"]?.ToString() == "GuiShell")
                        if (e.Element["name"]?.ToString() == "shell")
                            e.Weight = 0;
                };
        }
    }
}
