namespace Ranorex.Plugin
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using System.Text.RegularExpressions;

	using NLog;

	using Ranorex.Core;
	using Ranorex.Core.Repository;

	internal class Pattern
	{
		public Regex Regex { get; private set; }

		public string ClassString { get; private set; }

		public bool IsDynamic { get; private set; }

		public string SmartId { get; private set; }

		public int StaticCount { get; private set; }

		public int DynamicCount { get; private set; }

		public int SepCount { get; private set; }

		internal List<string> Values { get; set; } = new List<string>();

		/// <summary>
		/// Characters that can nicely separate parts,
		/// i need them for dynamic-pattern matching.
		/// </summary>
		private readonly static char[] Seps = new[] {
			'-',
			'_',
			':',
			';',
			'.',
			'/',
			'|',
			' ',
			'[',
			']',
			'{',
			'}',
			'+',
			'?',
			'!'
		};

		/// <summary>
		/// Create a new pattern which 
		/// is an empty string with zero generality.
		/// </summary>
		public Pattern()
		{
			// empty
		}

		/// <summary>
		/// Create a new pattern out of
		/// an existing word.
		/// </summary>
		public static Pattern Create(string s)
		{
			var p = new Pattern();
			var cls = ClassifyStringChars(s);

			var smartSb = new StringBuilder(s.Length);

			// iterate through the chars of
			// the ID, decide what they are
			p.ClassString = cls;

			var regexSb = new StringBuilder(2 * s.Length);
			regexSb.Append('^');

			var prev = '\0';
			var inGrp = false;
			for (var i = 0; i < s.Length; i++)
			{
				var c = cls[i];

				// A group-opening sequence of characters
				// is interesting if it's either hex or nums,
				// characters that directly follow the group
				// are separators
				if (!inGrp && prev != 'D' && prev != 'H')
				{
					if (c == 'D' || c == 'H')
					{
						regexSb.Append('(');
						inGrp = true;
					}
				}

				if (inGrp && c != 'D' && c != 'H')
				{
					regexSb.Append(')');
					inGrp = false;
				}

				// in case of a dynamic segment, we have
				// to add some regex to allow more dynamics
				if (c == 'H' || c == 'D')
				{
					p.DynamicCount++;

					// Add '*' to the regex, which means
					// multiple digits(number?) are allowed
					if (c != prev)
					{
						regexSb.Append(c == 'D' ? @"\d*" : "[a-fA-F0-9]+");
					}
				}
				else
				{
					if (c == 'C' || c == 'O')
					{
						smartSb.Append(s[i]);
						p.StaticCount++;
					}
					else if (c == 'S')
					{
						// when you find a separator,
						// caringly add it as if it were
						// put in by you and your own hands ;>
						if (prev == 'C' || prev == 'O')
						{
							smartSb.Append('-');
						}
					}

					regexSb.Append(Regex.Escape(s[i].ToString()));
				}

				if (c == 'S')
				{
					p.SepCount++;
				}

				prev = c;
			} // foreach char

			if (inGrp)
			{
				regexSb.Append(')');
			}

			// append the stuff at the end of
			// the regex, which means "match the regex
			// until you find the end of the string"
			regexSb.Append('$');

			p.Regex = new Regex(
				regexSb.ToString(),
				RegexOptions.CultureInvariant);
			p.SmartId = smartSb.ToString().Trim('-');

			return p;
		} // Create

		public string ExtractValue(string id)
		{
			var m = Regex.Match(id);
			if (!m.Success)
			{
				return null;
			}

			var grps = new string[m.Groups.Count - 1];

			// first group is the whole string,
			// that's why we start stepping from 1
			for (var i = 1; i < m.Groups.Count; i++)
			{
				grps[i - 1] = m.Groups[i].Value;
			}

			return string.Join("-", grps);
		} // ExtractValue

		public override bool Equals(object obj)
		{
			var o = obj as Pattern;

			return o?.Regex != null && Regex != null &&
				o.Regex.ToString() == Regex.ToString();
		}

		public override int GetHashCode()
		{
			return Regex?.ToString().GetHashCode() ?? 0;
		}

		/// <summary>
		/// Generate a human-readable and structured string
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return $"{{Pattern:" +
				$" items:{Values.Count}" +
				$" regex:{Regex}" +
				$" cls:{ClassString}" +
				$" smid:{SmartId}" +
				$" sta:{StaticCount}" +
				$" dyn:{DynamicCount}" +
				$" sep:{SepCount}}}";
		}

		internal bool Reclassify()
		{
			// if there's only one value to
			// observe, it's too hard to check
			// for its dynamics, so guess by chars
			var single = Values.Count == 1;
			var pattDynamicValues = Values.Count > 1 &&
				DynamicCount > 0;
			var singleChange = single && (DynamicCount > (StaticCount / 2));
			var singleLongSep = single &&
				DynamicCount > 0 &&
				SepCount >= 6 &&
				ClassString.Length >= 40;
			var singleNineOrMore = single &&
				DynamicCount >= 2;

			var res = pattDynamicValues ||
				singleChange ||
				singleLongSep ||
				singleNineOrMore;

			IsDynamic = res;
			return res;
		}

		private static string ClassifyStringChars(string s)
		{
			var cb = new StringBuilder(s.Length);
			for (var i = 0; i < s.Length; i++)
			{
				var c = s[i];
				if (char.IsDigit(c))
				{
					cb.Append('D');
				}
				else if (('a' <= c && c <= 'z') || ('A' <= c && c <= 'Z'))
				{
					cb.Append('C');
				}
				else if (Seps.Contains(c))
				{
					cb.Append('S');
				}
				else
				{
					cb.Append('O');
				}
			}

			// search groups of numbers and hex-lowercase
			// and if they're longer than 6 chars, classify
			// them as hex, which means that ==> 'H'
			var hexlen = 0;
			for (var i = 0; i < cb.Length; i++)
			{
				var sc = s[i];
				var atEnd = i == cb.Length - 1;
				var isHex = char.IsDigit(sc) ||
					'a' <= sc && sc <= 'f' ||
					'A' <= sc && sc <= 'F';
				var end = atEnd && isHex ? i + 1 : i;
				if (atEnd && isHex)
				{
					hexlen++;
				}

				if (!isHex || atEnd)
				{
					if (hexlen >= 6 &&
						(cb[i] == 'S' || atEnd))
					{
						// start from the init postion
						var start = end - hexlen;

						for (var j = start; j < end; j++)
						{
							cb[j] = 'H';
						}
					}

					hexlen = 0;
				}
				else
				{
					hexlen++;
				}
			} // for each char of the string

			return cb.ToString();
		} // ClassifyStringChars
	} // Pattern

	/// <summary>
	/// Sorts strings by their length
	/// </summary>
	internal class StringLenComparer : IComparer<string>
	{
		/// <summary>
		/// This comparer visits its argument strings
		/// in the reversed form: y(ideal) is x and x(optimized)
		/// is y. This is because a repository requires the ideal name
		/// in the x position and optimized in the y.
		/// As the class name suggests, this classname is ordered
		/// by the strings lengths: the longer the string,
		/// the lower the value.
		/// </summary>
		/// <param name="y">Ideal name of an element.</param>
		/// <param name="x">Optimized name of an element.</param>
		/// <returns></returns>
		public int Compare(string y, string x)
		{
			var lenDiff = x.Length - y.Length;

			// use string length to determine precedence comparison
			// if both strings have the same length, just
			// do a default string comparison for sorting
			return lenDiff != 0 ?
				lenDiff :
				StringComparer.Ordinal.Compare(x, y);
		} // Compare
	} // StringLenComparer
}
