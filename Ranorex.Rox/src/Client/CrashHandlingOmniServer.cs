/*
 * Wraps an IOmniServer so that when the server process exits, the exit is reported through this
 * object's own OmniServerExited event with a more descriptive message. After that, the wrapped
 * server is replaced by whatever the restart delegate returns. Requests, Start and Stop always go
 * to the current inner server. With the default policy, every request after an exit therefore
 * throws InvalidOperationException carrying the exit message. Failure events are passed through
 * unchanged.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Ranorex.Rox.Shared.Protocol;

namespace Ranorex.Rox.Client
{
    public class CrashHandlingOmniServer : IOmniServer
    {
        /// <summary>
        /// Inner server used after an exit: both request overloads throw with the exit message,
        /// Start throws NotSupportedException and Stop does nothing.
        /// </summary>
        private sealed class CrashedOmniServer : IOmniServer
        {
            /// <summary>
            /// Kept so that every rejected request rebuilds the same prefixed exit message.
            /// </summary>
            private readonly OmniServerExitedEventArgs crashInfo;

            /// <summary>
            /// Both events start as empty delegates and this class never raises them, so handlers
            /// added to them are never called.
            /// </summary>
            public event EventHandler<OmniServerExitedEventArgs> OmniServerExited = delegate { };
            public event EventHandler<OmniServerFailureEventArgs> OmniServerFailure = delegate { };

            public CrashedOmniServer(OmniServerExitedEventArgs crashInfo)
            {
                this.crashInfo = crashInfo;
            }

            public Task<T> SendRequestAsync<T>(string command, Shared.Protocol.Request body)
            {
                throw new InvalidOperationException(TryToGetGoodErrorMessage(crashInfo));
            }

            public Task<T> SendRequestAsync<T>(string command, Shared.Protocol.Request body, CancellationToken cancellation)
            {
                throw new InvalidOperationException(TryToGetGoodErrorMessage(crashInfo));
            }

            public void Start(string solution)
            {
                throw new NotSupportedException();
            }

            public void Stop()
            {
            }
        }

        private readonly Func<OmniServerExitedEventArgs, IOmniServer> restart;
        /// <summary>
        /// Default restart policy: no new process is started, and the inner server becomes one that
        /// rejects every request.
        /// </summary>
        private static readonly Func<OmniServerExitedEventArgs, IOmniServer> DoNotRestartServer = crashInfo => new CrashedOmniServer(crashInfo);

        /// <summary>
        /// Reassigned by HandleOmniServerExited. The constructor subscribes only to the first
        /// server, so events raised by a server returned from restart do not reach this wrapper's
        /// handlers.
        /// </summary>
        private IOmniServer server;

        public CrashHandlingOmniServer(IOmniServer server)
            : this(server, DoNotRestartServer)
        {
        }

        /// <summary>
        /// Handlers are attached here, so the wrapper reacts only to events raised after
        /// construction.
        /// </summary>
        public CrashHandlingOmniServer(IOmniServer server, Func<OmniServerExitedEventArgs, IOmniServer> restart)
        {
            this.server = server;
            this.restart = restart;
            this.server.OmniServerExited += HandleOmniServerExited;
            this.server.OmniServerFailure += HandleOmniServerFailure;
        }

        public event EventHandler<OmniServerExitedEventArgs> OmniServerExited;
        public event EventHandler<OmniServerFailureEventArgs> OmniServerFailure;

        public Task<T> SendRequestAsync<T>(string command, Shared.Protocol.Request body)
        {
            return server.SendRequestAsync<T>(command, body);
        }

        public Task<T> SendRequestAsync<T>(string command, Shared.Protocol.Request body, CancellationToken cancellation)
        {
            return server.SendRequestAsync<T>(command, body, cancellation);
        }

        public void Start(string solution)
        {
            server.Start(solution);
        }

        public void Stop()
        {
            server.Stop();
        }

        private void HandleOmniServerExited(object sender, OmniServerExitedEventArgs e)
        {
            // Subscribers receive the rewritten message rather than the original args. For
            // example, an Error containing "OmniSharp.HostHelpers.Start" arrives with the
            // prerequisites hint in front of it. The sender is still the inner server.
            OmniServerExited?.Invoke(sender, new OmniServerExitedEventArgs(TryToGetGoodErrorMessage(e)));
            // The swap happens after listeners have run, so a listener that sends a request during
            // the event still reaches the exited server. A null result from restart falls back to
            // a server that rejects all requests.
            server = restart(e) ?? new CrashedOmniServer(e);
        }

        private void HandleOmniServerFailure(object sender, OmniServerFailureEventArgs e)
        {
            // Forwarded with the inner server as sender and the same args instance.
            OmniServerFailure?.Invoke(sender, e);
        }

        private static string TryToGetGoodErrorMessage(OmniServerExitedEventArgs args)
        {
            string customStartErrorMessage = args.Error;
            // Error is never null, because OmniServerExitedEventArgs replaces null or whitespace
            // with fixed text. The marker may appear anywhere in the text, in any letter case.
            if (args.Error.IndexOf("OmniSharp.HostHelpers.Start", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                customStartErrorMessage = "Failed to start OmniSharp server. Please ensure all prerequisites (64bit OS; .Net 4.7.2+ and MSBuild installed) are met on this system. Detailed error: " + Environment.NewLine + customStartErrorMessage;
            }
            // The result always starts with the same prefix, followed by either the raw error or
            // the hint, a line break and then the raw error.
            return "OmniSharp server exited unexpectedly: " + customStartErrorMessage;
        }
    }
}
