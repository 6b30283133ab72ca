namespace Ranorex.Core.Data
{
	/// <summary>
	/// Black-Box filter for indexed data containers, which evaluates a comparison between variable and another variable.
	/// </summary>
	class VariableComparisonDataFilter : ComparisonDataFilter
	{
		/// <summary>
		/// Creates a new <see cref="ComparisonDataFilter"/>.
		/// </summary>
		/// <param name="op">The comparison operator.</param>
		/// <param name="variableName">The variable to compare with another variable.</param>
		/// <param name="matchVariableName">The variable we compare <paramref name="variableName"/> with.</param>
		public VariableComparisonDataFilter(ComparisonOperator op, string variableName, string matchVariableName)
			: base(op, variableName)
		{
			this.matchVariableName = matchVariableName;
		}

		readonly string matchVariableName;

		/// <summary>
		/// Returns the match value for the filter expression.
		/// </summary>
		/// <param name="context">The current data context (e.g. binding depth, etc...).</param>
		/// <returns>The match value.</returns>
		protected override string GetMatchValue(DataContext context)
		{
			return context.Get(matchVariableName);
		}
	}
}
