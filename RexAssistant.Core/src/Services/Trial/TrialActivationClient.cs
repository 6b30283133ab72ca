/*
 * Sends one trial activation request over HTTP and turns each handled outcome into a ProxyResult
 * instead of throwing. ActivateAsync posts the fingerprint hash, first-use time and product
 * version as JSON. A success body must carry a token and a parsable expiry to become
 * TrialActivated. Error statuses go through EllaRaProxyService.MapErrorResponse and are then
 * narrowed by ToActivationOutcome. Network faults, timeouts and malformed bodies map to
 * NetworkOffline, EllaraTimeout and InternalError. A cancellation the caller requested is not
 * caught and propagates.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;

namespace RexAssistant.Core.Services.Trial
{
    /// <summary>
    /// POST /api/v1/trial/activate — exchanges the fingerprint + FirstUseUtc for an
    /// authoritative plugin token and expiry.
    /// </summary>
    public sealed class TrialActivationClient : ITrialActivationClient
    {
        private static readonly NLog.ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly HttpClient _httpClient;

        /// <summary>
        /// The default constructor reuses EllaRaProxyService.SharedClient. The relative request
        /// path below only resolves on a client that has a base address.
        /// </summary>
        public TrialActivationClient()
            : this(EllaRaProxyService.SharedClient)
        {
        }

        public TrialActivationClient(HttpClient httpClient)
        {
            _httpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));
        }

        public async Task<ProxyResult> ActivateAsync(
            string fingerprintHash,
            DateTime firstUseUtc,
            string productVersion,
            CancellationToken cancellationToken)
        {
            Logger.Info("Trial activation request");
            try
            {
                // SpecifyKind relabels the value as UTC without converting it. A local-kind input
                // is therefore sent with its clock digits unchanged.
                var firstUse = DateTime.SpecifyKind(firstUseUtc, DateTimeKind.Utc);
                // The anonymous type serializes with these member names as the JSON keys:
                // fingerprintHash, firstUseUtc and productVersion.
                var payload = new
                {
                    fingerprintHash,
                    // UTC, invariant culture, whole seconds.
                    firstUseUtc = firstUse.ToString("yyyy-MM-ddTHH:mm:ssZ", System.Globalization.CultureInfo.InvariantCulture),
                    productVersion
                };
                var json = JsonConvert.SerializeObject(payload);
                // This relative path is resolved against the HttpClient's base address.
                var request = new HttpRequestMessage(HttpMethod.Post, "/api/v1/trial/activate")
                {
                    Content = new StringContent(json, Encoding.UTF8, "application/json")
                };

                var response = await _httpClient.SendAsync(request, cancellationToken);
                // The body is read before the status check, because error mapping uses it as well.
                var body = await response.Content.ReadAsStringAsync();

                if (!response.IsSuccessStatusCode)
                {
                    // Maps the status code and body to a specific error result.
                    // ToActivationOutcome then keeps only the kinds the caller acts on.
                    var error = EllaRaProxyService.MapErrorResponse((int)response.StatusCode, body);
                    Logger.Warn("Trial activation rejected. StatusCode={0} Result={1}",
                        (int)response.StatusCode, error.GetType().Name);
                    return ToActivationOutcome(error);
                }

                // DateParseHandling.None keeps expiresAt as the raw string, so its offset survives
                // until TryParse below instead of being turned into a DateTime during parsing.
                var parsed = JsonConvert.DeserializeObject<JObject>(
                    body, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
                var token = parsed?.Value<string>("token");
                var expiresAtString = parsed?.Value<string>("expiresAt");
                // A missing token or an unparsable expiry counts as a malformed response, the same
                // as invalid JSON.
                if (string.IsNullOrEmpty(token) || !DateTimeOffset.TryParse(
                        expiresAtString, System.Globalization.CultureInfo.InvariantCulture,
                        System.Globalization.DateTimeStyles.RoundtripKind, out var expiresAt))
                {
                    Logger.Error("Trial activation returned a malformed body");
                    return new InternalError();
                }

                Logger.Info("Trial activation succeeded. ExpiresAt={0:o}", expiresAt);
                return new TrialActivated { Token = token, ExpiresAt = expiresAt };
            }
            catch (HttpRequestException ex)
            {
                Logger.Warn(ex, "Trial activation failed — network error");
                return new NetworkOffline();
            }
            catch (TaskCanceledException ex) when (!cancellationToken.IsCancellationRequested)
            {
                // The filter treats a TaskCanceledException without caller cancellation as an HTTP
                // timeout. When the caller's token was cancelled, the filter fails and the
                // exception propagates.
                Logger.Warn(ex, "Trial activation timed out");
                return new EllaraTimeout();
            }
            catch (JsonException ex)
            {
                Logger.Error(ex, "Trial activation returned a malformed body");
                return new InternalError();
            }
        }

        /// <summary>
        /// Keeps trial-expired, activation-limit and timeout results as they are; every other
        /// error becomes EllaraUnavailable.
        /// </summary>
        private static ProxyResult ToActivationOutcome(ProxyResult error)
        {
            // Any mapped error other than these three kinds becomes EllaraUnavailable.
            // TrialExpired passes through unchanged, so TrialTokenService can turn it into
            // TrialAccess.Expired.
            return (error is TrialExpired || error is TrialActivationLimitReached || error is EllaraTimeout)
                ? error
                : new EllaraUnavailable();
        }
    }
}
