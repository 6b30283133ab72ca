namespace Ranorex.Dex.Common.Types;

/// <summary>
/// An enum representing the different DomainEntity types available.
/// </summary>
public enum EntityType
{
    Agent
}

/// <summary>
/// Types of an entity change.
/// </summary>
public enum EntityChange
{
    Created,
    Updated,
    Deleted
}
