/*
 * Tests an element in an RxPath by turning operands into strings and comparing them. Index, unique
 * id, default label and full text tests use only the left operand and are decided in the first
 * switch. Every other operator also reads the right operand and is decided in the second switch.
 * Printing follows the same split, and equality, hashing and copying accept a null right operand.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Ranorex.Libs;

namespace Ranorex.Core.Path
{
	/// <summary>
	/// An RxPath predicate comparing two operands (e.g. @text='OK'), or an index, unique id,
	/// default label or full text test.
	/// </summary>
	[Serializable]
	public class ComparisonPredicate : IPredicate
	{
		public ComparisonOperator op;
		public ISimpleOperand left;
		public ISimpleOperand right;

		public ComparisonPredicate(ComparisonOperator op, ISimpleOperand left, ISimpleOperand right)
		{
			this.op = op;
			this.left = left;
			this.right = right;
		}

		public bool Evaluate(Element node, string nodeTestName, int resultSetIndex)
		{
			var leftValue = left == null ? null : left.GetStringValue(node, nodeTestName);
			switch (op)
			{
				case ComparisonOperator.Index:
				case ComparisonOperator.RawIndex:
				case ComparisonOperator.ResultSelectIndex:
					int index;
					// The left value is a one-based position compared with the zero-based result
					// index, so [2] matches result index 1. A non-numeric value never matches.
					return int.TryParse(leftValue, out index) && index == resultSetIndex + 1;
				case ComparisonOperator.UniqueId:
					Flavor flavor;
					// Without a known flavor, or without a uid attribute on that flavor, the
					// element has no unique id, so the test fails.
					if (node.FlavorName == null || !ElementEngine.Instance.Flavors.TryGetValue(node.FlavorName, out flavor) || flavor.UidAttributeName == null)
						return false;
					return ValueConverter.ToFriendlyString(node.GetAttributeValue(flavor.UidAttributeName)) == leftValue;
				case ComparisonOperator.DefaultLabel:
					// Matches if any capability of the element names a label attribute whose text
					// equals the value.
					return node.Capabilities.Any(c => c.LabelAttributeName != null && node.GetAttributeValueText(c.LabelAttributeName) == leftValue);
				case ComparisonOperator.FullText:
					// Searches every attribute value of the element for the text as a substring,
					// ignoring case. A null search text never matches.
					return leftValue != null && PathUtil.GetAttributeValueEnumerator(node, false)
						.Any(v => v != null && v.IndexOf(leftValue, StringComparison.OrdinalIgnoreCase) >= 0);
			}

			var rightValue = right == null ? null : right.GetStringValue(node, nodeTestName);
			switch (op)
			{
				case ComparisonOperator.Equal:
					// Plain string equality, so two null values count as equal.
					return leftValue == rightValue;
				case ComparisonOperator.NotEqual:
					return leftValue != rightValue;
				case ComparisonOperator.Like:
					return IsLike(leftValue, rightValue);
				case ComparisonOperator.NotLike:
					// IsLike returns false when either side is null, so NotLike is then true.
					return !IsLike(leftValue, rightValue);
				case ComparisonOperator.StartsWithString:
					return leftValue != null && rightValue != null && leftValue.StartsWith(rightValue, StringComparison.Ordinal);
				case ComparisonOperator.EndsWithString:
					return leftValue != null && rightValue != null && leftValue.EndsWith(rightValue, StringComparison.Ordinal);
				case ComparisonOperator.GreaterOrEqual:
					// A null on either side gives false for both ordering operators, unlike Equal.
					return leftValue != null && rightValue != null && Compare(leftValue, rightValue) >= 0;
				case ComparisonOperator.LessOrEqual:
					return leftValue != null && rightValue != null && Compare(leftValue, rightValue) <= 0;
				default:
					return false;
			}
		}

		private bool IsLike(string value, string pattern)
		{
			if (value == null || pattern == null)
				return false;
			var regexOperand = right as RegexOperand;
			// A RegexOperand on the right does its own matching. Otherwise the right value is used
			// as a regex pattern that may match anywhere in the value.
			return regexOperand != null ? regexOperand.Matches(value) : Regex.IsMatch(value, pattern);
		}

		private static int Compare(string a, string b)
		{
			double da, db;
			// If both sides parse as invariant numbers they are compared by value, so "10" is
			// greater than "9.5". Otherwise ordinal text order applies, in which "10" sorts before
			// "9".
			if (double.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out da)
				&& double.TryParse(b, NumberStyles.Float, CultureInfo.InvariantCulture, out db))
				return da.CompareTo(db);
			return string.CompareOrdinal(a, b);
		}

		public override string ToString()
		{
			return ToString(false);
		}

		public string ToString(bool resolveVars)
		{
			var sb = new StringBuilder();
			AppendToStringBuilder(sb, resolveVars);
			return sb.ToString();
		}

		public void AppendToStringBuilder(StringBuilder sb, bool resolveVars)
		{
			switch (op)
			{
				case ComparisonOperator.Index:
				case ComparisonOperator.RawIndex:
				case ComparisonOperator.ResultSelectIndex:
				case ComparisonOperator.DefaultLabel:
					left.AppendToStringBuilder(sb, resolveVars);
					return;
				case ComparisonOperator.UniqueId:
					sb.Append('#');
					left.AppendToStringBuilder(sb, resolveVars);
					return;
				case ComparisonOperator.FullText:
					sb.Append('?');
					left.AppendToStringBuilder(sb, resolveVars);
					return;
			}

			left.AppendToStringBuilder(sb, resolveVars);
			sb.Append(OperatorString(op));
			if (right == null)
				sb.Append("null()");
			else
				right.AppendToStringBuilder(sb, resolveVars);
		}

		private static string OperatorString(ComparisonOperator op)
		{
			switch (op)
			{
				case ComparisonOperator.Like: return "~";
				case ComparisonOperator.NotLike: return "!~";
				case ComparisonOperator.NotEqual: return "!=";
				case ComparisonOperator.StartsWithString: return ">";
				case ComparisonOperator.EndsWithString: return "<";
				case ComparisonOperator.GreaterOrEqual: return ">=";
				case ComparisonOperator.LessOrEqual: return "<=";
				default: return "=";
			}
		}

		public override bool Equals(object obj)
		{
			var other = obj as ComparisonPredicate;
			// The static object.Equals accepts null operands, so two predicates that both lack a
			// right operand can compare equal.
			return other != null && other.op == op && Equals(other.left, left) && Equals(other.right, right);
		}

		public override int GetHashCode()
		{
			return (int)op * 397 ^ (left == null ? 0 : left.GetHashCode() * 31) ^ (right == null ? 0 : right.GetHashCode());
		}

		public IPredicate CreateDeepCopy(bool resolveVariables, RxPath newOwner)
		{
			return new ComparisonPredicate(op,
				left == null ? null : left.CreateDeepCopy(resolveVariables, newOwner),
				right == null ? null : right.CreateDeepCopy(resolveVariables, newOwner));
		}
	}
}
