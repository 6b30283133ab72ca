/*
 * Represents one remote object, identified by a handle string, on a NativePipeClient. Each call
 * goes out as a "CallMethod" command. Disposing the proxy asks the server to release the handle
 * and closes the client only if this proxy owns it. The two-argument constructor creates an owning
 * proxy, while nested proxies and proxies from PipeBackedDotNetThingy share a client they do not
 * own.
 */
#pragma warning disable 1591 // XML Comments
using System;

namespace Ranorex.Core.Injection.Pipes
{
    // ========================================
    // PipeBackedProxy (implements IPipeBackedProxy)
    // ========================================

    /// <summary>
    /// Proxy for remote generic objects via native pipe
    /// </summary>
    internal sealed class PipeBackedProxy : IpcRemotingService.IPingable, IPipeBackedProxy, IDisposable
    {
        readonly NativePipeClient client;
        readonly string handle;
        readonly bool ownsClient;

        internal PipeBackedProxy(NativePipeClient client, string handle)
            : this(client, handle, true)
        {
        }

        internal PipeBackedProxy(NativePipeClient client, string handle, bool ownsClient)
        {
            this.client = client;
            this.handle = handle;
            this.ownsClient = ownsClient;
        }

        internal string Handle
        {
            get { return handle; }
        }

        public bool OwnsTransport
        {
            get { return ownsClient; }
        }

        public void Ping()
        {
            CallMethod("Ping");
        }

        public string CallMethod(string methodName, params string[] args)
        {
            // The handle and the method name are placed before the caller's args. SendCommand
            // joins everything with '\0', so CallMethod("Foo", "a") sends
            // "CallMethod\0<handle>\0Foo\0a".
            var callArgs = new string[2 + (args != null ? args.Length : 0)];
            callArgs[0] = handle;
            callArgs[1] = methodName;
            if (args != null)
                Array.Copy(args, 0, callArgs, 2, args.Length);

            var response = client.SendCommand("CallMethod", callArgs);
            return client.GetOkPayload(response);
        }

        /// <summary>
        /// The nested proxy reuses this proxy's client and never owns it, so disposing it does not
        /// close the shared pipe.
        /// </summary>
        public IPipeBackedProxy CreateNestedProxy(string nestedHandle)
        {
            return new PipeBackedProxy(client, nestedHandle, false);
        }

        public void Dispose()
        {
            // This can throw if the client is already disposed or the pipe has failed, which is
            // why every exception is swallowed.
            try
            {
                client.SendCommand("DisposeHandle", this.handle);
            }
            catch
            {
                // Cleanup path: transport/peer failures after explicit test
                // teardown must not surface as spurious post-test exceptions.
            }

            // The owned client is closed only after the DisposeHandle attempt, because that
            // command still needs the open pipe.
            if (ownsClient)
            {
                client.Dispose();
            }
        }
    }
}
