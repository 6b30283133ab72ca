using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using Ranorex.Core.Invoker;
using Ranorex.Libs;

namespace Ranorex.Core
{
    /// <summary>
    /// IPC remoting service.
    /// </summary>
    public class IpcRemotingService
    {
        private static readonly List<Type> RegisteredTypes = new List<Type>();
        private const int TIMEOUT = 2000;

        /// <summary>
        /// Object that can be pinged.
        /// </summary>
        public interface IPingable
        {
            /// <summary>
            /// Ping this instance.
            /// </summary>
            void Ping();
        }

        class MutexCleanup : IDisposable
        {
            readonly Mutex mutex;
            public MutexCleanup(Mutex mutex)
            {
                this.mutex = mutex;
            }
            ~MutexCleanup()
            {
                Dispose(false);
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            private void Dispose(bool disposing)
            {
                try
                {
                    using (this.mutex) {
                        if (this.mutex != null)
                            this.mutex.ReleaseMutex();
                    }
                }
                catch {
                    // ignore exceptions when releasing resources in Exception case
                }
            }
        }

        /// <summary>
        /// Registers a version specific IPC service implementation in server session.
        /// </summary>
        /// <typeparam name="S">The service type.</typeparam>
        /// <param name="channelName">The name of the channel.</param>
        public static void Register<S>(string channelName) where S:IPingable
        {
            Register<S>(channelName, false);
        }

        /// <summary>
        /// Registers a version specific IPC service implementation.
        /// </summary>
        /// <typeparam name="S">The service type.</typeparam>
        /// <param name="channelName">The name of the channel.</param>
        /// <param name="global">If true, a channel name that is not unique to the current session is created.</param>
        public static void Register<S>(string channelName, bool global)
            where S:IPingable
        {
            Register(channelName, global, typeof(S));
        }

        /// <summary>
        /// Registers a version specific IPC service implementation.
        /// </summary>
        /// <param name="channelName">The name of the channel.</param>
        /// <param name="global">If true a global IPC channel will be created.</param>
        /// <param name="type">Must implement the <see cref="T:Ranorex.Core.IpcRemotingService+IPingable"/> interface</param>
        public static void Register(string channelName, bool global, Type type)
        {
            if (string.IsNullOrEmpty(channelName)) {
                throw new ArgumentException("'channelName' must not be null or empty.");
            }

            channelName = GetVersionSpecificChannelName(channelName, global);

            var service = type;
            lock(RegisteredTypes) {
                if (RegisteredTypes.Contains(service)) {
                    return;
                }
                var handle = EnsureSingleServiceRegistered(channelName);
                try {
                    var mutex = new Mutex(false, channelName);
                    using (new MutexCleanup(mutex)) {
                        mutex.WaitOne();

                        RegisterChannel(channelName);
                        RemotingConfiguration.RegisterWellKnownServiceType(service, service.Name, WellKnownObjectMode.Singleton);
                        RegisteredTypes.Add(service);

                        // Keep the mutex locked after the registration, 
                        // so other processes cannot register a different instance
                        GCHandle.Alloc(handle);
                    }
                }
                catch {
                    using (handle) {
                        throw;
                    }
                }
            }
        }
        
        /// <summary>
        /// Registers an instance of an already registered service to a different IPC channel.
        /// </summary>
        /// <typeparam name="T">The service type.</typeparam>
        /// <param name="channelName">The name of the channel.</param>
        /// <param name="instanceName">The name of the instance.</param>
        /// <param name="instance">Instance.</param>
        public static void RegisterInstance<T>(string channelName, string instanceName, T instance) where T:MarshalByRefObject, IPingable
        {
            if (string.IsNullOrEmpty(channelName)) {
                throw new ArgumentException("'channelName' must not be null or empty.");
            }
            if (string.IsNullOrEmpty(instanceName)) {
                throw new ArgumentException("'instanceName' must not be null or empty.");
            }
            if (instance == null) {
                throw new ArgumentNullException("instance");
            }

            channelName = GetVersionSpecificChannelName(channelName, false);

            var mutex = new Mutex(false, channelName);
            using (new MutexCleanup(mutex)) {
                mutex.WaitOne();
                RegisterChannel(channelName);

                RemotingServices.Marshal(instance, instanceName);
            }
        }

        /// <summary>
        /// Gets the proxy of service that is registered under the given channel name and instance 
        /// type name in a client session.
        /// </summary>
        /// <typeparam name="T">Must implement the <see cref="T:Ranorex.Core.IpcRemotingService+IPingable"/> interface.</typeparam>
        /// <param name="serverChannelName">The name of the channel.</param>
        /// <param name="implTypeName">Type of the implementation.</param>
        /// <returns>The client interface.</returns>
        public static T GetClientInterface<T>(string serverChannelName, string implTypeName) where T:IPingable
        {
            return GetClientInterface<T>(serverChannelName, implTypeName, false);
        }

        /// <summary>
        /// Gets the proxy of service that is registered under the given channel name and instance 
        /// type name in a client session.
        /// </summary>
        /// <typeparam name="T">Must implement the <see cref="T:Ranorex.Core.IpcRemotingService+IPingable"/> interface.</typeparam>
        /// <param name="serverChannelName">The name of the channel.</param>
        /// <param name="implTypeName">Type of the implementation.</param>
        /// <param name="global">If true, uses a global channel name that is not unique to the current session.</param>
        /// <returns>The client interface.</returns>
        public static T GetClientInterface<T>(string serverChannelName, string implTypeName, bool global) where T: IPingable
        {
            return (T)GetClientInterface(serverChannelName, implTypeName, global, typeof(T));
        }

        /// <summary>
        /// Gets the proxy of service that is registered under the given channel name and instance 
        /// type name in a client session.
        /// </summary>
        /// <param name="serverChannelName">The name of the channel.</param>
        /// <param name="implTypeName">The name of the type implementing the service.</param>
        /// <param name="global">If true, a global channel name that is not unique to the current session is used.</param>
        /// <param name="type">The type of the service.</param>
        public static IPingable GetClientInterface(string serverChannelName, string implTypeName, bool global, Type type)
        {
            if (string.IsNullOrEmpty(serverChannelName)) {
                throw new ArgumentException("'serverChannelName' must not be null or empty.");
            }

            serverChannelName = GetVersionSpecificChannelName(serverChannelName, global);

            var mutex = new Mutex(false, serverChannelName);
            using (new MutexCleanup(mutex)) {
                mutex.WaitOne();
                RegisterChannel("RanorexIpcClient_" + Process.GetCurrentProcess().Id);

                var interf = (IPingable)Activator.GetObject(type, "ipc://" + serverChannelName + "/" + implTypeName);
                interf.Ping();
                return interf;
            }
        }

        /// <summary>
        /// Determines whether specified IPC proxy is alive.
        /// </summary>
        /// <param name="proxy">The proxy.</param>
        public static bool IsProxyAlive(IPingable proxy)
        {
            try {
                proxy.Ping();
                return true;
            }
            catch (RemotingException) {
                return false;
            }
        }

        /// <summary>
        /// Invokes a remoting proxy method.
        /// </summary>
        /// <returns><c>true</c>, if invoke was successful, <c>false</c> otherwise.</returns>
        /// <param name="call">Call function.</param>
        public static bool TryInvoke(CallFunc call)
        {
            if (call == null) {
                throw new ArgumentNullException("call");
            }

            try {
                call();
                return true;
            }
            catch (RemotingException) {
                return false;
            }
        }

        /// <summary>
        /// Invokes a remoting proxy method.
        /// </summary>
        /// <returns><c>true</c>, if invoke was successful, <c>false</c> otherwise.</returns>
        /// <param name="call">Call function.</param>
        /// <param name="result">Call result.</param>
        public static bool TryInvoke<TRes>(CallFunc<TRes> call, out TRes result)
        {
            if (call == null) {
                throw new ArgumentNullException("call");
            }

            try {
                result = call();
                return true;
            }
            catch (RemotingException) {
                result = default(TRes);
                return false;
            }
        }

        static void RegisterChannel(string name)
        {
            if (ChannelServices.GetChannel(name) == null)
            {
                var ntAccount = ((IdentityReference)new SecurityIdentifier(WellKnownSidType.WorldSid, null)
                    .Translate(typeof(NTAccount))) as NTAccount;
                var properties = new Hashtable { { "name", name }
                    , {"typeFilterLevel", TypeFilterLevel.Full.ToString()}
                    , {"portName", name}
                    , {"authorizedGroup", ntAccount.Value}
                    , {"timeout", TIMEOUT}
                    , {"connectionTimeout", TIMEOUT}
                    , {"exclusiveAddressUse", false}};
                var clientProvider = new BinaryClientFormatterSinkProvider(properties, null);
                var serverProvider = new BinaryServerFormatterSinkProvider(properties, null) { TypeFilterLevel = TypeFilterLevel.Full };
                ChannelServices.RegisterChannel(new IpcChannel(properties, clientProvider, serverProvider), false);
            }
        }

        static string GetVersionSpecificChannelName(string channelName, bool global)
        {
            var versionName = RanorexEnvironment.FormatVersionName("Rx", 1);
            var name = versionName + channelName;
            if (!global)
                name += "_S" + Process.GetCurrentProcess().SessionId;
            return name;
        }

        static MutexCleanup EnsureSingleServiceRegistered(string channelName)
        {
            MutexCleanup result = null;
            try {
                var globalMutex = new Mutex(false, @"Global\Single" + channelName);
                result = new MutexCleanup(globalMutex);
               
                // If a process crashed previously the Mutex is abandoned. We can still use it.                
                try {
                    if (!globalMutex.WaitOne(0))
                        throw new InvalidOperationException("Mutex already owned.");
                }
                catch(AbandonedMutexException)
                { }

                //deny access completely
                 var mutexSecurity = new MutexSecurity();
                mutexSecurity.AddAccessRule(new MutexAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                    MutexRights.FullControl, AccessControlType.Deny));
                globalMutex.SetAccessControl(mutexSecurity);
            }
            catch(Exception)            
            {
                using (result) {
                    throw new InvalidOperationException("A service with channel '" + channelName + "' is already registered.");
                }
            }
            return result;
        }

    }
}
