#pragma warning disable 1591 // XML Comments

using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Ranorex.Core.Injection.Pipes
{
    // ========================================
    // NativePipeObjectConnector - non-.NET way to connect to NativePipeClient
    // ========================================

    /// <summary>
    /// Non-.NET way to connect to NativePipeClient
    /// </summary>
    public static class NativePipeObjectConnector
    {
        /// <summary>
        /// Non-.NET way to connect to NativePipeClient
        /// </summary>
        public static IPipeBackedProxy Connect(int processId, string name, int timeoutMs)
        {
            // Returns null when no server instance answers within timeoutMs; the returned proxy
            // owns the client and disposes it with itself.
            var client = NativePipeClient.TryConnect(processId, timeoutMs);
            return client == null ? null : new PipeBackedProxy(client, name);
        }
    }

    // ========================================
    // NativePipeClient (Plugin side)
    // ========================================

    /// <summary>
    /// Native named pipe client for communicating with injected AppDomains.
    /// Supports auto-reconnection for pipe resilience.
    /// </summary>
    internal sealed class NativePipeClient : IDisposable
    {
        /// <summary>
        /// INVALID_HANDLE_VALUE here means "not connected"; the next command reconnects. Swapped
        /// atomically by CloseCurrentHandleNoLock so Dispose and a failing command never close the
        /// same handle twice.
        /// </summary>
        IntPtr pipeHandle;
        readonly int processId;
        readonly string pipeName;
        /// <summary>
        /// Volatile so Dispose on one thread is seen by a command thread that is not holding
        /// sendLock.
        /// </summary>
        volatile bool isDisposed;

        // Upper bound for the retry interval while connecting, and the wait
        // used when every pipe instance is currently mid-handshake with
        // another client (ERROR_PIPE_BUSY).
        const int ReconnectBusyWaitMs = 200;

        // Held across the entire command send + response receive cycle
        // (not just the write) so concurrent callers can't interleave
        // their length-prefixed frames on a single pipe instance.
        readonly object sendLock = new object();

        NativePipeClient(IntPtr pipeHandle, int processId, string pipeName)
        {
            this.pipeHandle = pipeHandle;
            this.processId = processId;
            this.pipeName = pipeName;
        }

        /// <summary>
        /// Attempt a single synchronous connect, using the full-duplex
        /// GENERIC_READ|GENERIC_WRITE open mode. CreateFile itself never
        /// blocks waiting for a connection (unlike the server-side
        /// ConnectNamedPipe) -- the OS returns an invalid handle with
        /// ERROR_PIPE_BUSY (231) when every listening instance is currently
        /// mid-handshake with a different client.
        /// </summary>
        static IntPtr ConnectOnce(string pipeName)
        {
            return NativePipeInterop.CreateFile(
                pipeName,
                NativePipeInterop.GENERIC_READ | NativePipeInterop.GENERIC_WRITE,
                0, // no sharing
                IntPtr.Zero,
                NativePipeInterop.OPEN_EXISTING,
                0, // synchronous
                IntPtr.Zero);
        }

        /// <summary>
        /// Try to connect, retrying for up to the specified timeout. Each
        /// retry makes a fresh synchronous connect attempt (a new
        /// CreateFile); a transient ERROR_PIPE_BUSY during a concurrent
        /// handshake is simply retried after a short back-off.
        /// </summary>
        internal static NativePipeClient TryConnect(int processId, int timeoutMs)
        {
            // Pipe name is per target process, so each process gets its own server.
            var pipeName = "\\\\.\\pipe\\" + NativePipeServer.PipeNamePrefix + processId;
            PipeDiag.Log("CLIENT TryConnect: begin, pipeName=" + pipeName
                         + ", timeoutMs=" + timeoutMs);

            // elapsed counts only the sleeps, not the time spent inside CreateFile, so the real
            // wait can exceed timeoutMs.
            var elapsed = 0;
            const int startRetryIntervalMs = 50;
            var retryIntervalMs = startRetryIntervalMs;

            // Logged only when the error code changes, so a server that stays absent does not
            // flood the log on every retry.
            int lastError = 0;
            int lastErrorReportedAt = 0;
            // A timeoutMs of zero or less makes no attempt at all and returns null.
            while (elapsed < timeoutMs)
            {
                var handle = ConnectOnce(pipeName);
                if (handle != NativePipeInterop.INVALID_HANDLE_VALUE)
                {
                    PipeDiag.Log("CLIENT TryConnect: CONNECTED to " + pipeName
                                 + " after " + elapsed + "ms");
                    return new NativePipeClient(handle, processId, pipeName);
                }

                var err = Marshal.GetLastWin32Error();
                lastError = err;
                if (err != lastErrorReportedAt)
                {
                    PipeDiag.Log("CLIENT TryConnect: CreateFile failed, win32Error=" + err
                                 + " at elapsed=" + elapsed + "ms for " + pipeName);
                    lastErrorReportedAt = err;
                }

                // Intervals run 50, 100, 150, 200, 200, ...; with timeoutMs 1000 the sleeps total
                // 50+100+150+200+200+200+200 = 1100 before giving up.
                Thread.Sleep(retryIntervalMs);
                elapsed += retryIntervalMs;

                // Gradually slow down retries: 50, 100, 150, ... up to
                // ReconnectBusyWaitMs. Once at the maximum, the remaining
                // retries all use the same interval.
                if (retryIntervalMs < ReconnectBusyWaitMs)
                {
                    retryIntervalMs += startRetryIntervalMs;
                }
            }

            PipeDiag.Log("CLIENT TryConnect: TIMED OUT after " + elapsed + "ms, lastWin32Error=" + lastError
                         + " for " + pipeName);
            return null;
        }

        internal string SendCommand(string method, params string[] args)
        {
            if (isDisposed) throw new PipeTransportException("Pipe already disposed for process " + processId, null);

            var message = method;
            if (args != null && args.Length > 0)
            {
                // Arguments are NUL-separated, so no argument may itself contain '\0' or it splits
                // into two on the server.
                message = method + "\0" + string.Join("\0", args);
            }

            var success = false;
            lock (sendLock)
            {
                try
                {
                    var handle = EnsureConnectedNoLock();

                    if (!PipeMessageFraming.WriteMessage(handle, message))
                        throw new PipeTransportException("Failed to write to pipe for process " + processId, null);

                    // Replies larger than 64 MiB are treated as a read failure.
                    var response = PipeMessageFraming.ReadMessageAsString(handle, 64 * 1024 * 1024);
                    if (response == null)
                        throw new PipeTransportException("Failed to read from pipe for process " + processId, null);

                    success = true;
                    return response;
                }
                finally
                {
                    // Any exception, including one from EnsureConnectedNoLock, lands here; closing
                    // an already invalid handle is a no-op.
                    if (!success)
                    {
                        // A transport failure mid-command almost certainly
                        // means the pipe is no longer in a known-good state
                        // (reconnecting with a leftover partial frame
                        // queued up for this client would desync every
                        // subsequent command's framing instead of
                        // recovering). Drop the handle so the next command
                        // reconnects cleanly.
                        CloseCurrentHandleNoLock();
                    }
                }
            }
        }

        /// <summary>
        /// Must be called with sendLock held. Makes one reconnect attempt per command, not the
        /// timed retry loop of TryConnect.
        /// </summary>
        IntPtr EnsureConnectedNoLock()
        {
            if (isDisposed) throw new PipeTransportException("Pipe already disposed for process " + processId, null);

            var current = pipeHandle;
            if (current != NativePipeInterop.INVALID_HANDLE_VALUE)
                return current;

            var handle = ConnectOnce(pipeName);
            if (handle == NativePipeInterop.INVALID_HANDLE_VALUE)
            {
                // The busy check must read the error straight after the failed CreateFile, before
                // any other Win32 call overwrites it.
                if (Marshal.GetLastWin32Error() == NativePipeInterop.ERROR_PIPE_BUSY
                    && NativePipeInterop.WaitNamedPipe(pipeName, ReconnectBusyWaitMs))
                {
                    handle = ConnectOnce(pipeName);
                }
            }

            if (handle == NativePipeInterop.INVALID_HANDLE_VALUE)
            {
                // If WaitNamedPipe ran, this is its error or the second CreateFile's, not the
                // first one's.
                var err = Marshal.GetLastWin32Error();
                PipeDiag.Log("CLIENT reconnect FAILED, win32Error=" + err + " for " + pipeName);
                throw new PipeTransportException("Failed to reconnect pipe for process " + processId
                                                 + " (win32 error " + err + ")", null);
            }

            pipeHandle = handle;

            // Double-check: Dispose may have run on another thread while
            // we were blocked in the connect call above. If so, don't
            // hand a freshly-connected handle back to a caller that no
            // one will ever release afterward.
            if (isDisposed)
            {
                CloseCurrentHandleNoLock();
                throw new PipeTransportException("Pipe already disposed for process " + processId, null);
            }

            PipeDiag.Log("CLIENT reconnected to " + pipeName);
            return handle;
        }

        void CloseCurrentHandleNoLock()
        {
            // Runs without sendLock from Dispose, so the exchange makes the swap and close happen
            // once even if a command fails at the same time.
            var handle = Interlocked.Exchange(ref pipeHandle, NativePipeInterop.INVALID_HANDLE_VALUE);
            if (handle != NativePipeInterop.INVALID_HANDLE_VALUE)
            {
                NativePipeInterop.CloseHandle(handle);
            }
        }

        /// <summary>
        /// Throws a reconstructed or generic exception if the response is
        /// not an "OK[\0&lt;payload&gt;]" response.
        /// </summary>
        internal void EnsureOk(string response)
        {
            if (response == null)
                throw new PipeTransportException("Null response from pipe", null);
            // Error replies carry the remote exception text after "ERROR\0"; it is passed as both
            // arguments to the reconstructor.
            if (response.StartsWith("ERROR\0"))
            {
                var exMessage = response.Substring("ERROR\0".Length);
                throw RemoteExceptionReconstructor.Reconstruct(exMessage, exMessage);
            }
            // Any reply beginning with "OK" passes, including one with no NUL after it.
            if (!response.StartsWith("OK"))
                throw new PipeTransportException("Unexpected response: " + response, null);
        }

        /// <summary>
        /// Verifies the response is OK and, if the response carries a
        /// trailing "OK\0&lt;payload&gt;" payload, returns it. Returns null
        /// when there is no payload.
        /// </summary>
        internal string GetOkPayload(string response)
        {
            EnsureOk(response);
            // Skips the three characters "OK\0"; a bare "OK" yields null, while "OK\0" followed by
            // an empty payload also yields null.
            return response.Length > 3 ? response.Substring(3) : null;
        }

        public void Dispose()
        {
            // Set before closing so a concurrent reconnect sees it in its post-connect check and
            // closes the new handle.
            isDisposed = true;

            // Any command still in flight sees isDisposed or a closed
            // handle and fails with a transport error.
            CloseCurrentHandleNoLock();
        }
    }
}
