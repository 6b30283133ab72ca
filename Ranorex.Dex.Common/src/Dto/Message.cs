namespace Ranorex.Dex.Common.Dto;

/// <summary>
/// What changed, as told in entity-change entries of the activity log.
/// </summary>
public enum Message {

    JobsChanged,
    AgentChanged
}
