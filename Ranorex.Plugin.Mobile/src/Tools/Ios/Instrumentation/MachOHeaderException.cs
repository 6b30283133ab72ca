using System;
using System.Runtime.Serialization;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    /// <summary>
    /// Exception that may be raised by the methods of the MachOHeader class.
    /// </summary>
    [Serializable]
    public class MachOHeaderException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MachOHeaderException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public MachOHeaderException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MachOHeaderException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public MachOHeaderException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected MachOHeaderException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
