using System;

namespace Ranorex.Core.Touch
{
    /// <summary>What a touch did, as the pointer flags of the touch input name it.</summary>
    [Flags]
    public enum TouchEventFlags
    {
        Down = TouchFlags.Down,
        Up = TouchFlags.Up
    }
}
