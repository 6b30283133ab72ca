/*
 * Lets a format string call string.Format on itself with arguments.
 */
namespace Ranorex.Dex.Common.Extensions
{
	public static class StringExtensions
	{
		public static string FormatWith(this string format, params object[] args)
		{
			return string.Format(format, args);
		}
	}
}
