/*
 * Compares by reference, since == on object operands calls no overloaded operator; null hashes to
 * zero.
 */
using System.Collections.Generic;

namespace Ranorex.Dex.Common.Util
{
	public sealed class ReferenceEqualityComparer : EqualityComparer<object>
	{
		public override bool Equals(object x, object y)
		{
			return x == y;
		}

		public override int GetHashCode(object obj)
		{
			if (null != obj)
			{
				return obj.GetHashCode();
			}

			return 0;
		}
	}
}
