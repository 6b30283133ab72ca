using System;

namespace Ranorex.Core.Touch
{
  /// <summary>
  /// Enum of settings types for feedback PUI
  /// </summary>
  public enum TouchFeedback
  {
    DEFAULT = 1,
    INDIRECT = 2,
    NONE = 3
  }
}
