/*
 * Touch pointer flags that combine with bitwise OR; Mask equals the OR of all other members: 0x2 |
 * 0x4 | 0x10000 | 0x20000 | 0x40000 = 0x70006.
 */
using System;

namespace Ranorex.Core.Touch
{
  /// <summary>
  /// POINTER_FLAGS types
  /// </summary>
  [Flags]
  public enum TouchFlags
  {
    None = 0x00000000,
    InRange = 0x00000002,
    InContact = 0x00000004,
    Update = 0x00020000,
    Down = 0x00010000,
    Up = 0x00040000,
    Mask = 0x00070006,
  }
  
}
