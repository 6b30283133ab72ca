using System;
using Ranorex.Dex.Common.Types;

namespace Ranorex.Dex.Common.Contracts.Domain;

/// <summary>
/// A domain entity represents an entity that is stored in RemoteServer's db and
/// has a meaning in the domain context the application operates in,
/// e.g. an Agent, a TestSuite or a user.  
/// </summary>
public interface IDomainEntity
{
    /// <summary>
    /// A unique id to identify an entity.
    /// <br/>
    /// All generated entity ids are unique, i.e. once a new id has been
    /// assigned to an entity there is no valid id that also equals that value
    /// For agents this id value is equal to an Agents <see cref="AgentData.Name"/> in all named agent instances.
    /// In the case of virtual agent uses it is the agent instance id.
    /// </summary>
    Identifier Id { get; }
    
    /// <summary>
    /// The entity's type
    /// </summary>
    EntityType Type { get; }
}
