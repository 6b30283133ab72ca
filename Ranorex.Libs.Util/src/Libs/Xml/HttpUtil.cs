using System.Net;

namespace Ranorex.Libs.Xml
{
	/// <summary>
	/// Escapes and unescapes XML text and attribute values.
	/// </summary>
	public static class HttpUtil
	{
		public static string HtmlEncode(string text)
		{
			return WebUtility.HtmlEncode(text);
		}

		public static string HtmlDecode(string text)
		{
			return WebUtility.HtmlDecode(text);
		}

		public static string HtmlAttributeEncode(string text)
		{
			return System.Web.HttpUtility.HtmlAttributeEncode(text);
		}
	}
}
