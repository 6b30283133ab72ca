using System;

namespace Ranorex.Core.Tracing
{
  /// <summary>
  /// Defines all available performance tracers
  /// </summary>
  [Flags]
  public enum PerfTracers
  {
    /// <summary>
    /// no tracing at all
    /// </summary>
    None = 0x00,
    /// <summary>
    /// repository look-ups
    /// </summary>
    Repository = 0x01,
    /// <summary>
    /// mouse input traces
    /// </summary>
    MouseInput = 0x02,
    /// <summary>
    /// keyboard input traces
    /// </summary>
    KeyboardInput = 0x04,
    /// <summary>
    /// All traces related to keyboard and mouse recording
    /// </summary>
    AllInput = 0x06,
    /// <summary>
    /// miscellaneous performance traces
    /// </summary>
    Misc = 0x08,
    /// <summary>
    /// all available traces
    /// </summary>
    All = 0x0F
  }
}
