#pragma warning disable 1591 // XML Comments

namespace Ranorex.Core.Injection.Pipes
{
    /// <summary>
    /// Handle of a remote object reached over the native pipe.
    /// </summary>
    public interface IPipeBackedProxy
    {
        /// <summary>
        /// Whether disposing this proxy closes the transport.
        /// </summary>
        bool OwnsTransport { get; }

        string CallMethod(string methodName, params string[] args);

        IPipeBackedProxy CreateNestedProxy(string nestedHandle);
    }
}
