namespace Ranorex.Dex.Common.Dto;

/// <summary>
/// The kind of a message.
/// </summary>
public enum MessageType {

    EntityChanged
}
