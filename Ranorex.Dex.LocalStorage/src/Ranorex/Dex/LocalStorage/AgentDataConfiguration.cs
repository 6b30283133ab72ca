/*
 * Keeps the agent's metadata dictionary, last-updated timestamp and tags out of the Entity
 * Framework mapping, so none of them gets a database column.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.ModelConfiguration;
using Ranorex.Dex.Common.Dto;

namespace Ranorex.Dex.LocalStorage
{
	internal sealed class AgentDataConfiguration : EntityTypeConfiguration<PlainAgentData>
	{
		public AgentDataConfiguration()
		{
			Ignore<Dictionary<string, string>>(a => a.Metadata);
			Ignore<DateTimeOffset>(a => a.LastUpdated);
			Ignore<string>(a => a.Tags);
		}
	}
}
