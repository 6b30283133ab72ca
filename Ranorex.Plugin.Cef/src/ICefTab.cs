/*
 * Exposes the DOM calls of one Chromium tab, with the tab fixed by TabId. Every call returns a
 * CefResult, which callers such as CefWebFlavor.GetElementFromUid check with IsError before they
 * read Success.
 */
using System.Drawing;
using Ranorex.Plugin.CefHost;

namespace Ranorex.Plugin
{
	/// <summary>
	/// The DOM of one Chromium tab: the <see cref="ICefDom" /> calls with the tab id bound.
	/// </summary>
	public interface ICefTab
	{
		string TabId { get; }

		CefResult<CefTabWindowInfo> GetTabInfo ();
		CefResult<CefTabWindowInfo[]> GetAllTabs (ReplaceWindowInfo[] replaceWindowInfos);
		/// <summary>
		/// Returns the same element type that GetAllTabs takes as its input.
		/// </summary>
		CefResult<ReplaceWindowInfo[]> GetAlreadyMappedWindowInfos ();
		CefResult<CefNodeRef[]> GetDocumentChildren ();
		CefResult<float> GetDocumentZoom ();
		CefResult<Rectangle> GetDocumentWindowRect ();
		/// <summary>
		/// Unlike most element calls here, this one accepts a null elemId.
		/// </summary>
		CefResult<string> GetElementHtml (long? elemId);
		CefResult<string> GetElementValue (long elemId, string name);
		CefResult<string> GetElementChildText (long elemId);
		CefResult<string[]> GetElementAttributes (long elemId);
		CefResult<Rectangle> GetElementRect (long elemId);
		CefResult<bool> HasElementFocus (long elemId);
		CefResult<bool> IsElementValid (long elemId);
		CefResult<CefUnit> EnsureElementVisible (long elemId);
		CefResult<CefUnit> FocusElement (long elemId);
		CefResult<CefUnit> SetElementValue (long elemId, string name, string value);
		CefResult<string> GetElementStyle (long elemId, string name);
		CefResult<CefUnit> SetElementStyle (long elemId, string name, string value);
		/// <summary>
		/// The element id may be null here, as in GetElementHtml.
		/// </summary>
		CefResult<string> ExecuteScript (long? elemId, string code);
		CefResult<CefUnit> PerformClick (long elemId, int x, int y);
		CefResult<CefNodeRef[]> GetElementChildren (long elemId);
		CefResult<CefNodeRef[]> GetLineageFromPoint (int x, int y);
		/// <summary>
		/// CefWebFlavor passes the frame's element id here, or 1 for a document-level lookup, which
		/// is the same id it gives its synthetic html root.
		/// </summary>
		CefResult<CefNodeRef[]> GetLineageFromUid (string uidValue, long parentFrameElemId);
		CefResult<CefUnit> ResetCachedTabWindowMapping ();
		CefResult<CefUnit> ResetTabWindowMappingStrategy ();
		CefResult<CefUnit> SetTabWindowMappingStrategyToScreenshotOnly ();
		CefResult<CefUnit> RestartDebuggerClientTcpTableSearch ();
		CefResult<CefUnit> ReverseKnownEndpoints ();
		CefResult<string> GetConnectionState ();
	}
}
