/*
 * Turns the text form of rectangle objects returned by Java calls into Rectangle values, and pulls
 * the href and inner text out of an anchor-tag string. The flavor elements pass the ToString of
 * getBounds or getClientArea results to ParseRect.
 */
using System.Text.RegularExpressions;
using System.Globalization;
using System.Drawing;
using Ranorex;

namespace Ranorex.Plugin
{
	internal static class SwtUtil
	{
		public static Rectangle ParseRect(this string rect)
		{
			// Strings shorter than 19 characters give Rectangle.Empty. Otherwise the first 11
			// characters and the last one are dropped, and the rest is split on commas into X, Y,
			// Width and Height. A non-numeric piece makes int.Parse throw, which the callers' try
			// blocks turn into Empty or false.
			if (rect == null || rect.Length < 19) return Rectangle.Empty;
			string[] parts = rect.Substring(11, rect.Length - 12).Split(',');
			CultureInfo invariant = CultureInfo.InvariantCulture;

			return new Rectangle(
					int.Parse(parts[0], invariant),
					int.Parse(parts[1], invariant),
					int.Parse(parts[2], invariant),
					int.Parse(parts[3], invariant)
				);
		}

		public static Rectangle ParseFigureRect(string rect)
		{
			if (rect == null || rect.Length < 10) return Rectangle.Empty;
			string[] parts = rect.Substring(10, rect.Length - 11).Split(',');
			CultureInfo invariant = CultureInfo.InvariantCulture;

			// Each double is truncated toward zero, so 12.7 becomes 12 and -3.9 becomes -3.
			return new Rectangle(
					(int)double.Parse(parts[0], invariant),
					(int)double.Parse(parts[1], invariant),
					(int)double.Parse(parts[2], invariant),
					(int)double.Parse(parts[3], invariant)
				);
		}

		private static readonly Regex LinkPattern = new Regex("<a?A?\\s*((href|HREF)=[\"'](?<url>.*)['\"])*\\s*>\\s*(?<text>.*)\\s*</[aA]\\s*>", RegexOptions.ExplicitCapture | RegexOptions.Compiled);

		public static string GetTextFromLink(string linkHtml)
		{
			string url;
			string text;
			ParseLinkHtml(linkHtml, out url, out text);
			return text;
		}

		public static string GetUrlFromLink(string linkHtml)
		{
			string url;
			string text;
			ParseLinkHtml(linkHtml, out url, out text);
			return url;
		}

		private static void ParseLinkHtml(string html, out string url, out string text)
		{
			url = null;
			text = null;
			// Only the first match is used because the loop breaks after it. With no match, or an
			// unmatched group, the output stays null.
			foreach (Match match in LinkPattern.Matches(html))
			{
				CaptureCollection urlCaptures = match.Groups["url"].Captures;
				if (0 < urlCaptures.Count)
				{
					url = urlCaptures[0].Value;
				}
				CaptureCollection textCaptures = match.Groups["text"].Captures;
				if (0 < textCaptures.Count)
				{
					text = textCaptures[0].Value;
				}
				break;
			}
		}
	}
}
