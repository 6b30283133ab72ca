using System;

namespace Ranorex.Core.License
{
    /// <summary>
    /// Exception that is thrown if we have an invalid configuration
    /// of the Ranorex Agent and the License Manager.
    /// </summary>
    internal class InvalidProtocolVersionException : Exception
    {
        public static readonly string OutdatedServerMessage = "The contacted License Manager '{0}' is outdated and cannot be used with this Ranorex version. " +
            "Please, use a Ranorex License Manager version " + typeof(InvalidProtocolVersionException).Assembly.GetName().Version.ToString(3) +
            " or higher. (http://www.vendor.example/download/download-archive.html)";

        public InvalidProtocolVersionException(string serverName)
            : base(string.Format(OutdatedServerMessage, serverName ?? "Unknown"))
        {
        }
    }
}
