using System;

namespace Ranorex.Dex.Common.Exceptions
{
	/// <summary>
	/// A requested resource does not exist.
	/// </summary>
	public class NotFoundException : Exception
	{
		public NotFoundException(string message)
			: base(message)
		{ }
	}
}
