using System;
namespace Ranorex.Dex.Common.Dto;

/// <summary>
/// A log entry as it is used on remote server
/// </summary>
public interface IRemoteLogEntry
{
    DateTimeOffset Timestamp { get; }
    string Category { get; }
    string Message { get; }
}
