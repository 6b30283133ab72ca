/*
 * Drives the assistant's chat end to end without its UI. JSON commands enter a MessageHandler with
 * SendMessage and ClearChat handlers registered; these call a ChatbotViewModel, whose service
 * talks over HttpClient to a local RexAssistantProxy server. PageActions records every action the
 * view model sends back and returns them by action name. Each test gets a fresh server, client and
 * recorder. One test uses a fixed credential and checks answers, streaming, history and clearing;
 * the other uses a trial source without a cached token and checks that the refused activation ends
 * in an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using RexAssistant.Core.Interop;
using RexAssistant.Core.Interop.CommandHandlers;
using RexAssistant.Core.Services;
using RexAssistant.Core.Services.Trial;
using RexAssistantProxyStandIn;
using Xunit;

namespace RexAssistant.Core.Tests
{
    /// <summary>
    /// The assistant's chat as its panel joins it (the panel itself is WPF with a WebView2 page, which does not run
    /// here): the page's commands go through the message handler to the chat view model, whose client talks to the
    /// proxy stand-in; the actions the view model sends back to the page are recorded.
    /// </summary>
    public class ChatTests : IDisposable
    {
        private const string Credential = "SUB-4711-AB12";
        /// <summary>
        /// The same Credential constant is later handed to LicensedSession, so the licence header
        /// the client sends equals the value the server was built with.
        /// </summary>
        private readonly RexAssistantProxy server = new RexAssistantProxy(50, Credential);
        private readonly HttpClient http;
        private readonly PageActions page = new PageActions();

        public ChatTests()
        {
            // Relative request paths from the services resolve against the server's URL.
            http = new HttpClient { BaseAddress = server.Url };
        }

        public void Dispose()
        {
            http.Dispose();
            server.Dispose();
        }

        [Fact]
        public async Task SendsMessagesStreamsTheAnswersAndClearsTheSession()
        {
            // a licensed session: the header is the credential the licence engine hands out behind its check
            var state = new ChatSessionState();
            var viewModel = new ChatbotViewModel(new EllaRaProxyService(new LicensedSession(Credential), http), page, state,
                new RegistryThemeProvider(), new RanorexLocaleProvider(), new SessionContext());
            var handler = Page(viewModel);

            await handler.OnWebMessageReceivedAsync("{\"command\":\"SendMessage\",\"payload\":{\"text\":\"How do I record a test?\"}}");
            await handler.OnWebMessageReceivedAsync("{\"command\":\"SendMessage\",\"payload\":{\"text\":\"How do I record a click?\"}}");

            var answers = page.Payloads("MessageReceived").Select(p => (string)p["message"]["content"]).ToList();
            Assert.Equal(2, answers.Count);
            Assert.Equal("You wrote 6 words: \"How do I record a test?\". This is the first message of this session.", answers[0]);
            // The shared words are the second message's words that also appear in the first,
            // lower-cased and in order. "click" and "test" differ, which leaves how, do, i,
            // record, a.
            Assert.Equal("You wrote 6 words: \"How do I record a click?\". It is message 2 of this session; your previous message " +
                "was \"How do I record a test?\", sharing how, do, i, record, a.", answers[1]);
            // the page saw the answer grow chunk by chunk, then its usage
            Assert.Equal(answers[1], (string)page.Payloads("MessageChunk").Last()["content"]);
            // The last metadata action carries the token usage reported after the second answer.
            Assert.True((long)page.Payloads("MessageMetadata").Last()["tokenUsage"]["tokensUsedToday"] > 0);
            // Two user messages plus their two answers make 4 entries.
            Assert.Equal(4, state.ConversationHistory.Count);

            var sessionId = Guid.Parse(state.SessionId);
            // The server keeps messages per session id, so this confirms both texts reached it
            // under the view model's session.
            Assert.Equal(new[] { "How do I record a test?", "How do I record a click?" }, server.SessionMessages(sessionId));

            await handler.OnWebMessageReceivedAsync("{\"command\":\"ClearChat\"}");
            Assert.Empty(state.ConversationHistory);
            // Exactly one SessionIdChanged action is sent, and it carries the id the state holds
            // after clearing.
            Assert.Equal(state.SessionId, (string)page.Payloads("SessionIdChanged").Single()["sessionId"]);
            // The server's copy of the old session may be cleared later than the handler returns,
            // so this polls up to 50 times at 100 ms each.
            for (int i = 0; i < 50 && server.SessionMessages(sessionId).Count > 0; i++)
                await Task.Delay(100);
            Assert.Empty(server.SessionMessages(sessionId));
            Assert.Empty(page.Payloads("Error"));
        }

        [Fact]
        public async Task OnTrialWithoutTokenTheRefusedActivationStopsTheMessage()
        {
            // on an active trial with no cached token the client must activate first; the server refuses
            var source = new TrialLicenseSource();
            // The registry key gets a fresh GUID, so runs never share a cached trial token.
            var trialTokens = new TrialTokenService(source, new RegistryTrialTokenStore(@"SOFTWARE\RexAssistantTests\" + Guid.NewGuid().ToString("N")),
                new TrialActivationClient(http));
            var licenseProvider = new RanorexLicenseProvider(source, trialTokens);
            var state = new ChatSessionState();
            var viewModel = new ChatbotViewModel(new EllaRaProxyService(licenseProvider, http), page, state,
                new RegistryThemeProvider(), new RanorexLocaleProvider(), new SessionContext(), licenseProvider, null, trialTokens);

            await Page(viewModel).OnWebMessageReceivedAsync("{\"command\":\"SendMessage\",\"payload\":{\"text\":\"Hello\"}}");

            var error = page.Payloads("Error").Single();
            Assert.Equal("SERVICE_UNAVAILABLE", (string)error["errorCode"]);
            Assert.Empty(page.Payloads("MessageReceived"));
            // The failed activation leaves no token in the cache.
            Assert.Null(trialTokens.GetCachedToken());
            // no chat request reached the server
            Assert.Empty(server.SessionMessages(Guid.Parse(state.SessionId)));
            // No request was refused, so the client never sent a chat request with a missing or
            // wrong credential; it stopped right after the activation failed.
            Assert.Equal(0, server.RefusedRequests);
        }

        /// <summary>
        /// Builds the page-side entry point. Only SendMessage and ClearChat are registered, so
        /// these are the only commands the tests can send.
        /// </summary>
        private MessageHandler Page(ChatbotViewModel viewModel)
        {
            var handler = new MessageHandler(page);
            handler.RegisterHandler("SendMessage", new SendMessageHandler(page, viewModel));
            handler.RegisterHandler("ClearChat", new ClearChatHandler(page, viewModel));
            return handler;
        }

        /// <summary>The web page's side: records the actions sent to it.</summary>
        private sealed class PageActions : IActionDispatcher
        {
            private readonly List<InteropMessage> actions = new List<InteropMessage>();

            /// <summary>
            /// Takes the lock because actions may be recorded from other threads during streaming.
            /// Each payload is converted to a JObject so anonymous payloads can be indexed by name.
            /// </summary>
            public IList<JObject> Payloads(string action)
            {
                lock (actions)
                    return actions.Where(a => a.Action == action).Select(a => JObject.FromObject(a.Payload)).ToList();
            }

            public Task SendActionAsync(InteropMessage action)
            {
                lock (actions)
                    actions.Add(action);
                return Task.CompletedTask;
            }

            /// <summary>
            /// Records an "Error" action whose payload holds errorCode, message and context; the
            /// tests read errorCode from it.
            /// </summary>
            public Task SendErrorAsync(string errorCode, string errorMessage, string context = null)
            {
                return SendActionAsync(new InteropMessage { Action = "Error", Payload = new { errorCode, message = errorMessage, context } });
            }

            public Task SafeSendErrorAsync(string errorCode, string errorMessage)
            {
                return SendErrorAsync(errorCode, errorMessage);
            }
        }

        /// <summary>
        /// A credential provider that always reports the licence as supported, returns the fixed
        /// credential as the proxy header, and gives no failure reason.
        /// </summary>
        private sealed class LicensedSession : ILicenseCredentialProvider
        {
            private readonly string credential;

            public LicensedSession(string credential)
            {
                this.credential = credential;
            }

            public bool IsSupportedForCurrentLicense() => true;

            public string GetProxyLicenseHeader() => credential;

            public string GetLicenseFailReason() => null;
        }

        /// <summary>A machine in the fifth day of a 14-day trial, no licence credential.</summary>
        private sealed class TrialLicenseSource : IRanorexLicenseSource
        {
            public string GetProxyLicenseCredential() => null;

            public bool IsSelfHostedLicenseMissingOriginalKey() => false;

            /// <summary>
            /// The trial began 4 days ago and ends 10 days from now, which puts the machine in the
            /// fifth of 14 days.
            /// </summary>
            public TrialInfo GetTrialState() =>
                new TrialInfo(DateTime.UtcNow.AddDays(-4), DateTime.UtcNow.AddDays(10), 10, false, false);

            public string GetMachineFingerprintHash() => "5E884898DA28047151D0E56F8DC6292773603D0D6AABBDD62A11EF721D1542D8";

            public string GetProductVersion() => "1.0.0.0";
        }
    }
}
