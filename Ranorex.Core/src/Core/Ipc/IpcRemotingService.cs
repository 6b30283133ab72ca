using System;
using System.Buffers;
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Runtime.InteropServices;

using Ranorex.Core.Injection.Pipes;
using Ranorex.Libs;
using MessagePack;
using MessagePack.Formatters;
using MessagePack.Resolvers;

using NLog;

using IPingable = Ranorex.Core.IpcRemotingService.IPingable;

namespace Ranorex.Core.Ipc
{
    public static class IpcRemotingService
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <remarks>
        /// Starts a detached server for the stateless <typeparamref name="S"/> contract. The
        /// contract must expose an argument-less constructor; the host instantiates it after resolving
        /// <paramref name="channelName"/> (including any election the contract's constructor performs),
        /// so the contract must not hold per-client state. Registering an already-registered channel
        /// name is idempotent within a process — the contract's constructor and pipe are not created a
        /// second time and the call is a no-op.
        /// </remarks>
        public static void Register<S>(string channelName)
            where S : IPingable
        {
            Register<S>(channelName, global: false);
        }

        /// <remarks>
        /// Starts a detached server for the stateless <typeparamref name="S"/> contract. The contract
        /// must expose an argument-less constructor; the host instantiates it after resolving
        /// <paramref name="channelName"/> under the requested scope (including any election the
        /// contract's constructor performs), so the contract must not hold per-client state.
        /// Registering an already-registered channel name is idempotent within a process — the
        /// contract's constructor and pipe are not created a second time and the call is a no-op.
        /// <para>
        /// <paramref name="global"/> controls the scope of the channel name:
        /// <list type="bullet">
        /// <item><description><c>false</c> (default) — the channel name is suffixed with
        /// <c>_S&lt;SessionId&gt;</c>, so the channel is unique to this process's session.
        /// Use this for contracts registered from inside a guest application process that already
        /// knows which session it lives in.</description></item>
        /// <item><description><c>true</c> — the channel name is part of the global namespace shared by
        /// all sessions on the machine. Use this for host-level contracts (e.g. a host launcher)
        /// registered from a Core / Apex process that supports concurrent sessions on the same host —
        /// session-suffixing would partition the channel per session and prevent cross-session
        /// discovery.</description></item>
        /// </list>
        /// In both cases the version prefix (see <see cref="GetVersionSpecificChannelName"/>) is
        /// applied, so contracts from different Ranorex versions never intersect.
        /// </para>
        /// </remarks>
        public static void Register<S>(string channelName, bool global)
            where S : IPingable
        {
            if (string.IsNullOrEmpty(channelName))
            {
                throw new ArgumentException("'channelName' must not be null or empty.");
            }

            string resolvedName = GetVersionSpecificChannelName(channelName, global);
            logger.Info($"Register<{typeof(S).Name}>: resolved pipe name '{resolvedName}' (from channelName='{channelName}', global={global}).");

            lock (ServersLock)
            {
                if (Servers.ContainsKey(resolvedName))
                {
                    logger.Info($"Register<{typeof(S).Name}>: '{resolvedName}' already registered in this process, skipping.");
                    return;
                }

                object instance = Activator.CreateInstance(typeof(S));
                var host = new NamedPipeServerHost(resolvedName, instance, typeof(S));
                host.Start();
                Servers[resolvedName] = host;
                logger.Info($"Register<{typeof(S).Name}>: now listening on '{resolvedName}'.");
            }
        }

        // Keyed by resolved pipe name.
        private static readonly Dictionary<string, NamedPipeServerHost> Servers = new Dictionary<string, NamedPipeServerHost>(StringComparer.OrdinalIgnoreCase);
        private static readonly object ServersLock = new object();

        /// <remarks>
        /// Registers a live object under its own <paramref name="channelName"/>, alongside any
        /// singleton contracts hosted via <see cref="Register{S}(string)"/>. Clients connect
        /// via <see cref="GetClientInterface{T}(string, string)"/>. Same idempotency rules as
        /// <see cref="Register{S}(string)"/> apply.
        /// <para>
        /// The channel name always gets the version prefix and the session suffix, so the
        /// instance is only reachable from within the current session.
        /// </para>
        /// </remarks>
        public static void RegisterInstance<T>(string channelName, string instanceName, T instance)
            where T : MarshalByRefObject, IPingable
        {
            if (string.IsNullOrEmpty(channelName))
            {
                throw new ArgumentException("'channelName' must not be null or empty.");
            }

            if (string.IsNullOrEmpty(instanceName))
            {
                throw new ArgumentException("'instanceName' must not be null or empty.");
            }

            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }

            // Instances are always session-scoped; channels that must be visible cross-session
            // go through Register<S>(channelName, global: true) instead.
            string resolvedName = GetVersionSpecificChannelName(channelName, global: false);

            lock (ServersLock)
            {
                if (Servers.ContainsKey(resolvedName))
                {
                    return;
                }

                var host = new NamedPipeServerHost(resolvedName, instance, typeof(T));
                host.Start();
                Servers[resolvedName] = host;
            }
        }

        public static T GetClientInterface<T>(
            string serverChannelName,
            [SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", Justification = "Argument is string type name, not member name.")] string implTypeName)
            where T : IPingable
        {
            return GetClientInterface<T>(serverChannelName, implTypeName, global: false);
        }

        public static T GetClientInterface<T>(
            string serverChannelName,
            [SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", Justification = "Argument is string type name, not member name.")] string implTypeName,
            bool global)
            where T : IPingable
        {
            if (string.IsNullOrEmpty(serverChannelName))
            {
                throw new ArgumentException("'serverChannelName' must not be null or empty.");
            }

            string resolvedName = GetVersionSpecificChannelName(serverChannelName, global);
            logger.Debug($"GetClientInterface<{typeof(T).Name}>: connecting to resolved pipe name '{resolvedName}' " +
                         $"(from serverChannelName='{serverChannelName}', global={global}).");

            T proxy = NamedPipeClientProxy<T>.Create(resolvedName);

            try
            {
                proxy.Ping();
            }
            catch (Exception ex)
            {
                logger.Debug($"GetClientInterface<{typeof(T).Name}>: Ping on '{resolvedName}' failed. {ex.GetType().Name}: {ex.Message}");
                throw;
            }

            return proxy;
        }

        /// <summary>
        /// <para>Registers a MessagePack formatter for a user-defined type used as an IPC method
        /// parameter or return type.</para>
        /// <para>Dataflows:</para>
        /// <para>1) Client: serializes the argument via IpcMessagePack.Options (which must include the registered formatter).</para>
        /// <para>2) Server: deserializes the argument via the same IpcMessagePack.Options (same registration required in the server process).</para>
        /// <para>3) Server: serializes the return value via IpcMessagePack.Options (registration required).</para>
        /// <para>4) Client: deserializes the return value via IpcMessagePack.Options (registration required).</para>
        /// </summary>
        /// <param name="formatter">MessagePack formatter used for serialization and deserialization of the user-defined type.</param>
        [CLSCompliant(false)]
        public static void RegisterAdditionalFormatter(IMessagePackFormatter formatter)
        {
            IpcMessagePack.RegisterFormatter(formatter);
        }

        /// <summary>
        /// Determines if the remote end of a proxy obtained via <see cref="GetClientInterface{T}(string, string)"/>
        /// is still reachable. Thin wrapper around <see cref="IPingable.Ping"/> that swallows
        /// <see cref="PipeTransportException"/> and returns <c>false</c> instead of
        /// propagating; any other exception still propagates.
        /// </summary>
        public static bool IsProxyAlive(IPingable proxy)
        {
            try
            {
                proxy.Ping();
                return true;
            }
            catch (PipeTransportException)
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the version-specific channel name used by Register&lt;S&gt;/GetClientInterface&lt;S&gt;.
        /// This keeps channel names unique across Ranorex versions so contracts from different versions
        /// never intersect: a client simply connects to the pipe of its own version, never to a different
        /// version's incompatible contract.
        /// </summary>
        /// <param name="channelName">The plain channel name, e.g. "RanorexAddinServer".</param>
        /// <param name="global">
        /// When <c>true</c>, the channel name is left as-is so the channel is shared by all sessions
        /// on the machine. When <c>false</c>, <c>_S&lt;SessionId&gt;</c> is appended so the channel
        /// is unique to the current process's session.
        /// </param>
        private static string GetVersionSpecificChannelName(string channelName, bool global)
        {
            var result = RanorexEnvironment.FormatVersionName("Rx", 1) + channelName;

            if (!global)
            {
                result += "_S" + Process.GetCurrentProcess().SessionId.ToString();
            }

            return result;
        }
    }
}
