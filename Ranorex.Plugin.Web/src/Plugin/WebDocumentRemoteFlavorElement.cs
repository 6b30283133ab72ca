/*
 * Stands for a whole web document in an IE window. Its DOM is reached through an ITridentDom proxy
 * and keyed by a remote browser reference. Window-level facts such as rectangle, focus and
 * visibility come from Win32 calls on the IE handle. Document facts such as title, URL, ready
 * state and zoom are fetched by name through GetDocumentValue. The constructor adds a remote
 * reference count on browserRef, and the finalizer releases it while the proxy is alive. Hit
 * testing and UID lookup build lineages of WebRemoteFlavorElement objects that share this proxy,
 * browser reference and handle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using NLog;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.WinApi;
using Ranorex.Plugin;
using Ranorex.Plugin.TridentIpc;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Description of WebDocumentRemoteFlavorElement.
	/// </summary>
	public class WebDocumentRemoteFlavorElement : FlavorElement
	{
		private readonly ITridentDom proxy;
		private readonly IntPtr ieHandle;
		private readonly IntPtr browserRef;
		static ILogger logger = LogManager.GetCurrentClassLogger();

		protected internal override bool DontCache {
			get {
				return true;
			}

		}

		internal WebDocumentRemoteFlavorElement(IntPtr ieHandle, IntPtr browserRef, ITridentDom proxy)
			: base("web")
		{
			this.browserRef = browserRef;
			this.ieHandle = ieHandle;
			this.proxy = proxy;
			// This remote reference count is balanced by the release in the finalizer.
			proxy.AddRefCounts(new IntPtr[]{ browserRef });
		}

		/// <summary>
		/// Finalizers run on the GC thread, so the proxy is checked for liveness first. Any failure
		/// is only logged, because an exception escaping a finalizer ends the process.
		/// </summary>
		~WebDocumentRemoteFlavorElement()
		{
			try {
				if (IpcRemotingService.IsProxyAlive(proxy)) {
					proxy.ReleaseRefCounts(new IntPtr[]{ browserRef });
				}
			} catch (Exception e) {
				logger.Warn(()=>"Failed to release remote web handle on document: "+e);
			}
		}

		#region FlavorElement Properties

		public override Rectangle ElementRectangle {
			get {
				// A minimized top-level window yields an empty rectangle. Otherwise the result is
				// the IE window's client area in screen coordinates.
				if (Win32.IsIconic(Win32.GetAncestor(ieHandle, Win32.GetAncestorFlag.GetRoot))) {
					return Rectangle.Empty;
				}
				return Win32.GetClientScreenRectangle(ieHandle);
			}
		}

		public override bool IsClientRectangle {
			get {return false; }
		}

		public override bool Enabled {
			get { return true; }
		}
		
		public override bool HasFocus {
			get { return Win32.GetFocus() == ieHandle; }
		}

		/// <summary>
		/// The window must still exist and the remote side must answer exactly "valid". A failed
		/// call counts as invalid.
		/// </summary>
		public override bool Valid {
			get { if (!Win32.IsWindow(ieHandle)) return false;
				try {
					return (proxy.GetDocumentValue(browserRef, "valid") == "valid");
				} catch (Exception) {
					return false;
				}
			}
		}

		/// <summary>
		/// Walks up from the IE window's parent toward the root and stops at the root or at a zero
		/// handle. Any ancestor in between that lacks WS_VISIBLE makes the document invisible.
		/// After that, the root must be neither minimized nor missing WS_VISIBLE.
		/// </summary>
		public override bool Visible {
			get { var root = Win32.GetAncestor(ieHandle, Win32.GetAncestorFlag.GetRoot);
				var parent = ieHandle;
				while (true) {
					var tmp = Win32.GetAncestor(parent, Win32.GetAncestorFlag.GetParent);
					parent = tmp;
					if (tmp == IntPtr.Zero || parent == root) {
						break;
					}
					if ((Win32.GetWindowStyle(parent) & Win32.WS_VISIBLE) == 0) {
						return false;
					}
				}
				if (Win32.IsIconic(root)) {
					return false;
				}
				return (Win32.GetWindowStyle(root) & Win32.WS_VISIBLE) != 0;
			}
		}

		public override bool IsUidDomainRoot {
			get {return true; }
		}

		#endregion
		internal IntPtr IeHandle {
			get {
				return ieHandle;
			}
		}

		internal ITridentDom Proxy {
			get {
				return proxy;
			}
		}
		
		internal IntPtr BrowserRef {
			get {
				return browserRef;
			}
		}

		internal string Title {
			get {
				// A failed remote call yields null, which callers such as GetAttributeValue pass
				// on unchanged.
				try {
					return proxy.GetDocumentValue(browserRef, "title");
				} catch (Exception) {
					return null;
				}
			}
		}
		
		internal string Url {
			get {
				try {
					return proxy.GetDocumentValue(browserRef, "url");
				} catch (Exception) {
					return null;
				}
			}
		}

		internal string ReadyState {
			get {
				try {
					return proxy.GetDocumentValue(browserRef, "readystate");
				} catch (Exception) {
					// A failed call reports "invalid" instead of null.
					return "invalid";
				}
			}
		}

		internal Form Browser {
			get {
				return WebDocumentFlavorElement.GetBrowserForm(ieHandle);
			}
		}

		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			role = Role.Container;
			capabilities = new[]{"webdocument"};
			preferredCap = "webdocument";
		}

		public override object GetAttributeValue(Element element, string name)
		{
			// The caption is only given for the container role, and an empty title becomes null.
			if (element.Role == Role.Container && name == "caption") {
				var title = Title;
				if (!string.IsNullOrEmpty(title)) {
					return title;
				}
				return null;
			} else if (name == "pageurl") {
				return Url;
			}
			else if (name == "domain") return WebFlavor.GetDomainFromUrl(Url);
			else if (name == "path") return WebFlavor.GetPathFromUrl(Url);
			else if (name == "page") return WebFlavor.GetPageFromUrl(Url);
			else if (name == "state") {
				return ReadyState;
			}
			else if (name == "fullscreen") {
				try {
					// The result is true only when the remote side returns "true". A failed call
					// falls through to null, not false.
					return proxy.GetDocumentValue(browserRef, "fullscreen") == "true";
				} catch (Exception) {
				}
				return null;
			} else if (name == "browser") {
				return Browser;
			} else if (name == "browsername") {
				return "IE";
			} else if (name == "browserversion") {
				return WebFlavor.GetIEVersion()+".addon";
			} else if (name == "handle") {
				return ieHandle;
			} else if (name == "zoom") {
				try {
					// The value is parsed with invariant culture, so "1.25" gives 1.25 on any
					// locale. Any failure, including a null value, gives 1.0.
					return Double.Parse(proxy.GetDocumentValue(browserRef, "zoom"), System.Globalization.CultureInfo.InvariantCulture);
				} catch (Exception) {
					return 1.0;
				}
			}
			return null;
		}

		public override void SetAttributeValue(Element element, string name, object value)
		{
			if (name == "pageurl") {
				AssertArgumentType(typeof(string), value);
				proxy.SetDocumentValue(browserRef, "url", (string)value);
			} else if (name == "fullscreen") {
				AssertArgumentType(typeof(bool), value);
				// The value is sent as bool.ToString(), so it arrives as "True" or "False".
				proxy.SetDocumentValue(browserRef, "fullscreen", value.ToString());
			} else {
				// Only pageurl and fullscreen can be written.
				throw new NotSupportedException ("The operation is not supported.");
			}
		}

		public override object InvokeAction(Element element, string name, object[] args)
		{
			if (name == "gethtml") {
				AssertArgumentTypes(new Type[0], args);
				return proxy.GetDocumentValue(browserRef, "innerhtml");
			} else if (name == "executescript") {
				AssertArgumentTypes(new[]{typeof(string)}, args);
				// The script runs in document scope: the browser reference is passed and the
				// element reference is zero.
				return proxy.ExecuteScript(browserRef, IntPtr.Zero, (string)args[0]);
			} else if (name == "close") {
				AssertArgumentTypes(new Type[0], args);
				proxy.SetDocumentValue(browserRef, "close", "");
				return null;
			} else {
				throw new NotSupportedException ("The operation is not supported.");
			}
		}

		public override bool EnsureVisible()
		{
			// Brings the top-level window forward, then selects the IE tab that matches this
			// document's title and URL. The result is true whatever the outcome.
			var ieRoot = Win32.GetAncestor(ieHandle, Win32.GetAncestorFlag.GetRoot);
			Win32.BringToForeground(ieRoot);
			WebFlavor.SelectIeTab(ieRoot, ieHandle, Title, Url, false);
			return true;
		}

		public override void Focus()
		{
			Win32.SetFocus (ieHandle);
		}

		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
		{
			refineMode = FindRefineMode.None;
			var table = new LinkedList<FlavorElement>();
			
			// The method returns null, not an empty list, when the document is hidden or the point
			// lies outside the window rectangle.
			if (!Visible) return null;
			Rectangle r;
			Win32.GetWindowRect(ieHandle, out r);
			if (!r.Contains(screenLocation)) {
				return null;
			}
			var lineage = proxy.GetChildLineageFromPoint(browserRef, screenLocation, ieHandle);
			if (lineage == null) {
				refineMode = FindRefineMode.None; return null;
			}
			IntPtr prev = IntPtr.Zero;
			var fullLineage = new List<IntPtr>();
			// Each pair's Value is added to the running list only when it differs from the
			// previous one, so repeats in a row collapse. Each element then gets a reversed
			// snapshot, newest first. For example, Values A, A, B give [A], [A], [B, A].
			foreach (var pair in lineage) {
				if (prev != pair.Value) {
					fullLineage.Add(pair.Value);
				}
				prev = pair.Value;
				var fullLineageCopy = new List<IntPtr>(fullLineage);
				fullLineageCopy.Reverse();
				// doRemoteRefCnt is true, so each created element adds its own remote reference
				// counts.
				var remoteElem = new WebRemoteFlavorElement(pair.Key, browserRef, fullLineageCopy, ieHandle, proxy, null, doRemoteRefCnt:true);
				table.AddLast(remoteElem);
			}
			
			if (table.Last != null) {
				var remoteElem = table.Last.Value as WebRemoteFlavorElement;
				// When the innermost hit is a select element, the caller is told to refine the
				// search in the hierarchy.
				if (remoteElem != null && remoteElem.Tag == "select") {
					refineMode = FindRefineMode.SearchHierarchy;
				}
			}
			
			return table;
		}
		
		public override LinkedList<FlavorElement> GetChildLineageFromUid(string uidValue, out UidFindResult result)
		{
			// The search starts at the document: element reference zero and an empty frame list.
			var lineage = proxy.GetChildLineageFromUid(browserRef, IntPtr.Zero, uidValue);
			if (lineage != null) {
				return WebFlavor.GetChildLineageFromUId(lineage, new List<IntPtr>(), browserRef, ieHandle, proxy, out result);
			}
			result = UidFindResult.NotFound;
			return null;
		}

		protected override object[] GetRuntimeTokenValues()
		{
			// Handle, title and URL make up this element's runtime identity.
			return new object[]{ieHandle, Title, Url};
		}
	}
}
