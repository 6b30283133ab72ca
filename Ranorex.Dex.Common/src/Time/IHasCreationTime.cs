using System;

namespace Ranorex.Dex.Common.Time;

/// <summary>
/// Abstracts the concept of having or remembering a creation time.
/// </summary>
public interface IHasCreationTime
{
  DateTime CreationTimeUtc { get; }
}
