using System;

namespace Ranorex.Core.Path
{
	/// <summary>Comparison Operator</summary>
	public enum ComparisonOperator
	{
		/// <summary>Like</summary>
		Like,
		/// <summary>Equal</summary>
		Equal,
		/// <summary>Not Equal</summary>
		NotEqual,
		/// <summary>Index</summary>
		Index,
		/// <summary>Result Select Index</summary>
		ResultSelectIndex,
		/// <summary>Starts with</summary>
		StartsWithString,
		/// <summary>Greater than</summary>
		GreaterThan = 5,
		/// <summary>Default label</summary>
		DefaultLabel,
		/// <summary>Full text</summary>
		FullText,
		/// <summary>Greater than or equal</summary>
		GreaterOrEqual,
		/// <summary>Ends with</summary>
		EndsWithString,
		/// <summary>Less than</summary>
		LessThan = 9,
		/// <summary>Less than or equal</summary>
		LessOrEqual,
		/// <summary>Check if attribute is the unique id</summary>
		UniqueId,
		/// <summary>Not Like</summary>
		NotLike,
		/// <summary>Index in the candidate set of a step (an index predicate that is not the first one)</summary>
		RawIndex,
		/// <summary>Starts with (regular expression prefix match)</summary>
		RegexMatchPrefix = StartsWithString,
		/// <summary>Ends with</summary>
		EndsWith = EndsWithString,
		/// <summary>Attribute exists (a predicate that names only an attribute)</summary>
		AttributeExists = RawIndex + 1
	}
}
