/*
 * Splits a comma-separated pattern list into Pattern values.
 */
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Dex.Common.Util
{
	using Ranorex.Common.Types;

	public static class PatternUtil
	{
		/// <summary>
		/// "*.rxzlog, *.xml" gives two patterns; empty entries are skipped.
		/// </summary>
		public static IEnumerable<Pattern> FromCommaSeperatedString(string patterns)
		{
			// Null counts as empty; example: " *.xml,,*.log " gives *.xml and *.log, and null
			// gives an empty list.
			return (patterns ?? string.Empty).Split(',')
			                                 .Select(p => p.Trim())
			                                 .Where(p => p.Length > 0)
			                                 .Select(p => new Pattern(p))
			                                 .ToList();
		}
	}
}
