namespace Ranorex.Plugin
{
	using System;
	using System.Linq;
	using System.Text.RegularExpressions;

	using NLog;

	using Ranorex.Core;
	using Ranorex.Core.Repository;

	/// <summary>
	/// A linear SVM for a dynamic vs. static ID classification based
	/// on character features of the ID.
	/// </summary>
	internal class LinearSvmIdClassifier
	{
		/// <summary>
		/// Index i weighs feature i of GetFeatures, so both arrays must keep the same order and
		/// length. The last two weights are zero, so the hex-run features do not change the result.
		/// </summary>
		private readonly static double[] Weights =
		{
			-7.78750432e-02,
			8.82022942e-01,
			7.413627926e-01,
			6.295570686e-01,
			3.30654732e-02,
			2.58400509e-02,
			1.6674425642e+00,
			8.337212821e-01,
			5.741936963e-01,
			-1.2762617154e+00,
			0,
			0
		};

		private const double WeightBias = 1.5332376572e+00;

		public static double[] GetFeatures(string value)
		{
			char[] delims = ",;.:-_".ToCharArray();

			var features = new double[12];
			features[0] = value.Length;
			features[1] = value.Count(c => char.IsDigit(c));
			features[2] = value.Any(c => char.IsDigit(c)) ? 1 : 0;
			features[3] = value.Count(c => ",;.:-_".IndexOf(c) >= 0);

			var pos = 0;
			// A missing delimiter gives -1, clamped to 0, the same value as a delimiter at index
			// 0.
			features[4] = pos = Math.Max(0, value.IndexOfAny(delims));
			// Position of the second delimiter, e.g. "ab-cd_e" gives 2 and then 5. Math.Min keeps
			// the start index within range when the first delimiter is the last char.
			features[5] = Math.Max(0, value.IndexOfAny(delims, Math.Min(value.Length, pos + 1)));
			features[6] = value.Count(c => "!\"#$%&'()*+/<=>?@[\\]^`{|}~".IndexOf(c) >= 0);
			features[7] = value.Any(c => "!\"#$%&'()*+/<=>?@[\\]^`{|}~".IndexOf(c) >= 0) ? 1 : 0;
			features[8] = value.Count(c => char.IsUpper(c));
			features[9] = value.Any(c => char.IsUpper(c)) ? 1 : 0;
			var m = Regex.Match(value, "[0-9a-fA-F]{6,}");
			features[10] = m.Success ? m.Length : 0;
			features[11] = features[10] > 0 ? 1 : 0;
			return features;
		} // GetFeatures

		/// <summary>
		/// YES it may be a dynamically generated ID,
		/// NO it is meant as a static ID.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static bool Classify(string value)
		{
			var features = GetFeatures(value);
			var weights = Weights;
			double sum = -WeightBias;
			for (int i = 0; i < features.Length; i++)
			{
				sum += weights[i] * features[i];
			}

			// E.g. "abc" has only a length feature: 3 × -0.0779 - 1.533 ≈ -1.77, so it is classed
			// as static.
			return sum >= 0;
		}
	} // LinearSvmIdClassifier
}
