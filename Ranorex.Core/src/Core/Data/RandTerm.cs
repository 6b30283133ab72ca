using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Ranorex.Core.Data
{
	/// <summary>
	/// A term is either a character set (Set non-null) repeated by its Repeater, or a group of
	/// subterms repeated as a whole.
	/// </summary>
	internal class RandTerm
	{
		private static readonly Repeater RepeatOnce = new Repeater() { Min = 1, Max = 1 };

		public RandTerm()
		{
			this.SubTerms = new List<RandTerm>();
		}

		internal CharSet Set { get; set; }

		internal Repeater Repeater { get; set; }

		internal List<RandTerm> SubTerms { get; set; }

		public string Next(IRandomProvider rand)
		{
			// evaluate subterms or charset
			if(null == this.Set)
			{
				StringBuilder builder = new StringBuilder();

				// actually it makes no sense to repeat a number of subterms because we can
				// aggregate them to one subterm that is repeated (think about it)

				// however, it does not harm to implement it (in case we forget to aggregate manually by nesting)
				Repeater rep = this.Repeater ?? RepeatOnce;
				for(int k = 0; k < rep.GetTargetValue(rand); k++)
				{
					foreach(RandTerm s in this.SubTerms)
					{
						string nextPart = s.Next(rand);
						builder.Append(nextPart);
					}
				}

				return builder.ToString();
			}
			// first evaluate how many times the term shall be repeated
			int repeats = this.Repeater.GetTargetValue(rand);

			// now roll the dice as often as required
			{
				StringBuilder builder = new StringBuilder();

				for(int i = 0; i < repeats; i++)
				{
					// A null result is skipped, so the output can be shorter than the repeat
					// count.
					char? nextChar = this.Set.GetRandomChracter(rand);

					// generate a part for the random string only if the dice
					// where not too drunk to roll any chracter
					if(nextChar.HasValue)
					{
						builder.Append(nextChar.Value);
					}
				}
				return builder.ToString();
			}
		}
	}

	/// <summary>
	/// Min and Max can only be set from outside. With Max null the count is exactly Min, so the
	/// defaults give exactly 1.
	/// </summary>
	internal class Repeater
	{
		public Repeater()
		{
			this.Min = 1;
			this.Max = null;
		}

		public int Min { private get; set; }

		public int? Max { private get; set; }

		/// <summary>
		/// Returns an inclusive count: Min 2 and Max 4 yield 2, 3 or 4.
		/// </summary>
		public int GetTargetValue(IRandomProvider randomProvider)
		{
			if(null == randomProvider) throw new ArgumentNullException("randomProvider");

			if(null == this.Max) return this.Min;

			//+ 1 since NextInt only yelds Max - 1 of its value range
			return randomProvider.NextInt(this.Min, this.Max.Value + 1);
		}
	}
}
