using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Ranorex.Core.Data
{
	/// <summary>
	/// Implements a internal representation of a regular expression that can be used to produce strings based on a pattern defined by the regex.
	/// </summary>
	internal class RandRegex
	{
		/// <summary>
		/// Terms are concatenated in insertion order. AddTerm drops nulls, and with no terms Next
		/// returns an empty string.
		/// </summary>
		private readonly List<RandTerm> terms = new List<RandTerm>();

		public void AddTerm(RandTerm t)
		{
			if(null != t) this.terms.Add(t);
		}

		public string Next(IRandomProvider rand)
		{
			StringBuilder builder = new StringBuilder();

			foreach(RandTerm t in terms)
			{
				string nextStringPart = t.Next(rand);
				builder.Append(nextStringPart);
			}
			return builder.ToString();
		}
	}
}
