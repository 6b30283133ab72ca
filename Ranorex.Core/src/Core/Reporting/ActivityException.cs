using System;
using System.Runtime.Serialization;

namespace Ranorex.Core.Reporting
{
    /// <summary>
    /// Serves as base class for report-activity-related exceptions.
    /// </summary>
    [Serializable]
    public class ActivityException : RanorexException
    {
        /// <summary>
        /// Initializes exception instance.
        /// </summary>
        public ActivityException()
        {
        }

        /// <summary>
        /// Initializes exception instance.
        /// </summary>
        /// <param name="message">The exception message.</param>
        public ActivityException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes exception instance.
        /// </summary>
        /// <param name="message">The exception message.</param>
        /// <param name="innerException">The nested exception.</param>
        public ActivityException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes exception instance.
        /// </summary>
        /// <param name="si">Serialization info.</param>
        /// <param name="sc">Streaming context.</param>
        protected ActivityException(SerializationInfo si, StreamingContext sc)
            : base(si, sc)
        {
        }
    }
}
