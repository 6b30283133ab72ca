using System;
using System.Runtime.Serialization;
using Ranorex.Core;

namespace Ranorex
{
    /// <summary>
    /// Exception that indicates that setting an attribute failed.
    /// </summary>
    [Serializable]
    public class SetAttributeFailedException : OperationFailedException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SetAttributeFailedException"/> class.
        /// </summary>
        public SetAttributeFailedException() : base(CreateMessage(null, null, null), null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SetAttributeFailedException"/> class with a specified error message.
        /// </summary>
        /// <param name="name">The name of the attribute.</param>
        /// <param name="element">The element.</param>
        public SetAttributeFailedException(string name, Element element) : base(CreateMessage(null, name, element), name, element)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SetAttributeFailedException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="name">The name of the attribute.</param>
        /// <param name="element">The element.</param>
        public SetAttributeFailedException(string message, string name, Element element)
            : base(CreateMessage(message, name, element), name, element)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SetAttributeFailedException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="name">The name of the attribute.</param>
        /// <param name="element">The element.</param>
        /// <param name="innerException">The inner exception.</param>
        public SetAttributeFailedException(string message, string name, Element element, Exception innerException)
            : base(CreateMessage(message, name, element), name, element, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SetAttributeFailedException"/> class.
        /// Used for serialization.
        /// </summary>
        /// <param name="si">Object containing serialized object data.</param>
        /// <param name="sc">Structure containing source and destination context information.</param>
        protected SetAttributeFailedException(
            SerializationInfo si,
            StreamingContext sc) : base(si, sc)
        {
        }

        static string CreateMessage(string message, string name, Element element) {
            if(message == null) {
                message = "Setting attribute";
                if(name != null) message += " '" + name + "'";
                message += " failed";
                if(element != null) message += " on element '" + element + "'";
                message += ".";
            }

            return message;
        }
    }
}
