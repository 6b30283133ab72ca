/*
 * Declares the DOM service for the Chromium tabs of one process, extending the tab-to-window
 * mapping of ICefDomInternal. Every member reports through CefResult, so callers can chain steps
 * with AndThen and OrElse and see a failure as a CefError of some CefErrorType. Tabs are named by
 * their id string, and elements by a long id within that tab.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Ranorex.Plugin.CefHost
{
    /// <summary>
    /// The DOM of the Chromium tabs of one process, reached over their debug ports.
    /// </summary>
    public interface ICefDom : ICefDomInternal
    {
        IEnumerable<CefResult<DebuggerClientState>> DebuggerClientStates();
        CefResult<DebuggerClientState> DebuggerClientState(string tabId);
        CefResult<CefUnit> StartDebuggerClient();
        /// <summary>
        /// Returns one array for all tabs, or a single error for the whole call.
        /// </summary>
        CefResult<CefTabWindowInfo[]> GetAllTabs(ReplaceWindowInfo[] replaceWindowInfos);
        CefResult<CefTabWindowInfo> GetTabInfo(string tabId);
        CefResult<CefNodeRef[]> GetDocumentChildren(string tabId);
        CefResult<float> GetDocumentZoom(string tabId);
        CefResult<Rectangle> GetDocumentWindowRect(string tabId);
        /// <summary>
        /// The element id is nullable here, unlike in most element calls below.
        /// </summary>
        CefResult<string> GetElementHtml(string tabId, long? elemId);
        CefResult<string> GetElementValue(string tabId, long elemId, string name);
        CefResult<string> GetElementChildText(string tabId, long elemId);
        CefResult<string[]> GetElementAttributes(string tabId, long elemId);
        CefResult<Rectangle> GetElementRect(string tabId, long elemId);
        CefResult<bool> HasElementFocus(string tabId, long elemId);
        CefResult<bool> IsElementValid(string tabId, long elemId);
        CefResult<CefUnit> EnsureElementVisible(string tabId, long elemId);
        CefResult<CefUnit> FocusElement(string tabId, long elemId);
        CefResult<CefUnit> SetElementValue(string tabId, long elemId, string name, string value);
        CefResult<string> GetElementStyle(string tabId, long elemId, string name);
        CefResult<CefUnit> SetElementStyle(string tabId, long elemId, string name, string value);
        /// <summary>
        /// Like GetElementHtml, this accepts a null element id, and the script's result comes back
        /// as text.
        /// </summary>
        CefResult<string> ExecuteScript(string tabId, long? elemId, string code);
        CefResult<CefUnit> PerformClick(string tabId, long elemId, int x, int y);
        CefResult<CefNodeRef[]> GetElementChildren(string tabId, long elemId);
        CefResult<CefNodeRef[]> GetLineageFromPoint(string tabId, int x, int y);
        CefResult<CefNodeRef[]> GetLineageFromUid(string tabId, string uidValue, long parentFrameElemId);
        /// <summary>
        /// Each member from here on carries no value beyond success, except GetConnectionState,
        /// which returns text.
        /// </summary>
        CefResult<CefUnit> ResetCachedTabWindowMapping();
        CefResult<CefUnit> ResetTabWindowMappingStrategy();
        CefResult<CefUnit> SetTabWindowMappingStrategyToScreenshotOnly();
        CefResult<CefUnit> RestartDebuggerClientTcpTableSearch();
        CefResult<CefUnit> StopDebuggerClient();
        CefResult<CefUnit> ReverseKnownEndpoints();
        CefResult<string> GetConnectionState(string tabId);
    }
}
