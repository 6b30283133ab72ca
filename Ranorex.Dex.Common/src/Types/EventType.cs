namespace Ranorex.Dex.Common.Types;

/// <summary>
/// The kind of an event.
/// </summary>
public enum EventType
{
    Entity
}
