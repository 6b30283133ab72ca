/*
 * Exception type for an unusable capabilities matrix; one constructor keeps an underlying cause as
 * InnerException, another supports runtime serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Ranorex.Tools
{
    [Serializable]
    internal class InvalidMatrixException : Exception
    {
        public InvalidMatrixException(string message)
            : base(message)
        {
        }

        public InvalidMatrixException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected InvalidMatrixException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
