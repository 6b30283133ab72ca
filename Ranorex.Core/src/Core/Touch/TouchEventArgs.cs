using System;
using System.Drawing;

namespace Ranorex.Core.Touch
{
    /// <summary>A touch of the desktop: what happened and where.</summary>
    public sealed class TouchEventArgs : EventArgs
    {
        public TouchEventArgs(TouchEventFlags flags, Point location)
        {
            Flags = flags;
            Location = location;
        }

        public TouchEventFlags Flags { get; private set; }
        public Point Location { get; private set; }
    }
}
