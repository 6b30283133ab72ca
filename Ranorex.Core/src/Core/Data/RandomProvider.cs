/*
 * Wraps System.Random, time-seeded or with a fixed seed so a sequence can be repeated, and maps
 * its samples onto ranges; NextInt keeps Random.Next's exclusive upper bound.
 */
using System;

namespace Ranorex.Core.Data
{
	internal class RandomProvider : IRandomProvider
	{
		private readonly Random rand;

		public RandomProvider()
		{
			this.rand = new Random();
		}

		public RandomProvider(int seed)
		{
			this.rand = new Random(seed);
		}

		#region IRandomProvider Members

		public int NextInt(int min, int max)
		{
			return this.rand.Next(min, max);
		}

		public float NextFloat(float min, float max)
		{
			double shiftValue = min;
			double expansionValue = max - shiftValue;

			double val = this.rand.NextDouble();
			// Scales a sample from [0, 1): min 2, max 6 and sample 0.5 give 4.
			val = shiftValue + val * expansionValue;

			return (float)val;
		}

		public double NextDouble(double min, double max)
		{
			double expansionValue = max - min;

			double val = this.rand.NextDouble();
			val = min + val * expansionValue;
			
			return val;
		}
		#endregion

	}
}
