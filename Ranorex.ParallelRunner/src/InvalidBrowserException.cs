/*
 * Exception thrown when a matrix column names a browser that fails validation; the protected
 * constructor supports runtime serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Ranorex.Tools
{
    [Serializable]
    internal class InvalidBrowserException : Exception
    {
        public const string BrowserKey = "Browser";

        public InvalidBrowserException(string message)
            : base(message)
        {
        }

        protected InvalidBrowserException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
