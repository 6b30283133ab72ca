/*
 * Pairs a Roslyn symbol with its DocId and gives the pair value equality on both parts, which the
 * workspace's HashSets use to merge duplicate entries.
 */
using System.Diagnostics;
using Microsoft.CodeAnalysis;
using Ranorex.Rox.Shared.Protocol;

namespace Ranorex.Rox.Plugin.Roslyn
{
	[DebuggerDisplay("{DebuggerDisplay,nq}")]
	public struct CodeItemInfo : System.IEquatable<CodeItemInfo>
	{
		private string DebuggerDisplay => Symbol.Name + ": " + RanorexId.ToString();
		
		public CodeItemInfo(ISymbol symbol, DocId ranorexId)
		{
			Symbol = symbol;
			RanorexId = ranorexId;
        }
		
		public ISymbol Symbol { get; }
		
		public DocId RanorexId { get; }

		public override string ToString() => DebuggerDisplay;

		public bool Equals(CodeItemInfo other)
		{
			return EqualsInternal(other);
		}

		public override bool Equals(object obj)
		{
			return EqualsInternal(obj);
		}
		
		private bool EqualsInternal(object obj)
		{
			return obj is CodeItemInfo co
			       && Equals(RanorexId, co.RanorexId)
			       && Equals(Symbol, co.Symbol);
		}

		public override int GetHashCode()
		{
			var s = Symbol.GetHashCode();
			var rri = RanorexId?.GetHashCode();

			// The XOR binds before ??, so a null RanorexId makes the lifted result null and the
			// hash 0.
			return s ^ rri ?? 0;
		}
	}
}
