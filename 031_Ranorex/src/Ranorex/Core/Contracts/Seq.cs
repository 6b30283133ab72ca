using System.Collections.Generic;

namespace Ranorex.Core.Contracts
{
	public static class Seq
	{
		public static IEnumerable<T> FromValue<T>(T value)
		{
			return new[] { value };
		}
	}
}
