using System;

namespace Ranorex.Core.Recorder
{
    /// <summary>
    /// Event arguments for recorder events.
    /// </summary>
    public class RecorderEventArgs : EventArgs
    {
        /// <summary>
        /// Intializes a new instance of the <see cref="RecorderEventArgs"/> class.
        /// </summary>
        /// <param name="recordedElement">The recorded element.</param>
        public RecorderEventArgs (Element recordedElement)
        {
            RecordedElement = recordedElement;
        }

        /// <summary>
        /// The recorded element.
        /// </summary>
        public Element RecordedElement { get; private set; }
    }
}
