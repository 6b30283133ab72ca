/*
 * Produces arrays of random integers drawn from an inclusive range held in a nested options
 * object. Values come from an injected IRandomProvider, and the options keep Min <= Max in their
 * setters and convert to and from string dictionaries using the invariant culture.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace Ranorex.Core.Data
{
	internal class RandomIntegerGenerator : IDataGenerator
	{
		public const string GeneratorName = "Random Integer";
		private readonly RandomNumberGeneratorOptions options;
		private readonly IRandomProvider rand;

		public RandomIntegerGenerator(IRandomProvider randomProvider)
		{
			if(null == randomProvider) throw new ArgumentNullException("randomProvider");

			this.options = new RandomNumberGeneratorOptions();
			this.rand = randomProvider;
		}

		#region IDataGenerator Members

		public string Name
		{
			get { return GeneratorName; }
		}

		public string Description
		{
			get { return "Generates random integers in the interval [Minimum, Maximum]."; }
		}

		public IDataGeneratorOptions Options
		{
			get { return this.options; }
		}

		public object[] Generate(int count)
		{
			// A count of 0 yields an empty array; negative counts throw.
			if(count < 0) throw new ArgumentException("Count has to be greater or equal to '0'.", "count");

			object[] result = new object[count];
			for(int i = 0; i < count; ++i)
			{
				// NextInt's upper bound is exclusive, so Max is passed plus one: Min 0 and Max 100
				// call NextInt(0, 101), which can return 100.
				result[i] = rand.NextInt(options.Min, options.Max + 1);
			}

			return result;
		}
		#endregion

		internal class RandomNumberGeneratorOptions : GeneratorOptionsBase, IDataGeneratorOptions
		{
			private const string MinKey = "Min";
			private const string MaxKey = "Max";

			private int min;
			private int max;

			public RandomNumberGeneratorOptions()
			{
				// Min is set first while max is still 0, so the setter's check 0 > 0 passes before
				// Max becomes 100.
				this.Min = 0;
				this.Max = 100;
			}

			#region Min
			/// <summary>
			/// Gets or sets the min.
			/// </summary>
			/// <value>
			/// The min.
			/// </value>
			[DisplayName("Minimum")]
			[Description("The allowed minimum for the generated values.")]
			public int Min
			{
				get { return this.min; }
				set 
				{
					// Each setter checks against the current other bound, so moving a range upward
					// needs Max set before Min.
					if (value > this.Max) throw new ArgumentException("'Min' has to less or equal to 'Max'.");

					this.min = value;
				}
			}
			#endregion


			#region Max
			/// <summary>
			/// Gets or sets the max.
			/// </summary>
			/// <value>
			/// The max.
			/// </value>
			[DisplayName("Maximum")]
			[Description("The allowed maximum for the generated values.")]
			public int Max
			{
				get { return this.max; }
				set 
				{
					if (value < this.Min) throw new ArgumentException("'Max' has to be greater or equal to 'Min'.");

					this.max = value;
				}
			}
			#endregion


			#region IDataGeneratorOptions Members

			public Dictionary<string, string> ToDictionary()
			{
				Dictionary<string, string> dict = new Dictionary<string, string>();

				dict[MinKey] = this.Min.ToString(CultureInfo.InvariantCulture);
				dict[MaxKey] = this.Max.ToString(CultureInfo.InvariantCulture);

				return dict;
			}

			public void LoadFromDictionary(Dictionary<string, string> dict)
			{
				// 0 and 100 are passed to LoadValue as fallbacks, matching the constructor
				// defaults.
				int loadedMin = LoadValue(dict, MinKey, 0);
				int loadedMax = LoadValue(dict, MaxKey, 100);

				// set the bounds in an order that keeps Min <= Max at every step
				if(loadedMin > this.Max)
				{
					// From 0..100, loading 200..300 sets Max to 300 before Min to 200; a loaded
					// Min above the loaded Max makes one of the setters throw.
					this.Max = loadedMax;
					this.Min = loadedMin;
				}
				else
				{
					this.Min = loadedMin;
					this.Max = loadedMax;
				}
			}
			#endregion
		}

	}
}
