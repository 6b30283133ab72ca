using System;

namespace Ranorex.Plugin.Mobile.Device.Channels
{
    /// <summary>
    /// Used together with <see cref="FailureEvent"/> to send error messages
    /// </summary>
    public class FailureEventArgs : EventArgs
    {
        /// <summary>
        /// access to the passed message
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// provides access to the passed exception
        /// </summary>
        public Exception Exc { get; private set; }

        /// <summary>
        /// Constructor for Event
        /// </summary>
        /// <param name="msg">message</param>
        /// <param name="exc">exception</param>
        public FailureEventArgs(string msg, Exception exc)
        {
            // Message is stored as given; the device channels pass the exception's message here.
            Message = msg;
            Exc = exc;
        }
    }
}
