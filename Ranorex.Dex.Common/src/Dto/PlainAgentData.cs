/*
 * Agent data as plain values for storage and serialization; ToData wraps the values in Identifier
 * and Name types.
 */
using System;
using System.Collections.Generic;

namespace Ranorex.Dex.Common.Dto {
	/// <summary>
	/// Plain, storable and serializable form of the agent data.
	/// </summary>
	public class PlainAgentData {

		public int Id { get; set; }

		public string Name { get; set; }

		public string DisplayName { get; set; }

		public string Tags { get; set; }

		public AgentState State { get; set; }

		public string StateDetail { get; set; }

		public DateTimeOffset LastUpdated { get; set; }

		/// <summary>
		/// Starts empty, so a new record has metadata unless it is set to null.
		/// </summary>
		public Dictionary<string, string> Metadata { get; set; } = new Dictionary<string, string>();

		public AgentData ToData() => new MutableAgentData(this);
	}
}
