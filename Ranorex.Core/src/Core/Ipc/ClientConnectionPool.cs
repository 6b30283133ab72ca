using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.Pipes;
using Ranorex.Core.Injection.Pipes;

namespace Ranorex.Core.Ipc
{
    /// <summary>
    /// Per-pipe-name registry of pooled client connections for the named-pipe transport, so
    /// repeated calls reuse connected streams instead of connecting for every round trip.
    /// </summary>
    internal static class ClientConnectionPools
    {
        private static readonly ConcurrentDictionary<string, ClientConnectionPool> Pools =
            new ConcurrentDictionary<string, ClientConnectionPool>(StringComparer.Ordinal);

        internal static ClientConnectionPool For(string pipeName)
        {
            return Pools.GetOrAdd(pipeName, name => new ClientConnectionPool(name));
        }
    }

    internal sealed class ClientConnectionPool
    {
        private const int MaxIdle = 8;
        private const int ConnectTimeoutMs = 5000;

        private readonly string pipeName;
        private readonly object gate = new object();
        private readonly Stack<NamedPipeClientStream> idle = new Stack<NamedPipeClientStream>();

        internal ClientConnectionPool(string pipeName)
        {
            this.pipeName = pipeName;
        }

        /// <summary>
        /// Pops an idle connected stream, or <c>null</c> when the caller must connect.
        /// </summary>
        internal NamedPipeClientStream Rent()
        {
            lock (gate)
            {
                return idle.Count > 0 ? idle.Pop() : null;
            }
        }

        /// <summary>
        /// Opens a new <see cref="PipeOptions.Asynchronous"/> client stream and connects it. A
        /// connect timeout surfaces as <see cref="PipeTransportException"/>.
        /// </summary>
        internal NamedPipeClientStream CreateAndConnect()
        {
            var stream = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut, PipeOptions.Asynchronous);

            try
            {
                stream.Connect(ConnectTimeoutMs);
            }
            catch (TimeoutException ex)
            {
                stream.Dispose();

                // Surface it as transport-shaped so callers see PipeTransportException instead of
                // a raw TimeoutException.
                throw new PipeTransportException("Pipe connect timed out for '" + pipeName + "'.", ex);
            }
            catch
            {
                stream.Dispose();
                throw;
            }

            return stream;
        }

        /// <summary>
        /// Keeps a cleanly-released stream for reuse, or disposes it when the pool is full.
        /// Only frame-aligned, call-free streams may pass through here.
        /// </summary>
        internal void Return(NamedPipeClientStream stream)
        {
            if (stream == null)
            {
                return;
            }

            bool kept = false;

            lock (gate)
            {
                if (idle.Count < MaxIdle)
                {
                    idle.Push(stream);
                    kept = true;
                }
            }

            if (!kept)
            {
                Discard(stream);
            }
        }

        /// <summary>
        /// Destroys a stream whose frame state is unknown, ignoring any failure on dispose.
        /// </summary>
        internal static void Discard(NamedPipeClientStream stream)
        {
            if (stream == null)
            {
                return;
            }

            try
            {
                stream.Dispose();
            }
            catch
            {
            }
        }
    }
}
