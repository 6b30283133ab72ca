/*
 * Decides on each send whether the trial path applies and, if it does, makes sure a usable token
 * exists. EnsureAccessAsync checks in a fixed order. Missing trial state or an existing proxy
 * credential gives NotOnTrial, and an expired state gives Expired. An unexpired cached token gives
 * Ready. Otherwise it calls the activation client and saves a returned token to the store.
 * GetCachedToken applies the expiry check against the injectable clock. InvalidateToken clears the
 * store, so the next EnsureAccessAsync activates again.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using NLog;

namespace RexAssistant.Core.Services.Trial
{
    /// <summary>
    /// Plugin-side orchestrator for trial token activation. Decides whether, on a send,
    /// to exchange the install fingerprint + FirstUseUtc for an authoritative plugin token,
    /// and whether a previously-cached token is still good enough to reuse instead.
    /// </summary>
    public sealed class TrialTokenService : ITrialTokenService
    {
        private static readonly NLog.ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly IRanorexLicenseSource _licenseSource;
        private readonly ITrialTokenStore _store;
        private readonly ITrialActivationClient _activationClient;
        /// <summary>
        /// Clock source. A caller may pass a fixed time; otherwise DateTimeOffset.UtcNow is used.
        /// </summary>
        private readonly Func<DateTimeOffset> _utcNow;

        public TrialTokenService(
            IRanorexLicenseSource licenseSource,
            ITrialTokenStore store,
            ITrialActivationClient activationClient,
            Func<DateTimeOffset> utcNow = null)
        {
            _licenseSource = licenseSource ?? throw new ArgumentNullException(nameof(licenseSource));
            _store = store ?? throw new ArgumentNullException(nameof(store));
            _activationClient = activationClient ?? throw new ArgumentNullException(nameof(activationClient));
            _utcNow = utcNow ?? (() => DateTimeOffset.UtcNow);
        }

        public static TrialTokenService CreateDefault(IRanorexLicenseSource licenseSource)
        {
            // Wires in registry storage and the default activation client, which uses the shared
            // HttpClient.
            return new TrialTokenService(licenseSource, new RegistryTrialTokenStore(), new TrialActivationClient());
        }

        public TrialInfo GetTrialState()
        {
            return _licenseSource.GetTrialState();
        }

        public async Task<TrialAccess> EnsureAccessAsync(CancellationToken cancellationToken)
        {
            var trialState = _licenseSource.GetTrialState();
            // A non-null proxy credential bypasses the trial flow entirely, even when trial state
            // exists.
            if (trialState == null || _licenseSource.GetProxyLicenseCredential() != null)
            {
                return TrialAccess.NotOnTrial;
            }

            // Expired includes Invalid, because TrialInfo folds a clock rewind into Expired. No
            // network call is made in this case.
            if (trialState.Expired)
            {
                Logger.Info("Trial check: trial ended or invalid (Invalid={0}); send blocked", trialState.Invalid);
                return TrialAccess.Expired;
            }

            // Returns Ready from the cache only while the stored expiry is later than the current
            // clock value.
            if (GetCachedToken() != null)
            {
                return TrialAccess.Ready;
            }

            var result = await _activationClient.ActivateAsync(
                _licenseSource.GetMachineFingerprintHash(),
                trialState.FirstUseUtc,
                _licenseSource.GetProductVersion(),
                cancellationToken);

            if (result is TrialActivated activated)
            {
                // The token is saved before Ready is returned, so a following GetCachedToken finds
                // it. An exception from Save propagates.
                _store.Save(activated.Token, activated.ExpiresAt);
                return TrialAccess.Ready;
            }

            if (result is TrialExpired)
            {
                return TrialAccess.Expired;
            }

            // Every other result is carried in Failed, for example NetworkOffline or
            // EllaraUnavailable.
            return TrialAccess.Failed(result);
        }

        public string GetCachedToken()
        {
            var cached = _store.Load();
            // The comparison is strict: a token whose expiry equals the current instant counts as
            // expired and yields null.
            return cached != null && cached.ExpiresAt > _utcNow() ? cached.Token : null;
        }

        public void InvalidateToken()
        {
            Logger.Info("Cached trial token deleted after the proxy rejected it");
            _store.Clear();
        }
    }
}
