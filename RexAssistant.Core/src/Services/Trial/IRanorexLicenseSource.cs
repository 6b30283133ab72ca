namespace RexAssistant.Core.Services.Trial
{
    /// <summary>
    /// Source of the existing license signals the trial broker consumes.
    /// </summary>
    public interface IRanorexLicenseSource
    {
        /// <summary>License credential for entitled sessions; null otherwise.</summary>
        string? GetProxyLicenseCredential();

        /// <summary>True only when a self-hosted credential exists but carries no
        /// retrievable original key.</summary>
        bool IsSelfHostedLicenseMissingOriginalKey();

        /// <summary>The customer-wide trial state.</summary>
        TrialInfo? GetTrialState();

        /// <summary>Stable per-machine fingerprint hash for the activation call; never the raw MAC.</summary>
        string? GetMachineFingerprintHash();

        /// <summary>Installed RexAssistant version.</summary>
        string GetProductVersion();
    }
}
