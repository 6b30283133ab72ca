/*
 * Binds one DOM node id to a tab, so callers can work on the node without passing its id. Each
 * member forwards to the matching ICefTab method with the stored id and returns that CefResult
 * unchanged. With a CefTab behind it, a dead host arrives as an error result, not an exception.
 */
using System.Drawing;
using Ranorex.Common.Validation;
using Ranorex.Plugin.CefHost;

namespace Ranorex.Plugin {
	/// <summary>
	/// A DOM node of a tab, reached through the tab's guarded proxy.
	/// </summary>
	public sealed class CefElement : ICefElement {
		private readonly ICefTab tab;
		private readonly long id;

		public CefElement (ICefTab tab, long id)
		{
			// Only the tab is checked. Any id is accepted, and only the tab's answers reveal
			// whether it names a live node.
			tab.CheckNotNull ("tab");

			this.tab = tab;
			this.id = id;
		}

		public string TabId => tab.TabId;

		public long Id => id;

		/// <summary>
		/// This is tab-level information; the node id is not used.
		/// </summary>
		public CefResult<CefTabWindowInfo> GetTabInfo () => tab.GetTabInfo ();

		public CefResult<string> GetValue (string name) => tab.GetElementValue (id, name);

		public CefResult<CefUnit> SetValue (string name, string value) => tab.SetElementValue (id, name, value);

		public CefResult<string> GetChildText () => tab.GetElementChildText (id);

		public CefResult<string[]> GetAttributes () => tab.GetElementAttributes (id);

		public CefResult<Rectangle> GetRect () => tab.GetElementRect (id);

		public CefResult<bool> HasFocus () => tab.HasElementFocus (id);

		public CefResult<bool> IsValid () => tab.IsElementValid (id);

		public CefResult<CefUnit> EnsureVisible () => tab.EnsureElementVisible (id);

		public CefResult<CefUnit> Focus () => tab.FocusElement (id);

		public CefResult<string> GetStyle (string name) => tab.GetElementStyle (id, name);

		public CefResult<CefUnit> SetStyle (string name, string value) => tab.SetElementStyle (id, name, value);

		/// <summary>
		/// Always passes this node's id, never the null id that CefTab accepts for document-wide
		/// scripts.
		/// </summary>
		public CefResult<string> ExecuteScript (string code) => tab.ExecuteScript (id, code);

		public CefResult<CefUnit> PerformClick (int x, int y) => tab.PerformClick (id, x, y);

		public CefResult<string> GetElementHtml () => tab.GetElementHtml (id);

		public CefResult<CefNodeRef[]> GetChildren () => tab.GetElementChildren (id);
	}
}
