namespace Ranorex.Core.Data
{
	/// <summary>
	/// Black-Box filter for indexed data containers, which evaluates a comparison between variable and a fixed value.
	/// </summary>
	class ConstantComparisonDataFilter : ComparisonDataFilter
	{
		/// <summary>
		/// Creates a new <see cref="ComparisonDataFilter"/>.
		/// </summary>
		/// <param name="op">The comparison operator.</param>
		/// <param name="variableName">The variable to compare with a constant value.</param>
		/// <param name="matchValue">The constant value to compare the variable value with.</param>
		public ConstantComparisonDataFilter(ComparisonOperator op, string variableName, string matchValue)
			: base(op, variableName)
		{
			this.matchValue = matchValue;
		}

		readonly string matchValue;

		/// <summary>
		/// Returns the match value for the filter expression.
		/// </summary>
		/// <param name="context">The current data context (e.g. binding depth, etc...).</param>
		/// <returns>The match value.</returns>
		protected override string GetMatchValue(Data.DataContext context)
		{
			return matchValue;
		}
	}
}
