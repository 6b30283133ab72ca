/*
 * Mutable agent record that converts between AgentData and its plain, string-based form
 * PlainAgentData. Copies built from either form get their own metadata dictionary, so changing one
 * copy's metadata leaves the source unchanged.
 */
using System;
using System.Collections.Generic;

using Ranorex.Common.Types;
using Ranorex.Dex.Common.Types;

namespace Ranorex.Dex.Common.Dto {
	/// <summary>
	/// Changeable agent data; the only implementation of <see cref="AgentData"/>.
	/// </summary>
	public class MutableAgentData : AgentData, IMutableDto<AgentData> {

		public Identifier Id { get; set; }

		public Name Name { get; set; }

		public Name DisplayName { get; set; }

		public string Tags { get; set; }

		public AgentState State { get; set; }

		public string StateDetail { get; set; }

		public DateTimeOffset LastUpdated { get; set; }

		public Dictionary<string, string> Metadata { get; set; }

		public MutableAgentData(AgentData src) {
			CopyFrom(src);
		}

		public MutableAgentData(PlainAgentData src) {
			Id = new Identifier(src.Id);
			Name = new Name(src.Name);
			DisplayName = new Name(src.DisplayName);
			Tags = src.Tags;
			State = src.State;
			StateDetail = src.StateDetail;
			LastUpdated = src.LastUpdated;
			// A plain record with null metadata yields an empty dictionary.
			Metadata = new Dictionary<string, string>(src.Metadata ?? new Dictionary<string, string>());
		}

		public void CopyFrom(AgentData src) {
			Id = src.Id;
			Name = src.Name;
			DisplayName = src.DisplayName;
			Tags = src.Tags;
			State = src.State;
			StateDetail = src.StateDetail;
			LastUpdated = src.LastUpdated;
			// Copying the entries keeps this instance's metadata apart from the source's.
			Metadata = new Dictionary<string, string>(src.Metadata);
		}

		/// <summary>
		/// Copy and ToMutable both go through the copying constructor and give the same result.
		/// </summary>
		public AgentData Copy() => new MutableAgentData((AgentData)this);

		public MutableAgentData ToMutable() => new MutableAgentData((AgentData)this);

		/// <summary>
		/// Unwraps Identifier and Name to their raw values; metadata is copied again.
		/// </summary>
		public PlainAgentData ToPlain() =>
			new PlainAgentData {
				Id = Id.Value,
				Name = Name.Value,
				DisplayName = DisplayName.Value,
				Tags = Tags,
				State = State,
				StateDetail = StateDetail,
				LastUpdated = LastUpdated,
				Metadata = new Dictionary<string, string>(Metadata),
			};

		/// <summary>
		/// Used when agents are formatted into log messages, such as agent changes.
		/// </summary>
		public override string ToString() => $"{DisplayName.Value} ({Name.Value}, {State})";
	}
}
