using System;
using System.Runtime.Serialization;
using Ranorex.Core;

namespace Ranorex
{
    /// <summary>
    /// Exception that indicates that an action failed.
    /// </summary>
    [Serializable]
    public class ActionFailedException : OperationFailedException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActionFailedException"/> class.
        /// </summary>
        public ActionFailedException() : base(CreateMessage(null, null, null), null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionFailedException"/> class with a specified error message.
        /// </summary>
        /// <param name="name">The name of the action.</param>
        /// <param name="element">The element.</param>
        public ActionFailedException(string name, Element element) : base(CreateMessage(null, name, element), name, element)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionFailedException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="name">The name of the action.</param>
        /// <param name="element">The element.</param>
        public ActionFailedException(string message, string name, Element element)
            : base(CreateMessage(message, name, element), name, element)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionFailedException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="name">The name of the action.</param>
        /// <param name="element">The element.</param>
        /// <param name="innerException">The inner exception.</param>
        public ActionFailedException(string message, string name, Element element, Exception innerException)
            : base(CreateMessage(message, name, element), name, element, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionFailedException"/> class.
        /// Used for serialization.
        /// </summary>
        /// <param name="si">Object containing serialized object data.</param>
        /// <param name="sc">Structure containing source and destination context information.</param>
        protected ActionFailedException(
            SerializationInfo si,
            StreamingContext sc) : base(si, sc)
        {
        }

        static string CreateMessage(string message, string name, Element element) {
            if(message == null) {
                message = "Action";
                if(name != null) message += " '" + name + "'";
                message += " failed";
                if(element != null) message += " on element '" + element + "'";
                message += ".";
            }

            return message;
        }
    }
}
