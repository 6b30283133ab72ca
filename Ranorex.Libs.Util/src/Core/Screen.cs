namespace Ranorex.Core
{
    using System.Drawing;

    internal enum ProcessAbort
    {
        /// <summary>
        /// Unknown marks an incorrect state, not a real abort cause.
        /// </summary>
        Unknown,            // incorrect state
        ProcessAbortListener, // externally forced test suite pause/abort
        Keyboard,           // user keyboard intervention
        None
    }

    internal interface IScreen
    {
        Rectangle VirtualScreen { get; }

        Rectangle WorkingAreaFromRectangle(Rectangle rect);
    }
}
