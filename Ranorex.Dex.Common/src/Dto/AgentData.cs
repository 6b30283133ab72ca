using System;
using System.Collections.Generic;
using System.Linq;

using Ranorex.Common.Types;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Common.Util;

using Newtonsoft.Json;

namespace Ranorex.Dex.Common.Dto {
	/// <summary>
	/// Represents basic agent data.
	/// </summary>
	public interface AgentData : IDto<AgentData, PlainAgentData, MutableAgentData> {

		/// <summary>
		/// The unique id of this agent, as assigned by Remote Server.
		/// </summary>
		Identifier Id { get; }

		/// <summary>
		/// A human-readable name for this agent.
		/// </summary>
		Name Name { get; }

		/// <summary>
		/// A human-readable display name for this agent.
		/// </summary>
		Name DisplayName { get; }

		/// <summary>
		/// The set of tags associated with this agent.
		/// </summary>
		string Tags { get; }

        /// <summary>
        /// The current state of this agent
        /// </summary>
        AgentState State { get; }

        /// <summary>
        /// An optional, human-readable string describing what the agent is currently doing
        /// </summary>
        string StateDetail { get; }

		/// <summary>
		/// The moment in time at which the properties of this agent were last updated on Remote Server
		/// </summary>
		DateTimeOffset LastUpdated { get; }

		/// <summary>
		/// Additional key-value pairs of an agent's meta data, e.g. type of host machine or installed Ranorex version that might be useful
		/// for analytical purposes or for defining AgentSelector instructions used to allocate test jobs.
		/// </summary>
		Dictionary<string, string> Metadata { get; }
	}

    public enum AgentState {
        /// <summary>
        /// Initial view (i.e. state) of an agent
        /// </summary>
        Unknown,

        /// <summary>
        /// we have no up2date data from the agent, assumed to be dead
        /// </summary>
        Offline,

        /// <summary>
        /// idling, waiting for work
        /// </summary>
        Idle,

        /// <summary>
        /// busy processing
        /// </summary>
        ExecutingTestSuite,

		/// <summary>
		/// busy, but has been asked to stop all work
		/// </summary>
		CancelPending

    }
}
