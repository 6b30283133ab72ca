/*
 * Decides whether the proxy may be used and what it is sent, checking the license credential first
 * and then a non-expired trial. The header also needs a cached trial token, so
 * IsSupportedForCurrentLicense can be true while GetProxyLicenseHeader returns null.
 * GetLicenseFailReason reruns the support check and then sorts the failure into one of three
 * codes.
 */
using System;
using RexAssistant.Core.Services.Trial;

namespace RexAssistant.Core.Services
{
    /// <summary>
    /// Ranorex implementation of <see cref="ILicenseCredentialProvider"/>.
    /// Wraps <see cref="IRanorexLicenseSource"/> and assembles the proxy license header
    /// value: the license source's credential when one is available, or
    /// Base64(token + ":trial") for an active trial.
    /// </summary>
    public class RanorexLicenseProvider : ILicenseCredentialProvider, ILicenseProvider
    {
        private readonly IRanorexLicenseSource _licenseSource;
        private readonly ITrialTokenService _trialTokens;

        /// <summary>
        /// Passes the same ElementEngineLicenseSource.Instance both as the license source and into
        /// the default trial token service.
        /// </summary>
        public RanorexLicenseProvider()
            : this(ElementEngineLicenseSource.Instance,
                   TrialTokenService.CreateDefault(ElementEngineLicenseSource.Instance))
        {
        }

        public RanorexLicenseProvider(IRanorexLicenseSource licenseSource, ITrialTokenService trialTokens)
        {
            // Both dependencies are required; a null argument throws ArgumentNullException at
            // construction rather than on first use.
            _licenseSource = licenseSource ?? throw new ArgumentNullException(nameof(licenseSource));
            _trialTokens = trialTokens ?? throw new ArgumentNullException(nameof(trialTokens));
        }

        public bool IsSupportedForCurrentLicense()
        {
            // A credential wins outright; the trial state is not consulted.
            if (_licenseSource.GetProxyLicenseCredential() != null) return true;
            TrialInfo? trial = _licenseSource.GetTrialState();
            return trial != null && !trial.Expired;
        }

        public string? GetProxyLicenseHeader()
        {
            string? credential = _licenseSource.GetProxyLicenseCredential();
            if (credential != null)
            {
                return credential;
            }

            TrialInfo? trial = _licenseSource.GetTrialState();
            if (trial == null || trial.Expired)
            {
                return null;
            }

            // Reads only the cached token; no token is requested here, so a trial without a cached
            // token yields no header.
            string? token = _trialTokens.GetCachedToken();
            if (token != null)
            {
                // For a token "abc" the encoded text is "abc:trial", which is UTF-8 encoded and
                // then Base64 encoded.
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(token + ":trial");
                return Convert.ToBase64String(bytes);
            }

            return null;
        }

        /// <summary>Reason why the license check fails.</summary>
        public string? GetLicenseFailReason()
        {
            // Null means the check passes; callers get a reason only when it fails.
            if (IsSupportedForCurrentLicense()) return null;

            // At this point any trial state that is present must be expired, because a live trial
            // would have passed the check above.
            if (_licenseSource.GetTrialState() != null)
            {
                return "TRIAL_EXPIRED";
            }
            if (_licenseSource.IsSelfHostedLicenseMissingOriginalKey())
            {
                return "SELF_HOSTED_MISSING_KEY";
            }
            return "UNLICENSED";
        }
    }
}
