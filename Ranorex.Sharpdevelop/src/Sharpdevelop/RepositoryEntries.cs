using Ranorex.Core.Repository;
using System;
using System.Collections.Generic;

namespace Ranorex.Sharpdevelop
{
	/// <summary>
	/// Mapping between guids and RepositoryEntries
	/// </summary>
	public class RepositoryEntries : Dictionary<Guid, RepositoryEntry>
	{
	}
}
