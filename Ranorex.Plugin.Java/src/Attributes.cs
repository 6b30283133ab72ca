/*
 * Keeps the attribute names as string constants, so element code compares against one spelling
 * instead of repeating literals.
 */
namespace Ranorex.Plugin
{
	/// <summary>
	/// Names of the attributes the FX item and web document elements answer (the engine's lower-case names).
	/// </summary>
	internal static class Attributes
	{
		/// <summary>
		/// Each value is its member name in lower case, e.g. Columnindex is "columnindex", so
		/// constant and attribute differ only in casing; a new entry should keep that pattern.
		/// </summary>
		internal const string Browser = "browser";
		internal const string Browsername = "browsername";
		internal const string Browserversion = "browserversion";
		internal const string Caption = "caption";
		internal const string Checked = "checked";
		internal const string Columnindex = "columnindex";
		internal const string Domain = "domain";
		internal const string Fullscreen = "fullscreen";
		internal const string Handle = "handle";
		internal const string Image = "image";
		internal const string Index = "index";
		internal const string Isheader = "isheader";
		internal const string Page = "page";
		internal const string Pageurl = "pageurl";
		internal const string Path = "path";
		internal const string Rowindex = "rowindex";
		internal const string Selected = "selected";
		internal const string State = "state";
		internal const string Text = "text";
		internal const string Zoom = "zoom";
	}
}
