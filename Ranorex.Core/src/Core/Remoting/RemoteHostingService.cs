using System;
using System.Collections.Generic;
using System.Reflection;

namespace Ranorex.Core.Remoting
{
    /// <summary>
    /// Hosts instances of a type for callers that reach them through an <see cref="IpcProxy"/>, one instance per
    /// channel persistence key. The separate host process of the pinned bitness is not in this tree; the instance is
    /// hosted in this process.
    /// </summary>
    internal static class RemoteHostingService
    {
        private static readonly Dictionary<string, IpcProxy> channels = new Dictionary<string, IpcProxy>();

        internal sealed class IpcProxy
        {
            private readonly object instance;

            internal IpcProxy(object instance)
            {
                this.instance = instance;
            }

            public T CallMethod<T>(string methodName, params object[] args)
            {
                var method = instance.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public);
                if (method == null)
                    throw new MissingMethodException(instance.GetType().FullName, methodName);
                try
                {
                    return (T)method.Invoke(instance, args);
                }
                catch (TargetInvocationException ex) when (ex.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                    throw;
                }
            }
        }

        internal static bool IsChannelConnected(TargetCPU targetCPU, string channelPersistenceKey)
        {
            lock (channels)
                return channels.ContainsKey(targetCPU + "/" + channelPersistenceKey);
        }

        internal static IpcProxy CreateHostedInstance(string typeName, TargetCPU targetCPU, string channelPersistenceKey)
        {
            var type = Type.GetType(typeName, true);
            var proxy = new IpcProxy(Activator.CreateInstance(type, true));
            lock (channels)
                channels[targetCPU + "/" + channelPersistenceKey] = proxy;
            return proxy;
        }
    }
}
