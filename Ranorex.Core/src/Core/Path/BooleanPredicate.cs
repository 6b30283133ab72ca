/*
 * Combines two RxPath predicates with "and" or "or". Evaluation passes the same element, node test
 * name and result index to both sides, and printing writes left, operator, right. Equality,
 * hashing and deep copying all recurse into both sides.
 */
using System;
using System.Text;

namespace Ranorex.Core.Path
{
	/// <summary>
	/// Joins two RxPath predicates with "and" or "or".
	/// </summary>
	[Serializable]
	public class BooleanPredicate : IPredicate
	{
		public BooleanPredicate(BoolOperator op, IPredicate left, IPredicate right)
		{
			Operator = op;
			Left = left;
			Right = right;
		}

		public BoolOperator Operator { get; set; }
		public IPredicate Left { get; set; }
		public IPredicate Right { get; set; }

		// names used by the predicate visitors
		internal IPredicate leftPred => Left;
		internal IPredicate rightPred => Right;

		public bool Evaluate(Element node, string nodeTestName, int resultSetIndex)
		{
			// Both branches short-circuit: with "and" the right side is skipped when the left is
			// false, and with "or" it is skipped when the left is true.
			if (Operator == BoolOperator.And)
				return Left.Evaluate(node, nodeTestName, resultSetIndex) && Right.Evaluate(node, nodeTestName, resultSetIndex);
			return Left.Evaluate(node, nodeTestName, resultSetIndex) || Right.Evaluate(node, nodeTestName, resultSetIndex);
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
			Left.AppendToStringBuilder(sb, resolveVars);
			sb.Append(Operator == BoolOperator.And ? " and " : " or ");
			AppendRight(sb, resolveVars);
		}

		private void AppendRight(StringBuilder sb, bool resolveVars)
		{
			// operators are read left to right, so a joined right operand needs braces
			var braces = Right is BooleanPredicate;
			// With left a, right "b or c" and "and", this prints a and (b or c). A joined left
			// operand gets no braces, so (a or b) and c prints as a or b and c.
			if (braces)
				sb.Append('(');
			Right.AppendToStringBuilder(sb, resolveVars);
			if (braces)
				sb.Append(')');
		}

		public override bool Equals(object obj)
		{
			var other = obj as BooleanPredicate;
			return other != null && other.Operator == Operator && Left.Equals(other.Left) && Right.Equals(other.Right);
		}

		public override int GetHashCode()
		{
			// Multiplication binds tighter than XOR, so this is Operator*397 ^ Left*31 ^ Right.
			// The different factors make swapped left and right sides usually hash differently.
			return (int)Operator * 397 ^ Left.GetHashCode() * 31 ^ Right.GetHashCode();
		}

		public IPredicate CreateDeepCopy(bool resolveVariables, RxPath newOwner)
		{
			return new BooleanPredicate(Operator, Left.CreateDeepCopy(resolveVariables, newOwner), Right.CreateDeepCopy(resolveVariables, newOwner));
		}
	}
}
