using System;
using PlistCS;
using Ranorex.Core;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    /// <summary>
    /// Exception thrown if a problem occurs with provision file instrumenting.
    /// </summary>
    [Serializable]
    public class ProvisionFileException : Exception
    {
        /// <summary>
        /// Creates a new exception instance.
        /// </summary>
        /// <param name="message"></param>
        public ProvisionFileException(string message) : base(message) { }
        /// <summary>
        /// Creates a new exception instance.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public ProvisionFileException(string message, Exception innerException) : base(message, innerException) { }
        /// <summary>
        /// Creates a new exception instance.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected ProvisionFileException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
