using System.Drawing;
using Ranorex.Plugin.CefHost;

namespace Ranorex.Plugin {
	/// <summary>
	/// One DOM node of a Chromium tab: the <see cref="ICefTab" /> calls with the node id bound.
	/// </summary>
	public interface ICefElement {
		string TabId { get; }
		long Id { get; }

		CefResult<CefTabWindowInfo> GetTabInfo ();
		CefResult<string> GetValue (string name);
		CefResult<CefUnit> SetValue (string name, string value);
		CefResult<string> GetChildText ();
		CefResult<string[]> GetAttributes ();
		CefResult<Rectangle> GetRect ();
		CefResult<bool> HasFocus ();
		CefResult<bool> IsValid ();
		CefResult<CefUnit> EnsureVisible ();
		CefResult<CefUnit> Focus ();
		CefResult<string> GetStyle (string name);
		CefResult<CefUnit> SetStyle (string name, string value);
		CefResult<string> ExecuteScript (string code);
		CefResult<CefUnit> PerformClick (int x, int y);
		CefResult<string> GetElementHtml ();
		CefResult<CefNodeRef[]> GetChildren ();
	}
}
