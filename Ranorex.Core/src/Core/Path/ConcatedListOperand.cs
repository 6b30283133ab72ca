/*
 * Builds an RxPath string from operands joined by +. Each item is evaluated in order and the
 * results are concatenated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Ranorex.Core.Path
{
	/// <summary>
	/// An RxPath operand joining strings and variables ('a' + $b).
	/// </summary>
	[Serializable]
	public class ConcatedListOperand : ISimpleOperand
	{
		public ConcatedListOperand()
		{
			Items = new List<ISimpleOperand>();
		}

		public IList<ISimpleOperand> Items { get; private set; }

		public string GetStringValue(Element node, string nodeTestName)
		{
			var sb = new StringBuilder();
			foreach (var item in Items)
			{
				var value = item.GetStringValue(node, nodeTestName);
				// One null item makes the whole value null rather than being skipped. An empty
				// list gives an empty string.
				if (value == null)
					return null;
				sb.Append(value);
			}
			return sb.ToString();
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
			for (var i = 0; i < Items.Count; i++)
			{
				// Writes 'a'+$b, with no spaces around the plus sign.
				if (i > 0)
					sb.Append('+');
				Items[i].AppendToStringBuilder(sb, resolveVars);
			}
		}

		public override bool Equals(object obj)
		{
			var other = obj as ConcatedListOperand;
			return other != null && other.Items.SequenceEqual(Items);
		}

		public override int GetHashCode()
		{
			// The hash depends on item order, matching the order-sensitive SequenceEqual in
			// Equals.
			return Items.Aggregate(17, (h, i) => h * 31 + i.GetHashCode());
		}

		public ISimpleOperand CreateDeepCopy(bool resolveVariables, RxPath newOwner)
		{
			var result = new ConcatedListOperand();
			foreach (var item in Items)
				result.Items.Add(item.CreateDeepCopy(resolveVariables, newOwner));
			return result;
		}
	}
}
