/*
 * Registers the plugin for Chromium DOMs embedded in applications by handing all of its parts to
 * the FlavorPlugin base constructor, so the constructor body stays empty. The three capabilities
 * (document, element and debugging) are each paired by name with an adapter type in the type list.
 * The shared CefWebFlavor instance is the only flavor registered, alongside nine lineage glue
 * rules. The debugging capability's action names match ICefTab calls, except
 * GetDebuggerClientState, which is also the only action that declares a returned value. The six
 * configuration entries sit under the CEF category: both blacklists default to empty, both type
 * whitelists to their default arrays joined by ';', and both switches to false.
 */
using System;
using System.Collections.Generic;
using Ranorex.Core;
using static Ranorex.Core.Configuration;

namespace Ranorex.Plugin
{
    /// <summary>
    /// This plugin provides access to the DOM of Chromium frameworks embedded in applications
    /// (CefSharp, Electron, WebView2, JxBrowser, JCEF, Qt WebEngine, ...) over their debug ports.
    /// </summary>
    public class CefWebPlugin : FlavorPlugin
    {
        /// <summary>
        /// The plugin's name, passed first to the base constructor. CefWebFlavor gives itself the
        /// same text through a separate literal, so the two only stay equal if both are changed
        /// together.
        /// </summary>
        internal const string FlavorName = "CefWeb";

        /// <summary>
        /// Initializes a new instance of the <see cref="CefWebPlugin"/> class.
        /// </summary>
        public CefWebPlugin() : base(
            FlavorName,
            "A plugin for the DOM of Chromium frameworks embedded in applications (Requires remote debugging of the application).",
            "http://www.ranorex.com",
            new List<Capability>
            {
                new Capability("CefWebDocument", "CefDom", "A web document shown by a Chromium framework embedded in an application.",
                               null, true, new List<ActionDescriptor>(),
                               new List<AttributeDescriptor>
                               {
                                   new AttributeDescriptor("CefTabId", "The id of the tab on the application's debug port.", typeof(string), 5, false),
                                   new AttributeDescriptor("Zoom", "The zoom factor of the document.", typeof(double), 5, false)
                               }),
                new Capability("CefWebElement", "CefElement", "A DOM node of a web document shown by an embedded Chromium framework.",
                               null, false, new List<ActionDescriptor>(),
                               new List<AttributeDescriptor>
                               {
                                   new AttributeDescriptor("CefTabId", "The id of the tab on the application's debug port.", typeof(string), 5, false),
                                   new AttributeDescriptor("CefNodeId", "The id of the DOM node in its tab.", typeof(long), 5, false)
                               }),
                new Capability("CefWebDocumentDebug", "CefDomDebug", "Debugging actions of the tab-to-window mapping and the debugger client.",
                               null, false,
                               new List<ActionDescriptor>
                               {
                                   new ActionDescriptor("ResetCachedTabWindowMapping", "Forgets the windows the tabs are mapped to."),
                                   new ActionDescriptor("ResetTabWindowMappingStrategy", "Returns to the default tab-to-window mapping strategies."),
                                   new ActionDescriptor("SetTabWindowMappingStrategyToScreenshotOnly", "Maps tabs to windows by screenshot markers only."),
                                   new ActionDescriptor("RestartDebuggerClientTcpTableSearch", "Restarts the debugger client on the ports found in the TCP table."),
                                   new ActionDescriptor("ReverseKnownEndpoints", "Reverses the order of the known debug endpoints."),
                                   new ActionDescriptor("GetDebuggerClientState", "Returns the connection state of the debugger client.",
                                                        new ActionDescriptor.Argument("returns", typeof(object), "The connection state or the error."))
                               },
                               new List<AttributeDescriptor>())
            },
            new List<Flavor> { CefWebFlavor.Instance },
            new List<LineageGlueRule>
            {
                new Win32WindowRule(), new WpfWindowRule(), new WpfCoreWindowRule(), new WinFormsWindowRule(),
                new CefQtWindowRule(), new CefQtDropDownWindowRule(), new CefJavaWindowRule(), new CefJCefWindowRule(),
                new CefWebChildrenRule()
            },
            new List<KeyValuePair<string, Type>>
            {
                new KeyValuePair<string, Type>("CefWebDocument", typeof(CefWebDocument)),
                new KeyValuePair<string, Type>("CefWebElement", typeof(CefWebElement)),
                new KeyValuePair<string, Type>("CefWebDocumentDebug", typeof(CefWebDocumentDebug))
            },
            new List<CustomConfigurationParam>
            {
                new CustomConfigurationParam(CefConfiguration.ProcessNameBlackListKey, "Process names excluded from CEF",
                    "CEF", "Processes (names separated by ';') whose embedded Chromium views are not searched for web documents.", ""),
                new CustomConfigurationParam(CefConfiguration.DomRegexBlackListKey, "Web document URLs excluded from CEF",
                    "CEF", "Regular expressions (separated by ';', case-insensitive) of the URLs of web documents that are not shown.", ""),
                new CustomConfigurationParam(CefConfiguration.WinFormsControlTypeWhiteListKey, "WinForms browser control types",
                    "CEF", "Full type names (separated by ';') of the WinForms controls that host an embedded Chromium view.",
                    string.Join(";", CefConfiguration.WinFormsControlTypeWhiteListDefaults)),
                new CustomConfigurationParam(CefConfiguration.WpfFullTypeWhiteListKey, "WPF browser control types",
                    "CEF", "Parts of the full type names (separated by ';') of the WPF controls that host an embedded Chromium view.",
                    string.Join(";", CefConfiguration.WpfFullTypeWhiteListDefaults)),
                new CustomConfigurationParam(CefConfiguration.ForceHwndRectangleKey, "Use the host window's rectangle",
                    "CEF", "When enabled, a web document takes the rectangle of its host window instead of the one the tab reports.", false),
                new CustomConfigurationParam(CefConfiguration.EnableCefDebugCapabilityKey, "Enable CEF debugging actions",
                    "CEF", "When enabled, web documents offer the debugging actions of the tab-to-window mapping.", false)
            })
        { }
    }
}
