namespace RexAssistant.Core.Services
{
    /// <summary>
    /// Provides the proxy license credential for session authentication headers.
    /// </summary>
    public interface ILicenseCredentialProvider : ILicenseProvider
    {
        /// <summary>
        /// Gets the license token to be sent in the authentication header.
        /// Returns null if proxy license is not active.
        /// </summary>
        string? GetProxyLicenseHeader();

        /// <summary>
        /// Gets a human-readable reason why the license check failed.
        /// Returns null if licensing checks passed or is not yet checked.
        /// </summary>
        string? GetLicenseFailReason();
    }
}
