/*
 * Signals that an agent's major version differs from this assembly's.
 */
using System;

namespace Ranorex.Dex.Common.Util
{
	public class VersionIncompatibleException : Exception
	{
		public VersionIncompatibleException(string msg)
			: base(msg)
		{ }
	}
}
