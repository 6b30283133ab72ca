/*
 * Calls a REST licensing service to validate license keys, register and remove machines, send
 * heartbeats, list a license's machines and read its entitlements, deserializing JSON:API-style
 * replies into the document and attribute classes declared alongside. One KeygenClient owns a
 * single RestClient whose base URL, proxy and certificate callback are fixed at construction, so
 * every relative request path resolves against that base. Each public method builds a RestRequest,
 * sends it through a retrying pipeline, then turns a transport exception or the first entry of the
 * body's error list into an InvalidOperationException. Retried requests are logged through the
 * shared licensing logger.
 */
using Infralution.Licensing;
using Polly;
using Polly.Retry;
using RestSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace Keygen.Licensing
{
    /// <summary>
    /// Envelope for a reply: the payload sits in Data, and the service's failures arrive in Errors
    /// instead of as thrown exceptions.
    /// </summary>
    public class Document<T>
    {
        public T Data { get; set; }

        /// <summary>
        /// Starts as an empty list, so a body without an errors member still gives Count 0, and the
        /// Errors.Count checks below do not hit a null list in that case.
        /// </summary>
        public List<Error> Errors { get; set; } = [];
    }

    /// <summary>
    /// Adds a typed Meta section; validation uses it to carry the Validation verdict next to the
    /// license data.
    /// </summary>
    public class Document<T, U> : Document<T>
    {
        public U Meta { get; set; }
    }

    public class Error
    {
        public string Title { get; set; }

        public string Detail { get; set; }

        public string Code { get; set; }
    }

    /// <summary>
    /// Verdict of a key validation; an invalid key still arrives here with Valid false rather than
    /// as an error.
    /// </summary>
    public class Validation
    {
        public bool Valid { get; set; }

        public string Detail { get; set; }

        [JsonPropertyName("code")]
        public string Code { get; set; }

        /// <summary>
        /// Mapped from the short JSON name and kept as the raw string, not parsed into a date.
        /// </summary>
        [JsonPropertyName("ts")]
        public string TimeStamp { get; set; }
    }

    public class KeyGenLicense
    {
        public string Type { get; set; }

        public string ID { get; set; }

        [JsonPropertyName("attributes")]
        public LicenseAttributes Attributes { get; set; }
    }

    public class LicenseAttributes
    {
        public string Name { get; set; }

        public string Key { get; set; }

        public string Expiry { get; set; }

        public string Status { get; set; }

        public int? MaxMachines { get; set; }

        public bool RequireHeartbeat { get; set; }

        public bool Floating { get; set; }

        public bool Protected { get; set; }

        public bool Strict { get; set; }

        public bool Encrypted { get; set; }

        public string Scheme { get; set; }

        public int? MaxProcesses { get; set; }

        public int? MaxUsers { get; set; }

        public int? MaxCores { get; set; }

        public int? MaxUses { get; set; }

        public bool? RequireCheckIn { get; set; }

        public DateTime? LastValidated { get; set; }

        public DateTime? LastCheckIn { get; set; }

        public DateTime? NextCheckIn { get; set; }

        public DateTime? LastCheckOut { get; set; }

        public DateTime? Created { get; set; }

        public DateTime? Updated { get; set; }

        /// <summary>
        /// Free-form values whose runtime types depend on the JSON deserializer.
        /// </summary>
        public Dictionary<string, object> Metadata { get; set; }
    }

    public class MachineAttributes
    {
        public string Fingerprint { get; set; }

        public double HeartBeatDuration { get; set; }

        public string HeartbeatStatus { get; set; }
    }

    public class Machine
    {
        public string Type { get; set; }

        public string ID { get; set; }

        [JsonPropertyName("attributes")]
        public MachineAttributes Attributes { get; set; }
    }

    /// <summary>
    /// Page shape for machine listing; the empty Errors list is not part of it, so a page is read
    /// only through Data.
    /// </summary>
    public class MachineListResult
    {
        public List<Machine> Data { get; set; }
    }

    public class EntitlementAttributes
    {
        public string Name { get; set; }

        public string Code { get; set; }
    }

    public class Entitlement
    {
        public string Id { get; set; }

        public string Type { get; set; }

        public EntitlementAttributes Attributes { get; set; }
    }

    /// <summary>
    /// Holds no per-license state; keys and machine ids are passed into each call and sent in
    /// headers or paths.
    /// </summary>
    public class KeygenClient : IKeygenClient
    {
        private readonly RestClient client;
        /// <summary>
        /// Retry pipeline for calls that need no typed body; only DeactivateDevice uses it.
        /// </summary>
        private readonly ResiliencePipeline<RestResponse> typelessResiliencePipeline;
        /// <summary>
        /// Caches one typed pipeline per response type, keyed by the type's full name, and values
        /// are stored as object and cast back on read.
        /// </summary>
        private readonly ConcurrentDictionary<string, object> typedResiliencePipelines = new ConcurrentDictionary<string, object>();

        /// <summary>
        /// Read on every use, so it follows whatever logger the licensing config holds at that
        /// moment.
        /// </summary>
        private static ILogger logger
        {
            get
            {
                return LicensingSystem.Config.Logger;
            }
        }

        /// <summary>
        /// Throws UriFormatException for a URL that is not absolute, and ArgumentException for a
        /// wrong account on the hosted service; nothing is sent during construction.
        /// </summary>
        public KeygenClient(string authUrl)
        {
            // A null, empty or whitespace-only argument falls back to the built-in default base
            // URL.
            authUrl = string.IsNullOrWhiteSpace(authUrl) ? "https://api.keygen.sh/v1/accounts/ranorex-com" : authUrl;

            Uri validatedUri = new Uri(authUrl);

            // Proxy settings are loaded once here; a later change reaches only clients created
            // after it.
            ProxySettings proxySettings = KeygenProxyCredentialsManager.Load();

            if (!string.IsNullOrWhiteSpace(proxySettings.URL))
            {
                logger.Info(() => "Keygen proxy is configured. Proxy URL: " + proxySettings.URL);
            }

            // Only the hosted service is checked; any other host, such as a self-hosted server, is
            // accepted without a path check.
            if (validatedUri.Host == "api.keygen.sh")
            {
                String[] segments = validatedUri.Segments;

                // For a path /v1/accounts/x/, Segments is "/", "v1/", "accounts/", "x/", so index
                // 3 with its slash trimmed is x; a shorter path fails the length test first.
                if (segments.Length < 4 || segments[3].TrimEnd('/') != "ranorex-com")
                {
                    throw new ArgumentException("The URL for api.keygen.sh must be for the account 'ranorex-com'.");
                }
            }

            var restClientOptions = new RestClientOptions(authUrl)
            {
                RemoteCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) =>
                {
                    if (sslPolicyErrors != SslPolicyErrors.None)
                    {
                        return String.Compare(certificate.GetCertHashString(), "91C04CC037595A02666404B3144A4418FA735918", StringComparison.OrdinalIgnoreCase) == 0;
                    }
                    return true;
                },
                Proxy = proxySettings.ToWebProxy()
            };

            client = new RestClient(restClientOptions);

            // Any response that is not successful is retried, which includes 4xx replies as well
            // as network failures, up to 5 retries after the first try, so 6 sends in all. Waits
            // grow exponentially from about one second with jitter added. When the retries run
            // out, the last response is returned rather than thrown, which is why callers inspect
            // ErrorException and Errors afterwards.
            typelessResiliencePipeline = new ResiliencePipelineBuilder<RestResponse>()
                .AddRetry(new RetryStrategyOptions<RestResponse>
                {
                    ShouldHandle = new PredicateBuilder<RestResponse>()
                        .HandleResult(result => !result.IsSuccessful),

                    Delay = TimeSpan.FromSeconds(1),
                    MaxRetryAttempts = 5,
                    BackoffType = DelayBackoffType.Exponential,
                    UseJitter = true,

                    OnRetry = args =>
                    {
                        // The outcome is read as a result because RestSharp reports failures
                        // inside the response instead of throwing.
                        var result = args.Outcome.Result;
                        var url = client.BuildUri(result.Request);

                        var baseException = result.ErrorException?.GetBaseException();

                        logger.Warn(() =>
                            $"A request failed. Uri={url}. Method={result.Request.Method}. " +
                            $"StatusCode={result.StatusCode}. " +
                            $"Exception: {baseException?.Message}. " +
                            $"Attempt number {args.AttemptNumber}. " +
                            $"Waiting {args.RetryDelay.TotalSeconds} seconds before retry.");

                        // Returns an already completed ValueTask, so logging adds no awaited work
                        // before the delay.
                        return default;
                    }
                })
                .Build();
        }

        /// <summary>
        /// Returns the document even when Meta.Valid is false; only transport failures and error
        /// entries throw, so callers must check the verdict themselves.
        /// </summary>
        public async Task<Document<KeyGenLicense, Validation>> ValidateLicense(string licenseKey, string deviceFingerprint)
        {
            RestRequest request = new RestRequest("licenses/actions/validate-key", Method.Post);

            request.AddHeader("Content-Type", "application/vnd.api+json");
            request.AddHeader("Accept", "application/vnd.api+json");

            // The fingerprint is sent as a scope, so validity is judged for this device and not
            // only for the key.
            request.AddJsonBody(new
            {
                meta = new
                {
                    key = licenseKey,
                    scope = new { fingerprint = deviceFingerprint }
                }
            });

            RestResponse<Document<KeyGenLicense, Validation>> response = await ExecuteWithRetryAsync<Document<KeyGenLicense, Validation>>(request).ConfigureAwait(false);

            // Checked before Data is touched, since a failed transfer can leave Data null.
            if (response.ErrorException != null)
            {
                throw new InvalidOperationException(LicenseResources.SubscriptionLicenseValidationRequestFailed, response.ErrorException);
            }

            // Only the first error is reported; detail and code fill the resource message's
            // placeholders.
            if (response.Data.Errors.Count > 0)
            {
                Error err = response.Data.Errors[0];

                throw new InvalidOperationException(string.Format(LicenseResources.SubscriptionLicenseValidationError, err.Detail, err.Code));
            }

            return response.Data;
        }

        /// <summary>
        /// Registers this device under the license, authenticating with the license key. A
        /// fingerprint already registered is treated as success by looking the machine up and
        /// returning it, so calling this again for the same device does not fail.
        /// </summary>
        public async Task<Document<Machine>> ActivateDevice(string licenseId, string licenseKey, string deviceFingerprint, string osUsername, string ipAddress)
        {
            RestRequest request = new RestRequest("machines", Method.Post);

            request.AddHeader("Authorization", "License " + licenseKey);
            request.AddHeader("Content-Type", "application/vnd.api+json");
            request.AddHeader("Accept", "application/vnd.api+json");

            request.AddJsonBody(new
            {
                data = new
                {
                    type = "machine",
                    attributes = new
                    {
                        fingerprint = deviceFingerprint,
                        name = osUsername,
                        platform = ipAddress
                    },
                    relationships = new
                    {
                        license = new
                        {
                            data = new
                            {
                                type = "license",
                                id = licenseId
                            }
                        }
                    }
                }
            }
            );

            // ErrorException is not checked here, so the Errors check below relies on a body
            // having been deserialized.
            RestResponse<Document<Machine>> response = await ExecuteWithRetryAsync<Document<Machine>>(request);

            if (response.Data.Errors.Count > 0)
            {
                Error err = response.Data.Errors[0];

                // Exceeding the machine limit gets its own message with no service detail
                // attached.
                if (err.Code == "MACHINE_LIMIT_EXCEEDED")
                {
                    throw new InvalidOperationException(LicenseResources.SubscriptionLicenseMaxMachinesReachedError);
                }
                else if (err.Code == "FINGERPRINT_TAKEN")
                {
                    // Walks every page of the license's machines to find the existing registration
                    // for this fingerprint.
                    Machine machine = await GetMachineByFingerprint(licenseKey, deviceFingerprint);

                    if (machine != null) {
                        // The wrapped document has only Data set; its Errors list is the default
                        // empty one.
                        return new Document<Machine>()
                        {
                            Data = machine
                        };
                    }
                    else
                    {
                        throw new InvalidOperationException(string.Format(LicenseResources.SubscriptionLicenseDeviceActivationError, err.Title, err.Detail, err.Code));
                    }
                }
                else
                {
                    throw new InvalidOperationException(string.Format(LicenseResources.SubscriptionLicenseDeviceActivationError, err.Title, err.Detail, err.Code));
                }
            }

            return response.Data;
        }
        
        /// <summary>
        /// Pings an already activated machine; the path embeds machineId as given, and the request
        /// has no body.
        /// </summary>
        public async Task<Document<Machine>> SendHeartbeat(string licenseKey, string machineId)
        {
            RestRequest request = new RestRequest("machines/" + machineId + "/actions/ping", Method.Post);

            request.AddHeader("Authorization", "License " + licenseKey);
            request.AddHeader("Content-Type", "application/vnd.api+json");
            request.AddHeader("Accept", "application/vnd.api+json");

            RestResponse<Document<Machine>> response = await ExecuteWithRetryAsync<Document<Machine>>(request);

            if (response.ErrorException != null)
            {
                throw new InvalidOperationException(LicenseResources.SubscriptionLicenseHeartbeatRequestFailed, response.ErrorException);
            }

            // Error entries are only read after the transport check, mirroring validation.
            if (response.Data.Errors.Count > 0)
            {
                Error err = response.Data.Errors[0];

                throw new InvalidOperationException(string.Format(LicenseResources.SubscriptionLicenseHeartbeatError, err.Detail, err.Code));
            }

            return response.Data;
        }

        /// <summary>
        /// Returns true only for 204 No Content; any other final status, after its retries, gives
        /// false instead of throwing.
        /// </summary>
        public async Task<bool> DeactivateDevice(string machineId, string licenseKey)
        {
            RestRequest request = new RestRequest("machines/" + machineId, Method.Delete);

            request.AddHeader("Authorization", "License " + licenseKey);
            request.AddHeader("Accept", "application/vnd.api+json");

            // Uses the untyped pipeline because success is judged from the status code alone.
            RestResponse response = await ExecuteWithRetryAsync(request);

            if (response.ErrorException != null)
            {
                throw new InvalidOperationException(LicenseResources.SubscriptionLicenseDeviceDeactivationFailed, response.ErrorException);
            }

            return response.StatusCode == HttpStatusCode.NoContent;
        }

        /// <summary>
        /// Collects every machine visible to the license key by paging with limit and offset until
        /// a page comes back short or empty.
        /// </summary>
        private async Task<MachineListResult> GetMachinesForLicense(string licenseKey)
        {
            MachineListResult allMachines = new MachineListResult() { Data = [] };

            // With 32 machines the loop requests offsets 0, 15 and 30, gets 15, 15 and 2, and
            // stops because 2 is not 15; with exactly 30, a fourth request at offset 30 returns 0
            // and ends the loop.
            int pageSize = 15;
            int offset = 0;
            bool hasMorePages = true;

            while (hasMorePages)
            {
                RestRequest request = new RestRequest("machines", Method.Get);

                request.AddHeader("Accept", "application/vnd.api+json");
                request.AddHeader("Authorization", "License " + licenseKey);

                // On a GET these become query-string parameters.
                request.AddParameter("limit", pageSize);
                request.AddParameter("offset", offset);

                RestResponse<MachineListResult> response = await ExecuteWithRetryAsync<MachineListResult>(request);

                if (response.ErrorException != null)
                {
                    throw new InvalidOperationException(LicenseResources.SubscriptionLicenseMachinesRequestFailed, response.ErrorException);
                }

                MachineListResult pageResult = response.Data;

                // A null or empty page ends paging without adding anything.
                if (pageResult == null || pageResult.Data.Count == 0)
                {
                    hasMorePages = false;
                }
                else
                {
                    allMachines.Data.AddRange(pageResult.Data);
                    offset += pageSize;
                    // A full page means there may be more, so the loop asks again at the advanced
                    // offset.
                    hasMorePages = pageResult.Data.Count == pageSize;
                }
            }

            return allMachines;
        }

        /// <summary>
        /// Returns the first machine whose fingerprint matches exactly, or null when none does.
        /// </summary>
        public async Task<Machine> GetMachineByFingerprint(string licenseKey, string machineFingerprint)
        {
            MachineListResult result = await GetMachinesForLicense(licenseKey);
            
            if (result?.Data != null)
            {
                // List.Find yields null when no element matches.
                return result.Data.Find((Machine machine) => machine.Attributes.Fingerprint == machineFingerprint);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the entitlements attached to a license, returning the list inside Data, with the
        /// same error handling as the other calls.
        /// </summary>
        public async Task<Document<List<Entitlement>>> GetLicenseEntitlements(string licenseId, string licenseKey)
        {
            RestRequest request = new RestRequest("licenses/" + licenseId + "/entitlements", Method.Get);

            request.AddHeader("Authorization", "License " + licenseKey);
            request.AddHeader("Accept", "application/vnd.api+json");

            RestResponse<Document<List<Entitlement>>> response = await ExecuteWithRetryAsync<Document<List<Entitlement>>>(request);

            if (response.ErrorException != null)
            {
                throw new InvalidOperationException(LicenseResources.SubscriptionLicenseEntitlementsRequestFailed, response.ErrorException);
            }

            // The null-conditional makes a null Errors list count as no errors here.
            if (response.Data.Errors?.Count > 0)
            {
                Error error = response.Data.Errors[0];

                throw new InvalidOperationException(string.Format(LicenseResources.SubscriptionLicenseEntitlementsError, error.Detail, error.Code));
            }

            return response.Data;
        }

        private async Task<RestResponse> ExecuteWithRetryAsync(RestRequest request)
        {
            RestResponse response = await typelessResiliencePipeline.ExecuteAsync(async _ =>
            {
                var response = await client.ExecuteAsync(request).ConfigureAwait(false);
                return response;
            }).ConfigureAwait(false);

            return response;
        }

        /// <summary>
        /// Shares one cached pipeline for each response type, so all calls that expect the same T
        /// reuse the same retry settings.
        /// </summary>
        private async Task<RestResponse<T>> ExecuteWithRetryAsync<T>(RestRequest request)
        {
            // Keyed by full type name, so each distinct closed generic such as Document<Machine>
            // gets its own pipeline.
            string key = typeof(T).FullName;

            // GetOrAdd stores the first pipeline built for a key; the builder argument is
            // evaluated on each call, but an existing entry is returned and the new one is
            // dropped.
            ResiliencePipeline<RestResponse<T>> resiliencePipeline = (typedResiliencePipelines
                .GetOrAdd(
                    key,
                    new ResiliencePipelineBuilder<RestResponse<T>>()
                        .AddRetry(new RetryStrategyOptions<RestResponse<T>>
                        {
                            ShouldHandle = new PredicateBuilder<RestResponse<T>>()
                                .HandleResult(result => !result.IsSuccessful),

                            Delay = TimeSpan.FromSeconds(1),
                            MaxRetryAttempts = 5,
                            BackoffType = DelayBackoffType.Exponential,
                            UseJitter = true,

                            OnRetry = args =>
                            {
                                var url = client.BuildUri(request);

                                var baseException = args.Outcome.Result.ErrorException?.GetBaseException();
                                
                                logger.Warn(() =>
                                    $"A request failed. Uri={url}. Method={request.Method}. " +
                                    $"StatusCode={args.Outcome.Result.StatusCode}. " +
                                    $"Exception: {baseException?.Message}. " +
                                    $"Attempt number {args.AttemptNumber}. " +
                                    $"Waiting {args.RetryDelay.TotalSeconds} seconds before retry.");

                                return default;
                            }
                        })
                        .Build()) as ResiliencePipeline<RestResponse<T>>);

            // The delegate ignores the cancellation token Polly passes in, so each try runs until
            // RestSharp finishes it.
            RestResponse<T> response = await resiliencePipeline.ExecuteAsync(async _ =>
            {
                RestResponse<T> apiResponse = await client.ExecuteAsync<T>(request).ConfigureAwait(false);

                return apiResponse;
            }).ConfigureAwait(false);

            return response;
        }
    }
}
