/*
 * Hosts the replay IPC service in the current process under a channel name made of
 * "ReplayIpcService" and the process id, so each process has its own channel. Setup registers the
 * server at most once per process, guarded by a lock. The Try methods log failures as NLog
 * warnings instead of throwing.
 */
using System;
using System.Diagnostics;
using NLog;

namespace Ranorex.Core.Recorder
{
    using Ranorex.Core.Ipc;

    internal static class ReplayIpcServiceHost
    {
        static readonly Logger logger = LogManager.GetCurrentClassLogger();

        static readonly object padlock = new object();
        /// <summary>
        /// Set only after registration returns, so a registration that throws leaves it false and a
        /// later call tries again.
        /// </summary>
        static bool alreadyCreated = false;

        public static void TrySetupReplayIpcService()
        {
            try
            {
                SetupReplayIpcService();
            }
            catch (Exception e)
            {
                logger.Warn(e, "Failed to setup replay service");
            }
        }

        public static void TryStartReplayIpcService()
        {
            try
            {
                // Connects as a client to this process's own channel; a connection failure is
                // logged with the same warning text as setup.
                var repClient = GetReplayClient("ReplayIpcService" + Process.GetCurrentProcess().Id);

            }
            catch (Exception e)
            {
                logger.Warn(e, "Failed to setup replay service");
            }
        }

        public static void SetupReplayIpcService()
        {
            lock (padlock)
            {
                if (alreadyCreated)
                    return;

                int processId = Process.GetCurrentProcess().Id;
                // Registration must use the same channel name that GetReplayClient connects to.
                RegisterReplayService("ReplayIpcService" + processId);

                alreadyCreated = true;
            }
        }


        /// <summary>
        /// Registers the replay service as an IPC remoting service.
        /// </summary>
        static void RegisterReplayService(string channelName)
        {
            IpcTransportSelector.RegisterServer<ReplayIpcService>(channelName);
        }

        /// <summary>
        /// Connects to the replay IPC remoting service and returns a typed proxy.
        /// </summary>
        static IReplayService GetReplayClient(string channelName)
        {
            // The second argument names the service on the channel, matching the registered
            // service type's name.
            return IpcTransportSelector.Connect<IReplayService>(channelName, "ReplayIpcService");
        }
    }
}
