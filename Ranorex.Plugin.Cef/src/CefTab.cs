/*
 * Wraps the per-process DOM service for one tab. Each ICefTab member forwards to the same-named
 * ICefDom method through a Call overload, passing the stored tab id first when that method takes
 * one. The overloads differ only in argument count and share the isBroken flag. So a transport
 * failure in any member disables every member of this instance, including those that do not use
 * the tab id. Exceptions other than PipeTransportException propagate unchanged.
 */
using System;
using Ranorex.Common.Validation;
using Ranorex.Plugin.CefHost;
using Ranorex.Core.Injection.Pipes;

namespace Ranorex.Plugin
{
	/// <summary>
	/// A proxy object around a <see cref="ICefTab" /> which guards
	/// all communication with the proxy object.
	/// </summary>
	public sealed class CefTab : ICefTab
	{
		/// <summary>
		/// The service is per process and may be shared with other tabs. Only this instance's flag
		/// decides whether it is still called.
		/// </summary>
		private readonly ICefDom proxy;
		private readonly string tabId;
		/// <summary>
		/// Set once, when a PipeTransportException escapes a proxy call, and never cleared.
		/// Reaching the host again needs a new CefTab.
		/// </summary>
		private bool isBroken;

		/// <summary>
		/// Initializes a new instance of the <see cref="CefTab" /> class.
		/// </summary>
		/// <param name="proxy">Proxy.</param>
		/// <param name="tabId">Tab identifier.</param>
		public CefTab (ICefDom proxy, string tabId)
		{
			// Null is rejected for both, but an empty tab id is accepted.
			proxy.CheckNotNull ("proxy");
			tabId.CheckNotNull ("tabId");

			this.proxy = proxy;
			this.tabId = tabId;
		}

		/// <summary>
		/// Gets the ID of the tab.
		/// </summary>
		/// <value>The tab ID.</value>
		public string TabId {
			get {
				return tabId;
			}
		}

		public CefResult<CefTabWindowInfo> GetTabInfo () => Call (proxy.GetTabInfo, tabId);

		/// <summary>
		/// This call is not tab-specific and passes no tab id, yet a broken flag on this tab still
		/// blocks it.
		/// </summary>
		public CefResult<CefTabWindowInfo[]> GetAllTabs (ReplaceWindowInfo[] replaceWindowInfos) => Call (proxy.GetAllTabs, replaceWindowInfos);

		public CefResult<ReplaceWindowInfo[]> GetAlreadyMappedWindowInfos () => Call (proxy.GetAlreadyMappedWindowInfos);

		public CefResult<CefNodeRef[]> GetDocumentChildren () => Call (proxy.GetDocumentChildren, tabId);

		public CefResult<float> GetDocumentZoom () => Call (proxy.GetDocumentZoom, tabId);

		public CefResult<System.Drawing.Rectangle> GetDocumentWindowRect () => Call (proxy.GetDocumentWindowRect, tabId);

		/// <summary>
		/// A null elemId requests the HTML of the whole document, which is how the document
		/// element's gethtml action calls it.
		/// </summary>
		public CefResult<string> GetElementHtml (long? elemId) => Call (proxy.GetElementHtml, tabId, elemId);

		public CefResult<string> GetElementValue (long elemId, string name) => Call (proxy.GetElementValue, tabId, elemId, name);

		public CefResult<string> GetElementChildText (long elemId) => Call (proxy.GetElementChildText, tabId, elemId);

		public CefResult<string[]> GetElementAttributes (long elemId) => Call (proxy.GetElementAttributes, tabId, elemId);

		public CefResult<System.Drawing.Rectangle> GetElementRect (long elemId) => Call (proxy.GetElementRect, tabId, elemId);

		public CefResult<bool> HasElementFocus (long elemId) => Call (proxy.HasElementFocus, tabId, elemId);

		public CefResult<bool> IsElementValid (long elemId) => Call (proxy.IsElementValid, tabId, elemId);

		public CefResult<CefUnit> EnsureElementVisible (long elemId) => Call (proxy.EnsureElementVisible, tabId, elemId);

		public CefResult<CefUnit> FocusElement (long elemId) => Call (proxy.FocusElement, tabId, elemId);

		public CefResult<CefUnit> SetElementValue (long elemId, string name, string value) => Call (proxy.SetElementValue, tabId, elemId, name, value);

		public CefResult<string> GetElementStyle (long elemId, string name) => Call (proxy.GetElementStyle, tabId, elemId, name);

		public CefResult<CefUnit> SetElementStyle (long elemId, string name, string value) => Call (proxy.SetElementStyle, tabId, elemId, name, value);

		/// <summary>
		/// As with GetElementHtml, a null elemId runs the script against the document rather than
		/// one node.
		/// </summary>
		public CefResult<string> ExecuteScript (long? elemId, string code) => Call (proxy.ExecuteScript, tabId, elemId, code);

		public CefResult<CefUnit> PerformClick (long elemId, int x, int y) => Call (proxy.PerformClick, tabId, elemId, x, y);

		public CefResult<CefNodeRef[]> GetElementChildren (long elemId) => Call (proxy.GetElementChildren, tabId, elemId);

		public CefResult<CefNodeRef[]> GetLineageFromPoint (int x, int y) => Call (proxy.GetLineageFromPoint, tabId, x, y);

		public CefResult<CefNodeRef[]> GetLineageFromUid (string uidValue, long parentFrameElemId) => Call (proxy.GetLineageFromUid, tabId, uidValue, parentFrameElemId);

		/// <summary>
		/// These mapping and debugger calls act on the whole service and take no tab id.
		/// </summary>
		public CefResult<CefUnit> ResetCachedTabWindowMapping () => Call (proxy.ResetCachedTabWindowMapping);

		public CefResult<CefUnit> ResetTabWindowMappingStrategy () => Call (proxy.ResetTabWindowMappingStrategy);

		public CefResult<CefUnit> SetTabWindowMappingStrategyToScreenshotOnly () => Call (proxy.SetTabWindowMappingStrategyToScreenshotOnly);

		public CefResult<CefUnit> RestartDebuggerClientTcpTableSearch () => Call (proxy.RestartDebuggerClientTcpTableSearch);

		public CefResult<CefUnit> ReverseKnownEndpoints () => Call (proxy.ReverseKnownEndpoints);

		/// <summary>
		/// Unlike the debug actions above, the connection state is queried per tab.
		/// </summary>
		public CefResult<string> GetConnectionState () => Call (proxy.GetConnectionState, tabId);

		/// <summary>
		/// Every remote call goes through these Call overloads. After the first
		/// PipeTransportException the tab is marked broken for good, and all later calls return an
		/// error result without contacting the host.
		/// </summary>
		private CefResult<TResult> Call<TResult> (Func<CefResult<TResult>> func)
		{
			if (!isBroken) {
				try {
					return func ();
				} catch (PipeTransportException) {
					// The call that failed does not rethrow; it falls through and returns the
					// broken result too.
					isBroken = true;
				}
			}

			return GetBrokenDefaultResult<TResult> ();
		}
		
		private CefResult<TResult> Call<TArg1, TResult> (Func<TArg1, CefResult<TResult>> func, TArg1 a1)
		{
			if (!isBroken) {
				try {
					return func (a1);
				} catch (PipeTransportException) {
					isBroken = true;
				}
			}

			return GetBrokenDefaultResult<TResult> ();
		}
		
		private CefResult<TResult> Call<TArg1, TArg2, TResult> (Func<TArg1, TArg2, CefResult<TResult>> func, TArg1 a1, TArg2 a2)
		{
			if (!isBroken) {
				try {
					return func (a1, a2);
				} catch (PipeTransportException) {
					isBroken = true;
				}
			}

			return GetBrokenDefaultResult<TResult> ();
		}
		
		private CefResult<TResult> Call<TArg1, TArg2, TArg3, TResult> (
			Func<TArg1, TArg2, TArg3, CefResult<TResult>> func,
			TArg1 a1,
			TArg2 a2,
			TArg3 a3)
		{
			if (!isBroken) {
				try {
					return func (a1, a2, a3);
				} catch (PipeTransportException) {
					isBroken = true;
				}
			}

			return GetBrokenDefaultResult<TResult> ();
		}
		
		/// <summary>
		/// Four arguments is the largest arity needed, used by SetElementValue, SetElementStyle and
		/// PerformClick.
		/// </summary>
		private CefResult<TResult> Call<TArg1, TArg2, TArg3, TArg4, TResult> (
			Func<TArg1, TArg2, TArg3, TArg4, CefResult<TResult>> func,
			TArg1 a1,
			TArg2 a2,
			TArg3 a3,
			TArg4 a4)
		{
			if (!isBroken) {
				try {
					return func (a1, a2, a3, a4);
				} catch (PipeTransportException) {
					isBroken = true;
				}
			}

			return GetBrokenDefaultResult<TResult> ();
		}

		/// <summary>
		/// Callers get an ordinary error result. The fixed message is the only sign that the host
		/// failed rather than the operation.
		/// </summary>
		private CefResult<TResult> GetBrokenDefaultResult<TResult> ()
		{
			return CefResult.Error<TResult> ("Remote host is down");
		}
	}
}
