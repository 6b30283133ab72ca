/*
 * Handles WPF browser controls for the CEF lookup and works around tab mapping for unmapped
 * controls by nudging their width. PreExecution records the element under its GUID, asks the proxy
 * which windows are already mapped, and shrinks an unmapped control by one. PostExecution, which
 * must run after it, grows the control back. Between these two calls the instance keeps a
 * GUID-to-element map and the resize flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Extensions;
using Ranorex.Core;
using Ranorex.Core.WinApi;
using Ranorex.Plugin.CefHost;
using NLog;

namespace Ranorex.Plugin {
    internal sealed class WpfCoreWindowStrategy : IWindowStrategy {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Elements seen by PreExecution, keyed by their GUID, used to detect elements that have
        /// become invalid so their cached mapping can be dropped.
        /// </summary>
        private readonly Dictionary<Guid, WpfCoreFlavorElement> mappedElements = new();

        /// <summary>
        /// Required for the resizing hack
        /// </summary>
        private bool usesResizeMapping;
        
        ReplaceSourceFlavor IWindowStrategy.Flavor => ReplaceSourceFlavor.Wpf;

        /// <summary>
        /// Prefers the address attribute, then the source attribute, and returns null when neither
        /// exists.
        /// </summary>
        public string Url(GlueRuleExecutionState state) {
            if (state.SourceElement.DynamicCapability.Attributes.ContainsKey("address")) {
                return state.SourceElement.GetAttributeValueText("address");
            }

            if (state.SourceElement.DynamicCapability.Attributes.ContainsKey("source")) {
                return state.SourceElement.GetAttributeValueText("source");
            }

            return null;
        }

        bool IWindowStrategy.IsMatchingElement(GlueRuleExecutionState state) {
            if (state.SourceFlavorElement.FlavorName != "wpf.core") {
                return false;
            }

            var fulltype = (string) state.SourceElement.GetAttributeValue("fulltype");
            if (fulltype == null) {
                return false;
            }

            // A match needs the wpf.core flavor and a fulltype containing any whitelisted entry,
            // ignoring case; a missing fulltype never matches.
            return CefConfiguration.WpfFullTypeWhiteList.Any(x => fulltype.IndexOf(x, StringComparison.OrdinalIgnoreCase) != -1);
        }

        Guid IWindowStrategy.Id(GlueRuleExecutionState state) {
            return ObjectIdHelper.ComputeGuidForObjectContent(state.SourceFlavorElement.Token.Values);
        }

        void IWindowStrategy.PreExecution(GlueRuleExecutionState state, ICefDom proxy) {
            var elemId = ((IWindowStrategy) this).Id(state);
            
            if (!mappedElements.ContainsKey(elemId)) {
                mappedElements.Add(elemId, state.SourceFlavorElement as WpfCoreFlavorElement);
            }

            // check whether the current flavor is already mapped
            var result = ((ICefDomInternal) proxy).GetAlreadyMappedWindowInfos();
            if (result.IsError) {
                logger.Warn("Failed to get mapped window infos for resizing strategy.");
                return;
            }

            // Set when this element's id is not among the mapped window infos; PostExecution reads
            // the flag again.
            usesResizeMapping = !result.Success.Select(i => i.Id).Contains(elemId);

            if (usesResizeMapping) {
                // Width becomes ActualWidth minus one. For example, ActualWidth 800 sets Width to
                // 799, and PostExecution later reads Width 799 and sets it back to 800.
                SetWidthDecrement(state);    
            }

            // Runs only when at least one mapped info exists. If the element stored under this id
            // is no longer valid, the proxy's cached mapping and the local entry are both removed,
            // and later iterations find nothing left to remove.
            foreach (var replaceWindowInfo in result.Success) {
                if (mappedElements.TryGetValue(elemId, out var flavor) && !flavor.Valid) {
                    logger.Trace("Clear mapping of invalid WPF element");
                    ((ICefDomInternal) proxy).RemoveCachedTabWindowMapping(elemId);
                    mappedElements.Remove(elemId);
                }
            }
        }
        /// <summary>
        /// For WebView2 and DotNetBrowser WPF views, the equivalent Win32 window is searched for
        /// its first Chrome_RenderWidgetHostHWND descendant, and the window's own handle is used if
        /// none is found. The given hwnd is returned when the Win32 handle is zero or the type does
        /// not match.
        /// </summary>
        public IntPtr GetHwndToInject(IntPtr hwnd, int processId, FlavorElement sourceFlavorElement) {
            if (sourceFlavorElement is WpfCoreFlavorElement wpfCoreFlavorElement) {
                if (wpfCoreFlavorElement.WpfRemoteObject.TypeLineage.Contains("Microsoft.Web.WebView2.Wpf.WebView2") ||
                    wpfCoreFlavorElement.WpfRemoteObject.TypeLineage.Contains("DotNetBrowser.WPF.WPFBrowserView")) {
                    var win32OrphanedWpfElement = wpfCoreFlavorElement.AsEquivalentWin32FlavorElement();
                    var parentOutputHwnd = win32OrphanedWpfElement.Handle;

                    if (parentOutputHwnd != IntPtr.Zero) {
                        Win32.EnumChildWindows(parentOutputHwnd, (foundHandle, _) => {
                            if (Win32.GetClassName(foundHandle) ==  "Chrome_RenderWidgetHostHWND") {
                                parentOutputHwnd = foundHandle;
                                return false;
                            }

                            return true;
                        }, null);


                        return parentOutputHwnd;
                    }
                }
            }

            
            
            return hwnd;
        }

        void IWindowStrategy.PostExecution(GlueRuleExecutionState state) {
            // Undoes the shrink from PreExecution, but only when that run set the flag.
            if (usesResizeMapping) {
                SetWidthIncrement(state);
            }
        }
        
        private static void SetWidthIncrement(GlueRuleExecutionState state) {
            var width = (double) state.SourceElement.GetAttributeValue("Width");
            state.SourceElement.SetAttributeValue("Width", width + 1.0d);
        }
 
        private static void SetWidthDecrement(GlueRuleExecutionState state) {
            var width = (double) state.SourceElement.GetAttributeValue("ActualWidth");
            state.SourceElement.SetAttributeValue("Width", width - 1.0);
        }
    }
}
