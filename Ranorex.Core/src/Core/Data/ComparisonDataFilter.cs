using System;
using Ranorex.Common;

namespace Ranorex.Core.Data
{
	/// <summary>
	/// Black-Box filter for indexed data containers, which evaluates a comparison between variable and fixed value or another variable.
	/// </summary>
	abstract class ComparisonDataFilter : IDataFilter
	{
		/// <summary>
		/// Operators for the match condition.
		/// </summary>
		public enum ComparisonOperator
		{
			/// <summary>
			/// indicates an equivalence operator.
			/// </summary>
			Eq,
			/// <summary>
			/// indicates a not equal operator.
			/// </summary>
			Neq,
		}


		/// <summary>
		/// Retrieves the match value to be used in the comparison.
		/// </summary>
		/// <param name="context">The current data context (e.g. binding depth, etc...).</param>
		/// <returns>The "match value" to be used in the comparison.</returns>
		protected abstract string GetMatchValue(DataContext context);

		readonly ComparisonOperator op;
		readonly string variableName;

		/// <summary>
		/// Creates a new <see cref="ComparisonDataFilter"/>.
		/// </summary>
		/// <param name="op">The comparison operator.</param>
		/// <param name="variableName">The variable to compare with a match value.</param>
		protected ComparisonDataFilter(ComparisonOperator op, string variableName)
		{
			this.op = op;
			this.variableName = variableName;
		}

		/// <summary>
		/// Checks if the given variable value matches the filter expression.
		/// </summary>
		/// <param name="context">The current data context (e.g. binding depth, etc...).</param>
		public bool IsMatch(DataContext context)
		{
			var value = context.Get(variableName);
			var matchValue = GetMatchValue(context);

			if (op == ComparisonOperator.Eq) return value == matchValue;
			if (op == ComparisonOperator.Neq) return value != matchValue;

			throw new InvalidOperationException("The comparison operator '" + op + "' is not supported.");
		}
	}
}
