using System;

namespace Ranorex.Dex.Common.Constants
{
	/// <summary>
	/// Version of the agent's database schema; a new version uses a new database file.
	/// </summary>
	public static class SchemaVersion
	{
		public static readonly Version DbVersion = new Version(1, 0);
	}
}
