using System;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;

namespace Ranorex.Core.Remoting
{
    /// <summary>
    /// Exception type for rpc errors.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1032:ImplementStandardExceptionConstructors")]
    [Serializable]
    public class RpcException : RanorexException
    {
        /// <summary>
        /// Creates a new RpcException.
        /// </summary>
        public RpcException() { }

        /// <summary>
        /// Creates a new RpcException.
        /// </summary>
        /// <param name="message"></param>
        public RpcException(string message) : base(message) { }

        /// <summary>
        /// Creates a new RpcException.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        [SuppressMessage("Microsoft.Design", "CA1032:ImplementStandardExceptionConstructors")]
        public RpcException(string message, System.Exception inner) : base(message, inner) { }

        /// <summary>
        /// Serialization constructor.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected RpcException(
        SerializationInfo info,
        StreamingContext context) : base(info, context) { }
    }
}
