using System;
using System.Runtime.Serialization;

namespace Ranorex
{
    /// <summary>
    /// Exception that indicates a Ranorex code validation failure.
    /// </summary>
    [Serializable]
    public class ValidationException : RanorexException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationException"/> class.
        /// </summary>
        public ValidationException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public ValidationException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The inner exception.</param>
        public ValidationException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationException"/> class.
        /// Used for serialization.
        /// </summary>
        /// <param name="si">Object containing serialized object data.</param>
        /// <param name="sc">Structure containing source and destination context information.</param>
        protected ValidationException(
            SerializationInfo si,
            StreamingContext sc) : base(si, sc)
        {
        }
    }
}
