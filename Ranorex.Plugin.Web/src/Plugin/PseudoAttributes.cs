namespace Ranorex.Plugin
{
	using System;
	using System.Linq;
	using System.Text.RegularExpressions;

	using NLog;

	using Ranorex.Core;
	using Ranorex.Core.Repository;

	/// <summary>
	/// Manages pseudo attributes that are meant to add additional information
	/// about an element; to be inspected later by rules etc.
	/// </summary>
	public static class PseudoAttributes
	{
		/// <summary>
		/// Every alternative except "^in$" matches anywhere inside a class name, so "btn-open" or
		/// "popover" is dropped as well as "open" or "hover".
		/// </summary>
		private static readonly Regex UnsafeClassPatterns = new Regex(
			"hover|over|^in$|active|inactive|selected|open|closed|focus|clearfix|even|odd",
			RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);

		/// <summary>
		/// Builds a class string avoiding "un-safe" class names.
		/// </summary>
		/// <returns>The safe class.</returns>
		/// <param name="clazz">Clazz.</param>
		public static string GetSafeClass(string clazz)
		{
			if (string.IsNullOrWhiteSpace(clazz))
			{
				return null;
			}

			// Splits on space and tab only. Sorting makes the result independent of class order:
			// "b a" and "a b" both give "a b".
			var classParts = clazz
				.Split(new[] { ' ', '\t' })
				.Where(c => !string.IsNullOrWhiteSpace(c) && !UnsafeClassPatterns.IsMatch(c))
				.OrderBy(c => c);

			var safeClazz = String.Join(" ", classParts);
			// Null when every part was filtered out, the same as for blank input.
			if (string.IsNullOrWhiteSpace(safeClazz))
			{
				return null;
			}

			return safeClazz;
		}
	}
}
