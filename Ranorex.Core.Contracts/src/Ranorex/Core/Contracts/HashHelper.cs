using System.Collections;

namespace Ranorex.Core.Contracts
{
	public static class HashHelper
	{
		/// <summary>
		/// Combines the hash codes of the values in order; a null adds 0 and a sequence (other than a
		/// string) adds the combined hash of its items, so it agrees with SequenceEqual.
		/// </summary>
		public static int HashCode(params object[] values)
		{
			unchecked
			{
				var hash = 17;
				foreach (var value in values)
				{
					var sequence = value is string ? null : value as IEnumerable;
					hash = hash * 23 + (sequence != null ? HashSequence(sequence) : value?.GetHashCode() ?? 0);
				}
				return hash;
			}
		}

		private static int HashSequence(IEnumerable sequence)
		{
			var items = new System.Collections.Generic.List<object>();
			foreach (var item in sequence)
				items.Add(item);
			return HashCode(items.ToArray());
		}
	}
}
