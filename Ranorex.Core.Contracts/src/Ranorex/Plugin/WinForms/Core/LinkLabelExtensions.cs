using System;
using System.Reflection;
using System.Windows.Forms;

namespace Ranorex.Plugin.WinForms.Core
{
	/// <summary>
	/// Proxy extensions for proxying special property or method calls for <see cref="LinkLabel"/> controls.
	/// </summary>
	internal static class LinkLabelExtensions
	{
		/// <summary>
		/// Gets special values for <see cref="LinkLabel"/> controls.
		/// </summary>
		/// <param name="linkLabel">The <see cref="LinkLabel"/> instance.</param>
		/// <param name="propertyName">The name of the property to get.</param>
		/// <returns>The property value.</returns>
		public static object GetSpecialValue(this LinkLabel linkLabel, string propertyName)
		{
			// The match ignores case, and other names fall through to public reflection lookup.
			if (propertyName.ToLowerInvariant() == "url")
			{
				return linkLabel.GetUrl();
			}

			return WinFormsAutomation.GetValueInternal(
				linkLabel,
				WinFormsAutomation.BindingFlagsPublicInstanceIgnoreCase,
				propertyName);
		}

		/// <summary>
		/// Invokes a special method for <see cref="LinkLabel"/> controls.
		/// </summary>
		/// <param name="linkLabel">The <see cref="LinkLabel"/> instance.</param>
		/// <param name="name">The name of the method to invoke.</param>
		/// <param name="attr">Invocation attributes.</param>
		/// <param name="args">An array of the arguments to the method call.</param>
		/// <returns>The property value.</returns>
		public static object InvokeMethod(this LinkLabel linkLabel, string name, BindingFlags attr, object[] args)
		{
			// Unlike the property names, this method name is compared case-sensitively.
			if (name == "LinkLabelClick")
			{
				((IButtonControl)linkLabel).PerformClick();
				return null;
			}

			// Binding flags come from the caller, so whether non-public or static members are
			// reachable is decided there.
			return linkLabel.GetType().InvokeMember(name, attr, null, linkLabel, args);
		}

		private static string GetUrl(this LinkLabel linkLabel)
		{
			if (linkLabel.Links.Count > 0)
			{
				// Only the first link is used, and its LinkData takes priority over the visible
				// text.
				LinkLabel.Link link = linkLabel.Links[0];
				if (link.LinkData != null)
				{
					return link.LinkData.ToString();
				}
			}

			LinkArea area = linkLabel.LinkArea;
			string text = linkLabel.Text;
			// The bounds check keeps Substring from throwing when LinkArea lies outside the
			// current text, for example after the text was shortened.
			if (area.Start >= 0 && area.Length > 0
				&& area.Start + area.Length <= text.Length)
			{
				return text.Substring(area.Start, area.Length);
			}

			return null;
		}
	}
}
