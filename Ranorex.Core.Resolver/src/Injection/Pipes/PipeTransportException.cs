#pragma warning disable 1591 // XML Comments
using System;

namespace Ranorex.Core.Injection.Pipes
{
    /// <summary>
    /// The pipe failed to carry a message, as opposed to the remote side reporting an error.
    /// </summary>
    [Serializable]
    public class PipeTransportException : Exception
    {
        public PipeTransportException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
