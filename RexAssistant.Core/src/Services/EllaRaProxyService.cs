/*
 * Sends chat traffic to a configured HTTP proxy. It covers one-shot and streamed chat, clearing a
 * session's history, a health probe and fetching default prompts, and the three chat-style calls
 * attach an optional License header from the credential provider. Those three calls report their
 * outcome as a ProxyResult subtype rather than throwing. The exception is a TaskCanceledException
 * raised while the caller's token is cancelled, which is rethrown. Every non-success chat response
 * goes through MapErrorResponse, which reads the JSON error code and picks a result by status
 * code. Streaming pulls Server-Sent Event frames one at a time and passes tokens and metadata to
 * caller callbacks until a terminal event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;
using RexAssistant.Core.Models;

namespace RexAssistant.Core.Services
{
    public class EllaRaProxyService : IChatApiService
    {
        private readonly ILicenseCredentialProvider _licenseProvider;
        /// <summary>
        /// This is either the process-wide shared client or one the caller supplies. Every request
        /// uses a relative path, so a supplied client needs a BaseAddress.
        /// </summary>
        private readonly HttpClient _httpClient;

        /// <summary>
        /// Built on first use, so app.config is read only when the first service is created with
        /// the one-argument constructor or SharedClient is touched. Lazy's default mode is
        /// thread-safe and caches a thrown exception, so a missing setting keeps failing the same
        /// way.
        /// </summary>
        private static readonly Lazy<HttpClient> SharedHttpClient = new Lazy<HttpClient>(CreateHttpClient);
        /// <summary>
        /// Gives other code in the assembly the same lazily built client.
        /// </summary>
        internal static HttpClient SharedClient => SharedHttpClient.Value;

        private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Reading SharedHttpClient.Value here means this constructor throws
        /// InvalidOperationException when RexAssistantProxyUrl is missing.
        /// </summary>
        public EllaRaProxyService(ILicenseCredentialProvider licenseProvider)
            : this(licenseProvider, SharedHttpClient.Value)
        {
        }

        public EllaRaProxyService(ILicenseCredentialProvider licenseProvider, HttpClient httpClient)
        {
            _licenseProvider = licenseProvider ?? throw new ArgumentNullException(nameof(licenseProvider));
            _httpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));
        }

        // Timeout is kept as a fallback ceiling for requests whose cancellation token does not fire first.
        private static HttpClient CreateHttpClient()
        {
            // A missing key throws the message below. A value that is present but malformed makes
            // the Uri constructor throw UriFormatException instead.
            var baseUrl = System.Configuration.ConfigurationManager.AppSettings["RexAssistantProxyUrl"]
                ?? throw new InvalidOperationException("RexAssistantProxyUrl is not configured in app.config");
            return new HttpClient
            {
                Timeout = TimeSpan.FromSeconds(90),
                BaseAddress = new Uri(baseUrl)
            };
        }

        public async Task<ProxyResult> SendMessageAsync(ChatRequest request, CancellationToken cancellationToken)
        {
            // Read before the try block, so an exception from the provider reaches the caller
            // rather than becoming InternalError. A null value sends the request without the
            // header.
            var licenseHeaderValue = _licenseProvider.GetProxyLicenseHeader();

            Logger.Info("Chat request — SessionId={0}", request.SessionId);

            try
            {
                // package_guid carries the session id, alongside the user's message text.
                var body = JsonConvert.SerializeObject(new
                {
                    package_guid = request.SessionId,
                    message = request.Message
                });

                var message = new HttpRequestMessage(HttpMethod.Post, "/api/v1/chat")
                {
                    Content = new StringContent(body, Encoding.UTF8, "application/json")
                };
                // Omitted when no license is available.
                if (licenseHeaderValue != null)
                {
                    message.Headers.Add("License", licenseHeaderValue);
                }

                // The default completion option buffers the whole body, so both the caller token
                // and HttpClient.Timeout (90 seconds on the shared client) cover the full
                // download.
                var response = await _httpClient.SendAsync(message, cancellationToken);
                // Read before the status check because MapErrorResponse needs the body's error
                // code on failure.
                var json = await response.Content.ReadAsStringAsync();

                if (response.IsSuccessStatusCode)
                {
                    // Malformed JSON throws JsonException, which falls to the final catch and
                    // becomes InternalError.
                    var completion = JsonConvert.DeserializeObject<ChatResponse>(json);
                    Logger.Info("Chat completed — SessionId={0} DurationMs=(tracked by caller)", request.SessionId);
                    return new ChatSuccess { Response = completion };
                }

                // For example, a 429 whose body has error code TRIAL_ACTIVATION_LIMIT_REACHED
                // returns TrialActivationLimitReached.
                return MapErrorResponse((int)response.StatusCode, json);
            }
            // HttpClient.Timeout fires a TaskCanceledException on its internal token, not the
            // caller's; the filter distinguishes that from caller cancellation which must propagate.
            catch (HttpRequestException ex)
            {
                Logger.Warn(ex, "Chat request failed — network error. SessionId={0}", request.SessionId);
                return new NetworkOffline();
            }
            catch (TaskCanceledException ex) when (!cancellationToken.IsCancellationRequested)
            {
                Logger.Warn(ex, "Chat request timed out. SessionId={0}", request.SessionId);
                return new EllaraTimeout();
            }
            catch (TaskCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Chat request failed — unexpected error. SessionId={0}", request.SessionId);
                // Catches everything else, including a JsonException from a malformed success body
                // and an OperationCanceledException that is not a TaskCanceledException.
                return new InternalError();
            }
        }

        /// <summary>
        /// Posts to /api/v2/chat and consumes the reply as events. The callbacks run inline, in
        /// frame order: onFragment once per message event and onMetadata once per metadata event.
        /// The method returns only on done, error, end of stream or a failure.
        /// </summary>
        public async Task<ProxyResult> StreamMessageAsync(
            ChatRequest request,
            Action<string> onFragment,
            Action<IReadOnlyList<ChatSource>, ChatUsage> onMetadata,
            CancellationToken cancellationToken)
        {
            var licenseHeaderValue = _licenseProvider.GetProxyLicenseHeader();

            Logger.Info("Chat stream request — SessionId={0}", request.SessionId);

            // Splits failure handling at the successful status check. Before it, timeouts and
            // transport errors become EllaraTimeout or NetworkOffline. After it, any exception
            // other than caller cancellation becomes ChatStreamInterrupted, because fragments may
            // already have been delivered.
            var requestReachedFirstByte = false;

            try
            {
                var body = JsonConvert.SerializeObject(new
                {
                    package_guid = request.SessionId,
                    message = request.Message
                });

                var message = new HttpRequestMessage(HttpMethod.Post, "/api/v2/chat")
                {
                    Content = new StringContent(body, Encoding.UTF8, "application/json")
                };
                if (licenseHeaderValue != null)
                {
                    message.Headers.Add("License", licenseHeaderValue);
                }

                // ResponseHeadersRead returns as soon as the headers arrive, so the body can be
                // read frame by frame below instead of being buffered.
                var response = await _httpClient
                    .SendAsync(message, HttpCompletionOption.ResponseHeadersRead, cancellationToken);

                if (!response.IsSuccessStatusCode)
                {
                    // A rejected stream is read whole so it maps through the same MapErrorResponse
                    // rules as the one-shot calls.
                    var errorBody = await response.Content.ReadAsStringAsync();
                    Logger.Warn("Chat stream rejected pre-stream. SessionId={0} StatusCode={1}",
                        request.SessionId, (int)response.StatusCode);
                    return MapErrorResponse((int)response.StatusCode, errorBody);
                }

                // Set only after the status check, so a non-success reply never counts as a
                // started stream.
                requestReachedFirstByte = true;

                using var responseStream = await response.Content.ReadAsStreamAsync();
                // Disposing the reader also disposes the response stream.
                using var reader = new StreamReader(responseStream, Encoding.UTF8);

                while (true)
                {
                    // Returns null only when the stream ends with no pending event or data lines.
                    // A partial frame at the end of the stream is still returned.
                    var frame = await EllaRaSseReader.ReadFrameAsync(reader, cancellationToken);

                    if (frame == null)
                    {
                        // Stream closed without a terminal event — interrupted.
                        Logger.Warn("Chat stream ended without a terminal event. SessionId={0}", request.SessionId);
                        return new ChatStreamInterrupted();
                    }

                    // The reader names a frame "message" when it has no event line, so bare data
                    // lines are treated as tokens.
                    switch (frame.EventName)
                    {
                        case "message":
                        {
                            // A data value of JSON null gives a null payload, so onFragment still
                            // fires, with an empty string. Malformed JSON throws, and after the
                            // first byte that ends as ChatStreamInterrupted.
                            var payload = JsonConvert.DeserializeObject<EllaRaMessagePayload>(frame.Data);
                            var fragment = payload?.Token ?? string.Empty;
                            onFragment(fragment);
                            break;
                        }
                        case "metadata":
                        {
                            var payload = JsonConvert.DeserializeObject<EllaRaMetadataPayload>(frame.Data);
                            var sources = payload?.Sources ?? new List<ChatSource>();
                            // Only the total is passed on. For example, usage {prompt_tokens: 10,
                            // completion_tokens: 5, total_tokens: 15} gives TokensUsedToday 15,
                            // and a missing usage object gives 0.
                            var usage = new ChatUsage { TokensUsedToday = payload?.Usage?.TotalTokens ?? 0 };
                            onMetadata(sources, usage);
                            break;
                        }
                        case "done":
                            Logger.Info("Chat stream completed. SessionId={0}", request.SessionId);
                            return new ChatStreamCompleted();

                        case "error":
                            // The error event's data is not read; the stream is reported as
                            // interrupted, the same as an early close.
                            Logger.Warn("Chat stream terminated by upstream error event. SessionId={0}", request.SessionId);
                            return new ChatStreamInterrupted();

                        default:
                            // Unknown events are logged and skipped so the loop keeps reading.
                            Logger.Debug("Chat stream: ignoring unrecognised event '{0}'. SessionId={1}",
                                frame.EventName, request.SessionId);
                            break;
                    }
                }
            }
            catch (TaskCanceledException) when (cancellationToken.IsCancellationRequested)
            {
                // This comes first so that caller cancellation is rethrown even after the stream
                // has started, before the catch-all below can turn it into ChatStreamInterrupted.
                throw;
            }
            catch (TaskCanceledException ex) when (!requestReachedFirstByte)
            {
                // Here the caller's token is not cancelled and no stream has started, so the
                // cancellation is taken as the HttpClient timeout. After the first byte, the same
                // exception falls through to ChatStreamInterrupted.
                Logger.Warn(ex, "Chat stream timed out before first byte. SessionId={0}", request.SessionId);
                return new EllaraTimeout();
            }
            // Before the first byte, any transport failure is an upstream problem — an abrupt close or
            // reset is otherwise indistinguishable from an unreachable upstream at this boundary; after
            // the first byte the response was committed, so the stream has to end as interrupted.
            catch (HttpRequestException ex) when (!requestReachedFirstByte)
            {
                Logger.Warn(ex, "Chat stream failed — network error before stream started. SessionId={0}",
                    request.SessionId);
                return new NetworkOffline();
            }
            catch (Exception ex) when (requestReachedFirstByte)
            {
                Logger.Warn(ex, "Chat stream failed after first byte — connection error. SessionId={0}",
                    request.SessionId);
                return new ChatStreamInterrupted();
            }
            catch (Exception ex)
            {
                // Only pre-stream failures that are neither timeouts nor transport errors reach
                // here, such as an error while building the request.
                Logger.Error(ex, "Chat stream failed — unexpected error before first byte. SessionId={0}",
                    request.SessionId);
                return new InternalError();
            }
        }

        /// <summary>
        /// Sends DELETE for the session. The response body is read only on failure, where
        /// MapErrorResponse needs it.
        /// </summary>
        public async Task<ProxyResult> ClearHistoryAsync(ClearHistoryRequest request, CancellationToken cancellationToken)
        {
            var licenseHeaderValue = _licenseProvider.GetProxyLicenseHeader();

            Logger.Debug("ClearHistory request — SessionId={0}", request.SessionId);

            try
            {
                // SessionId is turned to a string and escaped, so reserved characters cannot
                // change the path.
                var message = new HttpRequestMessage(
                    HttpMethod.Delete, $"/api/v1/chat/{Uri.EscapeDataString(request.SessionId.ToString())}");
                if (licenseHeaderValue != null)
                {
                    message.Headers.Add("License", licenseHeaderValue);
                }

                var response = await _httpClient.SendAsync(message, cancellationToken);

                if (response.IsSuccessStatusCode)
                {
                    Logger.Debug("ClearHistory succeeded. SessionId={0} StatusCode={1}",
                        request.SessionId, (int)response.StatusCode);
                    return new ClearSuccess();
                }

                var json = await response.Content.ReadAsStringAsync();
                // The result is mapped before logging, and the log records the raw status code
                // rather than the mapped result.
                var errorResult = MapErrorResponse((int)response.StatusCode, json);
                Logger.Warn("ClearHistory returned non-success. SessionId={0} StatusCode={1}",
                    request.SessionId, (int)response.StatusCode);
                return errorResult;
            }
            catch (HttpRequestException ex)
            {
                Logger.Warn(ex, "ClearHistory failed — network error. SessionId={0}", request.SessionId);
                return new NetworkOffline();
            }
            // See the note on SendMessageAsync: the filter keeps caller cancellation intact.
            catch (TaskCanceledException ex) when (!cancellationToken.IsCancellationRequested)
            {
                Logger.Warn(ex, "ClearHistory timed out. SessionId={0}", request.SessionId);
                return new EllaraTimeout();
            }
            catch (TaskCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Unlike the chat calls, unexpected errors here are logged as warnings, though the
                // result is still InternalError.
                Logger.Warn(ex, "ClearHistory failed — unexpected error. SessionId={0}", request.SessionId);
                return new InternalError();
            }
        }

        /// <summary>
        /// Probes the proxy's GET /health endpoint. Returns null when the proxy reports a success
        /// status; otherwise returns a message key identifying the failure.
        /// Network errors and timeouts are caught and mapped to a message key.
        /// </summary>
        public async Task<string> CheckHealthAsync(CancellationToken cancellationToken)
        {
            try
            {
                // The health probe sends no License header and never reads the body.
                var response = await _httpClient.GetAsync("/health", cancellationToken);
                return response.IsSuccessStatusCode ? null : "SERVICE_UNAVAILABLE";
            }
            catch (HttpRequestException ex)
            {
                Logger.Debug(ex, "Health check failed — network unreachable");
                return "NETWORK_OFFLINE";
            }
            catch (Exception ex) when (ex is TaskCanceledException || ex is OperationCanceledException)
            {
                Logger.Debug(ex, "Health check failed — timeout");
                // TaskCanceledException derives from OperationCanceledException, so both a timeout
                // and caller cancellation land here. Cancelling the probe therefore returns
                // SERVICE_UNAVAILABLE instead of throwing.
                return "SERVICE_UNAVAILABLE";
            }
        }

        /// <summary>
        /// Fetches the default prompts from the proxy for the requested locale.
        /// Falls back to an empty list on network errors, timeouts and non-success status codes.
        /// </summary>
        public async Task<IReadOnlyList<DefaultPrompt>> GetDefaultPromptsAsync(string locale, CancellationToken cancellationToken)
        {
            try
            {
                // A null locale becomes an empty value. For example, fr-CA is sent as
                // ?locale=fr-CA, and null is sent as ?locale=.
                var requestUri = "/api/v1/default-prompts?locale=" + Uri.EscapeDataString(locale ?? string.Empty);
                var response = await _httpClient.GetAsync(requestUri, cancellationToken);

                if (!response.IsSuccessStatusCode)
                {
                    Logger.Warn("GetDefaultPromptsAsync: non-success status {0}. Locale={1}",
                        (int)response.StatusCode, locale);
                    return Array.Empty<DefaultPrompt>();
                }

                var json = await response.Content.ReadAsStringAsync();
                // JSON null gives an empty list. Malformed JSON throws JsonException, which none
                // of the catches here handle, so it reaches the caller.
                var prompts = JsonConvert.DeserializeObject<List<DefaultPrompt>>(json) ?? new List<DefaultPrompt>();
                Logger.Info("GetDefaultPromptsAsync: Success. Locale={0} Count={1}", locale, prompts.Count);
                return prompts;
            }
            catch (HttpRequestException ex)
            {
                Logger.Warn(ex, "GetDefaultPromptsAsync: request failed — network error. Locale={0}", locale);
                return Array.Empty<DefaultPrompt>();
            }
            catch (TaskCanceledException ex)
            {
                // Caller cancellation is also a TaskCanceledException here, so it returns an empty
                // list instead of propagating.
                Logger.Warn(ex, "GetDefaultPromptsAsync: request failed — timeout. Locale={0}", locale);
                return Array.Empty<DefaultPrompt>();
            }
        }

        /// <summary>
        /// Parses the body once for error.code and error.detail, then chooses a result by status
        /// code first and code second. An empty or unparseable body leaves both null, so each
        /// status falls back to its generic result.
        /// </summary>
        internal static ProxyResult MapErrorResponse(int statusCode, string responseBody)
        {
            string? errorEnum = null;
            JObject? detail = null;

            try
            {
                // DateParseHandling.None keeps detail.resetsAt as the raw string from the proxy
                // instead of pre-parsing it to DateTime.
                var errorSettings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
                var errorResponse = JsonConvert.DeserializeObject<ProxyErrorResponse>(responseBody, errorSettings);
                errorEnum = errorResponse?.Error?.Code;
                // Detail is kept only when it is a JSON object; a string or array detail is
                // ignored.
                if (errorResponse?.Error?.Detail is JObject detailObject)
                {
                    detail = detailObject;
                }
            }
            catch (JsonException)
            {
                // unparseable body — treat as generic
            }

            switch (statusCode)
            {
                case 400:
                    if (errorEnum == "INVALID_LICENSE_HEADER") return new InvalidLicenseHeader();
                    if (errorEnum == "INVALID_LICENSE_TYPE") return new InvalidLicenseType();
                    // Any other 400, including one with no code, becomes InvalidRequest carrying
                    // the raw code, which may be null.
                    return new InvalidRequest { Detail = errorEnum };

                case 401:
                    if (errorEnum == "LICENSE_EXPIRED") return new LicenseExpired();
                    if (errorEnum == "LICENSE_SUSPENDED") return new LicenseSuspended();
                    if (errorEnum == "LICENSE_OVERDUE") return new LicenseOverdue();
                    // Every 401 is treated as a license failure, and unknown or missing codes give
                    // LicenseInvalid.
                    return new LicenseInvalid();

                case 403:
                    if (errorEnum == "LICENSE_TIER_INSUFFICIENT") return new LicenseTierInsufficient();
                    if (errorEnum == "OFFLINE_LICENSE_MANAGER") return new SelfHostedSubscriptionLicenseManager();
                    if (errorEnum == "TRIAL_EXPIRED") return new TrialExpired();
                    // A 403 with no code becomes RequestBlocked, while any unrecognised code is
                    // treated as LicenseTierInsufficient.
                    return errorEnum == null ? new RequestBlocked() : (ProxyResult)new LicenseTierInsufficient();

                case 429:
                {
                    if (errorEnum == "TRIAL_ACTIVATION_LIMIT_REACHED") return new TrialActivationLimitReached();
                    if (errorEnum == "DAILY_TOKEN_LIMIT_REACHED")
                    {
                        var limitReached = new DailyTokenLimitReached();
                        if (detail != null)
                        {
                            // Keys match case-insensitively and a missing key yields 0. For
                            // example, detail {"tokensUsedToday": 120000, "tokensLimit": 100000}
                            // sets 120000 and 100000.
                            limitReached.TokensUsedToday = (long)(detail.GetValue("tokensUsedToday", StringComparison.OrdinalIgnoreCase) ?? 0L);
                            limitReached.TokensLimit = (long)(detail.GetValue("tokensLimit", StringComparison.OrdinalIgnoreCase) ?? 0L);
                            var tokenResetsAt = (string?)detail.GetValue("resetsAt", StringComparison.OrdinalIgnoreCase);
                            // A null or unparseable resetsAt leaves ResetsAt unset.
                            if (DateTimeOffset.TryParse(tokenResetsAt, out var tokenResetTs))
                                limitReached.ResetsAt = tokenResetTs;
                        }
                        return limitReached;
                    }
                    // Any other 429, including one with no code, is reported as a daily request
                    // limit, with counters filled from detail when it is present.
                    var reached = new DailyRequestLimitReached();
                    if (detail != null)
                    {
                        reached.RequestsUsedToday = (int)(detail.GetValue("requestsUsedToday", StringComparison.OrdinalIgnoreCase) ?? 0);
                        reached.RequestsLimit = (int)(detail.GetValue("requestsLimit", StringComparison.OrdinalIgnoreCase) ?? 0);
                        var resetsAt = (string?)detail.GetValue("resetsAt", StringComparison.OrdinalIgnoreCase);
                        if (DateTimeOffset.TryParse(resetsAt, out var ts))
                            reached.ResetsAt = ts;
                    }
                    return reached;
                }

                case 502:
                    if (errorEnum == "ELLARA_CLIENT_ERROR") return new EllaraClientError();
                    if (errorEnum == "ELLARA_REQUEST_BLOCKED") return new RequestBlocked();
                    if (errorEnum == "LICENSE_VALIDATION_UNAVAILABLE") return new LicenseValidationUnavailable();
                    // Any other 502 code, or none, gives EllaraUnavailable.
                    return new EllaraUnavailable();

                case 504:
                    // A 504 ignores the body entirely.
                    return new EllaraTimeout();

                default:
                    // Any other status, for example 404 or 500, is InternalError whatever the
                    // code.
                    return new InternalError();
            }
        }
    }
}
