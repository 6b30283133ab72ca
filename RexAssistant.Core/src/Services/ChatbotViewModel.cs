using RexAssistant.Core.Interop;
using RexAssistant.Core.Models;
using RexAssistant.Core.Resources;
using RexAssistant.Core.Services.Validators;
using RexAssistant.Core.Services.Trial;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace RexAssistant.Core.Services
{
    /// <summary>
    /// Core ViewModel for the Ranorex Chatbot.
    /// Platform-agnostic message processing that handles chat operations.
    /// Platform-specific behavior is injected via IActionDispatcher.
    /// </summary>
    public class ChatbotViewModel : IChatbotViewModel
    {
        private readonly IChatApiService _chatApiService;
        private readonly ILicenseProvider _licenseProvider;
        private readonly IActionDispatcher _actionDispatcher;
        private readonly IChatSessionState _state;
        private readonly IThemeProvider _themeProvider;
        private readonly ILocaleProvider _localeProvider;
        private readonly ISessionContext _sessionContext;
        private readonly IAcknowledgmentSettingsProvider _acknowledgmentSettingsProvider;
        private readonly ITrialTokenService _trialTokenService;
        private readonly SemaphoreSlim _semaphore;
        private CancellationTokenSource _currentRequestCts;

        /// <summary>
        /// The error code signifying an expired trial. Marks the cached
        /// session license state as unsupported.
        /// </summary>
        private const string TrialExpiredCode = "TRIAL_EXPIRED";

        private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();

        public ChatbotViewModel(
            IChatApiService chatApiService,
            IActionDispatcher actionDispatcher,
            IChatSessionState state,
            IThemeProvider themeProvider,
            ILocaleProvider localeProvider,
            ISessionContext sessionContext,
            ILicenseProvider licenseProvider = null,
            IAcknowledgmentSettingsProvider acknowledgmentSettingsProvider = null,
            ITrialTokenService trialTokenService = null)
        {
            _chatApiService = chatApiService ?? throw new ArgumentNullException(nameof(chatApiService));
            _actionDispatcher = actionDispatcher ?? throw new ArgumentNullException(nameof(actionDispatcher));
            _state = state ?? throw new ArgumentNullException(nameof(state));
            _themeProvider = themeProvider ?? throw new ArgumentNullException(nameof(themeProvider));
            _localeProvider = localeProvider ?? throw new ArgumentNullException(nameof(localeProvider));
            _sessionContext = sessionContext ?? throw new ArgumentNullException(nameof(sessionContext));
            _licenseProvider = licenseProvider; // optional; null = license check skipped
            _acknowledgmentSettingsProvider = acknowledgmentSettingsProvider ?? DefaultAcknowledgmentSettingsProvider.Instance;
            _trialTokenService = trialTokenService; // optional; null = no trial origin
            _semaphore = new SemaphoreSlim(1, 1);

            Logger.Debug("ChatbotViewModel constructed: SessionId={0}", _state.SessionId);
        }

        /// <summary>
        /// Gets the current session identifier.
        /// </summary>
        public string SessionId => _state.SessionId;

        /// <summary>
        /// Gets the conversation history.
        /// </summary>
        public IReadOnlyList<ChatMessage> ConversationHistory => 
            _state.ConversationHistory.AsReadOnly();

        /// <summary>
        /// Gets the token usage information.
        /// </summary>
        public ChatUsage TokenUsage => _state.TokenUsage;

        #region ProcessMessageAsync Methods

        /// <summary>
        /// Initializes chat: checks proxy health, resolves license state, gets first-request Prompts
        /// (startInfo), then dispatches InitializeChat action.
        ///
        /// Health check failure → proxyAvailable: false.
        /// License failure → licenseSupported: false, licenseFailReason: code from ILicenseCredentialProvider.
        /// Both checks pass → licenseSupported: true, proxyAvailable: true.
        /// </summary>
        public async Task InitializeChatAsync()
        {
            try
            {
                // Step 1: Health check with 5s timeout
                var healthCheckCts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                // Null means healthy; any other value is a failure reason passed to the panel
                // unchanged.
                string healthFailReason;
                try
                {
                    healthFailReason = await _chatApiService.CheckHealthAsync(healthCheckCts.Token);
                }
                finally
                {
                    healthCheckCts.Dispose();
                }

                bool proxyAvailable = healthFailReason == null;

                // Step 2: Resolve license state (cached for session lifetime)
                if (!_sessionContext.LicenseSupported.HasValue)
                {
                    if (_licenseProvider is ILicenseCredentialProvider llp)
                    {
                        bool supported = llp.IsSupportedForCurrentLicense();
                        _sessionContext.LicenseSupported = supported;
                        if (!supported)
                        {
                            _sessionContext.LicenseFailReason = llp.GetLicenseFailReason();
                        }
                    }
                    else
                    {
                        // No LicenseProvider: assume supported
                        _sessionContext.LicenseSupported = true;
                    }
                }

                // Trial expiry below may override these locals and the cached state, but never
                // sets them back to supported.
                bool licenseSupported = _sessionContext.LicenseSupported.GetValueOrDefault(true);
                string licenseFailReason = _sessionContext.LicenseFailReason;

                // Step 2.5: Trial state. An expired trial takes precedence over
                // the license state on init.
                TrialInfo trial = _trialTokenService?.GetTrialState();
                if (trial != null && trial.Expired)
                {
                    MarkTrialExpired();
                    licenseSupported = false;
                    licenseFailReason = TrialExpiredCode;
                }

                // Step 3: Get default prompts (startInfo prompts).
                // Only requested when proxy is available; uses current UI locale.
                if (proxyAvailable && _sessionContext.DefaultPrompts == null)
                {
                    var promptsCts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    try
                    {
                        var currentLocale = _localeProvider.GetCurrentLocale();
                        _sessionContext.DefaultPrompts =
                            await _chatApiService.GetDefaultPromptsAsync(currentLocale, promptsCts.Token);
                    }
                    finally
                    {
                        promptsCts.Dispose();
                    }
                }

                // Step 4: Dispatch InitializeChat with result
                var initAction = new InteropMessage
                {
                    Action = "InitializeChat",
                    Payload = new {
                        history = _state.ConversationHistory.AsReadOnly(),
                        tokenUsage = new {
                            requestsUsedToday = _state.TokenUsage.RequestsUsedToday,
                            requestsRemaining = _state.TokenUsage.RequestsRemaining,
                            tokensUsedToday = _state.TokenUsage.TokensUsedToday
                        },
                        sessionId = _state.SessionId,
                        theme = _themeProvider.GetCurrentTheme(),
                        locale = _localeProvider.GetCurrentLocale(),
                        licenseSupported = licenseSupported,
                        licenseFailReason = licenseFailReason,
                        proxyAvailable = proxyAvailable,
                        healthFailReason = healthFailReason,
                        defaultPrompts = _sessionContext.DefaultPrompts ?? Array.Empty<DefaultPrompt>(),
                        acknowledgmentAccepted = _acknowledgmentSettingsProvider.AcknowledgmentAccepted,
                        firstMessageCautionAccepted = _acknowledgmentSettingsProvider.FirstMessageCautionAccepted,
                        // In-flight stream recovery: present only while a stream is
                        // active (null when not streaming).
                        inFlightContent = _state.IsStreaming
                            ? new { content = _state.InFlightContent }
                            : null,
                        // Trial state projection: null when not on trial or expired.
                        trial = (trial != null && !trial.Expired)
                            ? new { daysLeft = trial.DaysLeft, expiresUtc = trial.ExpiresUtc.ToString("o") }
                            : null
                    },
                    Timestamp = DateTime.UtcNow
                };

                await _actionDispatcher.SendActionAsync(initAction);

                Logger.Debug("ChatbotViewModel.InitializeChatAsync: InitializeChat action sent. ProxyAvailable={0}, MessageCount={1}, SessionId={2}",
                    proxyAvailable, _state.ConversationHistory.Count, _state.SessionId);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "ChatbotViewModel.InitializeChatAsync: Error sending InitializeChat action");
                // Any failure in the steps above, including the timeouts, replaces the
                // InitializeChat dispatch with one generic error.
                await _actionDispatcher.SafeSendErrorAsync("VIEWMODEL_ERROR", ResourceMessages.ViewModel_InitializationFailed);
            }
        }

        /// <summary>
        /// Re-runs health check + license detection + initialization flow.
        /// </summary>
        public async Task RetryHealthCheckAsync()
        {
            await _actionDispatcher.SendActionAsync(new InteropMessage
            {
                Action = "HealthChecking",
                Payload = new { isChecking = true },
                Timestamp = DateTime.UtcNow
            });

            try
            {
                await InitializeChatAsync();
            }
            finally
            {
                // Sent in finally so the panel's checking indicator always clears, even when
                // initialization throws.
                await _actionDispatcher.SendActionAsync(new InteropMessage
                {
                    Action = "HealthChecking",
                    Payload = new { isChecking = false },
                    Timestamp = DateTime.UtcNow
                });
            }
        }

        /// <summary>
        /// Processes a user chat message: validates, calls ChatApiService, and updates state.
        /// Adds message to history and handles errors.
        /// </summary>
        public async Task SendMessageAsync(string text, CancellationToken cancellationToken)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                Logger.Warn("SendMessageAsync: Empty message rejected");
                return;
            }

            // Add user message to history
            var userMessage = new ChatMessage
            {
                Role = ChatMessageRole.User,
                Content = text.Trim(),
                Timestamp = DateTimeOffset.UtcNow
            };
            _state.ConversationHistory.Add(userMessage);

            // Logs the untrimmed text, while history stores the trimmed text and the request sends
            // the untrimmed text.
            Logger.Debug("SendMessageAsync: User message added. SessionId={0}, Text={1}", _state.SessionId, text);

            var request = new ChatRequest
            {
                SessionId = Guid.Parse(_state.SessionId),
                Message = text
            };

            await ExecuteStreamingRequestAsync(request, cancellationToken, null, "SendMessageAsync", ResourceMessages.ViewModel_UnexpectedError);
        }

        /// <summary>
        /// Shared streaming execution for SendMessageAsync and RetryMessageAsync.
        /// Handles request lifecycle: validation, streaming with fragment accumulation,
        /// completion/error handling, and cleanup.
        /// For retry, replaceAssistantMessageIndex identifies the existing assistant
        /// message to replace on successful completion.
        /// </summary>
        private async Task ExecuteStreamingRequestAsync(
            ChatRequest request,
            CancellationToken cancellationToken,
            int? replaceAssistantMessageIndex,
            string logPrefix,
            string unexpectedErrorResource)
        {
            // Only one request streams at a time; a second send or retry waits here, and a
            // cancelled caller token throws before the try, so the semaphore is never released for
            // a wait that was not acquired.
            await _semaphore.WaitAsync(cancellationToken);
            CancellationTokenSource linkedCts = null;
            try
            {
                // New per-request source, linked to the caller token, so that CancelRequestAsync
                // can stop this request alone while either source still ends the stream.
                _currentRequestCts = new CancellationTokenSource();
                linkedCts = CancellationTokenSource.CreateLinkedTokenSource(
                    cancellationToken, _currentRequestCts.Token);

                var validationErrors = ChatRequestValidator.Validate(request);
                if (validationErrors.Count > 0)
                {
                    Logger.Warn("{0}: Validation failed. Errors: {1}", logPrefix, string.Join("; ", validationErrors));
                    // Returns without any UI dispatch; the user message added by SendMessageAsync
                    // stays in history.
                    return;
                }

                // Trial gate: ensure trial access before the request is sent.
                // An expired trial or a failed activation dispatches an Error
                // and returns without sending the request.
                TrialAccess trialAccess = _trialTokenService == null
                    ? TrialAccess.NotOnTrial
                    : await _trialTokenService.EnsureAccessAsync(linkedCts.Token);
                if (trialAccess.Kind == TrialAccessKind.Expired)
                {
                    await DispatchErrorAsync(new TrialExpired(), logPrefix);
                    return;
                }
                if (trialAccess.Kind == TrialAccessKind.Failed)
                {
                    await DispatchErrorAsync(trialAccess.Failure, logPrefix);
                    return;
                }

                var accumulated = new StringBuilder();
                bool streamStarted = false;

                // Runs per streamed fragment. It sends the whole text so far, not just the delta:
                // fragments "He" then "llo" send "He" then "Hello". IsStreaming and
                // InFlightContent let InitializeChatAsync restore a panel reopened mid-stream.
                Action<string> onFragment = (string token) =>
                {
                    accumulated.Append(token);
                    if (!streamStarted)
                    {
                        streamStarted = true;
                        Logger.Debug("{0}: Stream started", logPrefix);
                    }
                        var currentContent = accumulated.ToString();
                        _state.IsStreaming = true;
                        _state.InFlightContent = currentContent;
                        DispatchFireAndForget(new InteropMessage
                        {
                            Action = "MessageChunk",
                            Payload = new { content = currentContent },
                            Timestamp = DateTime.UtcNow
                        });
                    };

                Action<IReadOnlyList<ChatSource>, ChatUsage> onMetadata = (IReadOnlyList<ChatSource> sources, ChatUsage usage) =>
                {
                    // Only the token count is taken from the server metadata; request counters are
                    // kept as they were, and a null usage leaves all three unchanged.
                    _state.TokenUsage = new ChatUsage
                    {
                        RequestsUsedToday = _state.TokenUsage.RequestsUsedToday,
                        RequestsRemaining = _state.TokenUsage.RequestsRemaining,
                        TokensUsedToday = usage?.TokensUsedToday ?? _state.TokenUsage.TokensUsedToday
                    };

                    DispatchFireAndForget(new InteropMessage
                    {
                        Action = "MessageMetadata",
                        Payload = new
                        {
                            sources = (sources ?? new List<ChatSource>())
                                .Select(s => new { title = s.Title, url = s.Url })
                                .ToList(),
                            tokenUsage = new
                            {
                                requestsUsedToday = _state.TokenUsage.RequestsUsedToday,
                                requestsRemaining = _state.TokenUsage.RequestsRemaining,
                                tokensUsedToday = _state.TokenUsage.TokensUsedToday
                            }
                        },
                        Timestamp = DateTime.UtcNow
                    });
                };

                ProxyResult result = await _chatApiService.StreamMessageAsync(request, onFragment, onMetadata, linkedCts.Token);

                // Single 401 recovery: a trial token rejected mid-session is
                // invalidated and re-activated exactly once, only when no
                // fragment had flowed yet. The request is then issued once more.
                if (trialAccess.Kind == TrialAccessKind.Ready
                    && result is LicenseInvalid
                    && !streamStarted)
                {
                    Logger.Warn("{0}: Trial token rejected (401); re-activating once", logPrefix);
                    _trialTokenService.InvalidateToken();
                    TrialAccess refreshed = await _trialTokenService.EnsureAccessAsync(linkedCts.Token);
                    if (refreshed.Kind == TrialAccessKind.Ready)
                    {
                        result = await _chatApiService.StreamMessageAsync(
                            request, onFragment, onMetadata, linkedCts.Token);
                    }
                    else if (refreshed.Kind == TrialAccessKind.Expired)
                    {
                        result = new TrialExpired();
                    }
                    else if (refreshed.Kind == TrialAccessKind.Failed)
                    {
                        result = refreshed.Failure;
                    }
                }

                // Cleared before the result is inspected so every outcome below, including cancel,
                // leaves no stale recovery content.
                _state.IsStreaming = false;
                _state.InFlightContent = string.Empty;

                // The per-request token is the cancellation source: a cancel that
                // targets only the request must be treated as cancelled even if
                // the parent token has not fired.
                bool cancelled = cancellationToken.IsCancellationRequested ||
                                 _currentRequestCts.Token.IsCancellationRequested;

                if (result is ChatStreamCompleted && !cancelled)
                {
                    // For retry, the failed assistant reply right after the retried user message
                    // is removed before the new one is appended.
                    if (replaceAssistantMessageIndex.HasValue)
                    {
                        ReplaceAssistantMessageAt(replaceAssistantMessageIndex.Value);
                    }

                    var assistantMessage = new ChatMessage
                    {
                        Role = ChatMessageRole.Assistant,
                        Content = accumulated.Length > 0 ? accumulated.ToString() : ResourceMessages.ViewModel_NoResponse,
                        Timestamp = DateTimeOffset.UtcNow
                    };
                    _state.ConversationHistory.Add(assistantMessage);

                    var messageAction = new InteropMessage
                    {
                        Action = "MessageReceived",
                        Payload = new {
                            message = new
                            {
                                role = assistantMessage.Role.ToString().ToLower(),
                                content = assistantMessage.Content,
                                timestamp = assistantMessage.Timestamp.UtcDateTime
                            },
                            tokenUsage = new
                            {
                                requestsUsedToday = TokenUsage.RequestsUsedToday,
                                requestsRemaining = TokenUsage.RequestsRemaining,
                                tokensUsedToday = TokenUsage.TokensUsedToday
                            }
                        },
                        Timestamp = DateTime.UtcNow
                    };

                    await _actionDispatcher.SendActionAsync(messageAction);
                    Logger.Debug("{0}: Stream finished. ResponseLength={1}", logPrefix, assistantMessage.Content?.Length ?? 0);
                }
                else if (cancelled)
                {
                    Logger.Debug("{0}: Request was cancelled; assistant message not added", logPrefix);
                }
                else if (result is ChatStreamInterrupted)
                {
                    if (replaceAssistantMessageIndex.HasValue)
                    {
                        ReplaceAssistantMessageAt(replaceAssistantMessageIndex.Value);
                    }

                    // Partial text is kept in history even when empty, and the panel is told the
                    // reply is incomplete.
                    var partialContent = accumulated.ToString();
                    
                    var assistantMessage = new ChatMessage
                    {
                        Role = ChatMessageRole.Assistant,
                        Content = partialContent,
                        Timestamp = DateTimeOffset.UtcNow
                    };
                    _state.ConversationHistory.Add(assistantMessage);

                    var incompleteAction = new InteropMessage
                    {
                        Action = "MessageIncomplete",
                        Payload = new { },
                        Timestamp = DateTime.UtcNow
                    };
                    await _actionDispatcher.SendActionAsync(incompleteAction);

                    Logger.Warn("{0}: Stream interrupted (mid-stream error). PartialLength={1}", logPrefix, partialContent.Length);
                }
                else
                {
                    await DispatchErrorAsync(result, logPrefix);
                }
            }
            catch (OperationCanceledException)
            {
                Logger.Warn("{0}: Operation cancelled", logPrefix);
                _state.IsStreaming = false;
                _state.InFlightContent = string.Empty;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "{0}: Unexpected error", new object[] { logPrefix });
                _state.IsStreaming = false;
                _state.InFlightContent = string.Empty;
                await _actionDispatcher.SafeSendErrorAsync("VIEWMODEL_ERROR", unexpectedErrorResource);
            }
            finally
            {
                // Runs on every path, including validation and trial early returns, so
                // _currentRequestCts is null again once no request holds the semaphore.
                linkedCts?.Dispose();
                _currentRequestCts?.Dispose();
                _currentRequestCts = null;
                _semaphore.Release();
            }
        }

        /// <summary>
        /// Marks the cached session license state as unsupported because the
        /// trial has expired.
        /// </summary>
        private void MarkTrialExpired()
        {
            _sessionContext.LicenseSupported = false;
            _sessionContext.LicenseFailReason = TrialExpiredCode;
        }

        /// <summary>
        /// Maps a non-success result to the user message and canonical code and
        /// dispatches the canonical Error. Shared by send and retry terminal
        /// error paths.
        /// </summary>
        private async Task DispatchErrorAsync(ProxyResult result, string logPrefix)
        {
            if (result is TrialExpired)
            {
                MarkTrialExpired();
            }

            string errorMessage = ErrorMapper.MapErrorToUserMessage(result);
            string errorCode = ErrorMapper.MapErrorToCode(result);
            DateTimeOffset? quotaResetTime = ErrorMapper.MapQuotaResetTime(result);

            Logger.Warn("{0}: Error. Code={1}, Message={2}", logPrefix, errorCode, errorMessage);

            var errorAction = new InteropMessage
            {
                Action = "Error",
                Payload = new
                {
                    errorCode = errorCode,
                    message = errorMessage ?? ResourceMessages.Error_Generic,
                    retryAfter = quotaResetTime?.ToString("o")
                },
                Timestamp = DateTime.UtcNow
            };

            await _actionDispatcher.SendActionAsync(errorAction);
        }

        /// <summary>
        /// Dispatches a platform action without waiting for the send to
        /// complete. Used for per-chunk MessageChunk and MessageMetadata
        /// dispatches during streaming.
        /// </summary>
        private void DispatchFireAndForget(InteropMessage action)
        {
            // The returned task is deliberately not awaited; failures are
            // logged inside DispatchSafelyAsync.
            DispatchSafelyAsync(action);
        }

        /// <summary>
        /// Sends an action and logs and drops any failure.
        /// </summary>
        private async Task DispatchSafelyAsync(InteropMessage action)
        {
            try
            {
                await _actionDispatcher.SendActionAsync(action);
            }
            catch (Exception ex)
            {
                Logger.Warn(ex, "Failed to dispatch {0} action during streaming", action.Action);
            }
        }
        #endregion

        #region Other Operations

        /// <summary>
        /// Clears the chat history. Generates a new session ID locally first (optimistic),
        /// then fires the proxy API call in the background for clean server state.
        /// If the API call fails, the user already sees a clean chat.
        /// </summary>
        public async Task ClearChatAsync()
        {
            // The old id is captured first because the server clear must target the session just
            // discarded, not the new one.
            var previousSessionId = _state.SessionId;

            // Clear local state and generate new session ID immediately
            _state.ConversationHistory.Clear();
            _state.SessionId = Guid.NewGuid().ToString();

            Logger.Debug("ClearChatAsync: Local state cleared. OldSessionId={0}, NewSessionId={1}",
                previousSessionId, _state.SessionId);

            // Fire API call in background — proxy cleanup is best-effort
            var request = new ClearHistoryRequest
            {
                SessionId = Guid.Parse(previousSessionId)
            };

            // Not awaited and not cancellable; the UI has already been reset regardless of whether
            // the server clear succeeds.
            _ = Task.Run(async () =>
            {
                try
                {
                    await _chatApiService.ClearHistoryAsync(request, CancellationToken.None);
                }
                catch (Exception ex)
                {
                    Logger.Warn(ex, "ClearChatAsync: Background API call failed (UI already reset)");
                }
            });

            try
            {
                await _actionDispatcher.SendActionAsync(new InteropMessage
                {
                    Action = "SessionIdChanged",
                    Payload = new { sessionId = _state.SessionId },
                    Timestamp = DateTime.UtcNow
                });
            }
            catch (Exception ex)
            {
                Logger.Warn(ex, "ClearChatAsync: failed to dispatch SessionIdChanged action");
            }
        }

        /// <summary>
        /// Cancels the in-flight request if any, without touching session, history,
        /// or token usage. Idempotent: when nothing is in flight, this is a no-op.
        /// The streaming task observes cancellation through the per-request token.
        /// </summary>
        public async Task CancelRequestAsync()
        {
            // Local copy because the streaming finally may set the field to null at the same time.
            // A cancel can still reach a source the finally has just disposed, which throws
            // ObjectDisposedException to the caller.
            var cts = _currentRequestCts;
            if (cts != null)
            {
                cts.Cancel();
                await Task.CompletedTask;
                Logger.Debug("CancelRequestAsync: Request cancellation signaled");
            }
            else
            {
                Logger.Debug("CancelRequestAsync: No request in flight, idempotent");
            }
        }

        /// <summary>
        /// Retries the last user message by replacing the trailing failed assistant
        /// message. Finds the last user message in history and re-sends it through
        /// the shared streaming flow.
        /// </summary>
        public async Task RetryMessageAsync(CancellationToken cancellationToken)
        {
            var lastUserIndex = -1;

            // Find the last user message in history
            for (int i = _state.ConversationHistory.Count - 1; i >= 0; i--)
            {
                if (_state.ConversationHistory[i].Role == ChatMessageRole.User)
                {
                    lastUserIndex = i;
                    break;
                }
            }

            if (lastUserIndex == -1)
            {
                Logger.Warn("RetryMessageAsync: No user message found in history");
                return;
            }

            var lastUserMessage = _state.ConversationHistory[lastUserIndex].Content;

            var request = new ChatRequest
            {
                SessionId = Guid.Parse(_state.SessionId),
                Message = lastUserMessage
            };

            // The index right after the last user message is where the previous assistant reply
            // sits, if any.
            await ExecuteStreamingRequestAsync(request, cancellationToken, lastUserIndex + 1, "RetryMessageAsync", ResourceMessages.ViewModel_RetryUnexpectedError);
        }

        /// <summary>
        /// Removes an assistant message at the specified index if it exists and is indeed an assistant message.
        /// Used for retry to replace the trailing failed assistant message.
        /// </summary>
        private void ReplaceAssistantMessageAt(int index)
        {
            // Removes only when that slot holds an assistant message, so a retry after a failure
            // that added no reply removes nothing.
            if (index < _state.ConversationHistory.Count &&
                _state.ConversationHistory[index].Role == ChatMessageRole.Assistant)
            {
                _state.ConversationHistory.RemoveAt(index);
            }
        }

        #endregion

        /// <summary>
        /// Used when no provider is injected: both acknowledgments count as already accepted.
        /// </summary>
        private sealed class DefaultAcknowledgmentSettingsProvider : IAcknowledgmentSettingsProvider
        {
            public static readonly DefaultAcknowledgmentSettingsProvider Instance =
                new DefaultAcknowledgmentSettingsProvider();

            public bool AcknowledgmentAccepted => true;

            public bool FirstMessageCautionAccepted => true;
        }
    }
}
