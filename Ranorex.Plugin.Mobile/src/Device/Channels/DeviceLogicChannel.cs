/*
 * Talks to the device service by turning each operation into a named XML-RPC method call, sent
 * through the injected protocol channel with the default timeout, and converting the response with
 * XmlRpcSerializer. Failures reported by the protocol channel are raised again as this channel's
 * FailureEvent, using the exception's message. Remote-call events are forwarded only once Connect
 * has subscribed to them. Dispose releases the protocol channel and marks the object disposed.
 * Subclasses can override the virtual query methods, the remote-call handler and Dispose.
 */
using System;
using System.Collections.Generic;
using NLog;
using Ranorex.Core.Remoting;
using Ranorex.Libs;
using Ranorex.Plugin.Mobile.Discovery;
using Ranorex.Plugin.Mobile.XmlRpc;

namespace Ranorex.Plugin.Mobile.Device.Channels
{
    internal class DeviceLogicChannel : IDeviceLogicChannel
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private readonly IProtocolChannel protocolChannel;

        /// <summary>
        /// Both events start with an empty handler, so they can be raised without a null check even
        /// when nobody has subscribed.
        /// </summary>
        public event EventHandler<RemoteCallEventArgs> RemoteCallEvent = delegate { };
        public event EventHandler<FailureEventArgs> FailureEvent = delegate { };

        public DeviceLogicChannel(IProtocolChannel protocolChannel)
        {
            if (protocolChannel == null)
                throw new ArgumentNullException(nameof(protocolChannel));
            this.protocolChannel = protocolChannel;

            // This subscription lasts as long as the protocol channel does; only the exception is
            // passed on, and its Message becomes the event message.
            this.protocolChannel.FailureEvent += delegate (object s, FailureEventArgs e)
            {
                RaiseFailureEvent(e.Exc);
            };
        }   

        #region IDeviceLogicChannel

        public bool IsDisposed { get; private set; }

        public void Connect(TimeSpan timeout)
        {
            // Remote call events are not published during connect, since the platform calls internal services which publish events.
            protocolChannel.RemoteCallEvent -= HandleProtocolChannelRemoteCallEvent;
            protocolChannel.Connect(timeout);
            // Removing before adding keeps exactly one subscription even when Connect runs more
            // than once, because removing a handler that is not attached does nothing.
            protocolChannel.RemoteCallEvent += HandleProtocolChannelRemoteCallEvent;
        }

        public virtual string GetActiveApplication()
        {
            var request = MethodCallFactory.CreateMethodCall("GetActiveApp");
            var result = protocolChannel.Call(request, XmlRpcProtocolChannel.DefaultTimeout);
            return XmlRpcSerializer.GetStringParam(result);
        }

        public virtual List<AppInformation> GetInstalledAppsList()
        {
            var request = MethodCallFactory.CreateMethodCall("GetAppList");
            var result = protocolChannel.Call(request, XmlRpcProtocolChannel.DefaultTimeout);

            // Each element of the response array is turned into an AppInformation by
            // ToAppInformation, keeping the response order.
            var appStructs = XmlRpcSerializer.ExtractResponseArray(result);
            var appInformation = new List<AppInformation>();

            foreach (var appInfoStruct in appStructs)
            {
                var info = ToAppInformation(appInfoStruct);
                appInformation.Add(info);
            }

            return appInformation;
        }

        public TimeSpan StartApplication(AppInformation app, bool resetInitialState, string url)
        {
            var request = MethodCallFactory.CreateMethodCall("StartApplication", app.PlatformName, resetInitialState, url);
            // The call itself sits outside the try, so transport errors propagate; only reading
            // the result is guarded.
            var result = protocolChannel.Call(request, XmlRpcProtocolChannel.DefaultTimeout);
            try
            {
                // The first parameter is read as milliseconds and must be an int: 1500 gives 1.5
                // seconds, while a missing or null value gives TimeSpan.Zero, and a failing cast
                // is logged before Zero is returned.
                if ((result.Parameters.Length > 0) && (result.Parameters[0].Value.Item != null))
                    return TimeSpan.FromMilliseconds((int)result.Parameters[0].Value.Item);
            }
            catch (Exception exc)
            {
                logger.Warn(exc, "Failed to calculate start application correction time span");
            }
            return TimeSpan.Zero;
        }

        public Core.Remoting.Platform RetrievePlatformInformation()
        {
            try
            {
                // Any failure, including a transport error, is logged as a warning and turned into
                // a null result, so callers must check for null.
                return GetPlatformInformationInternal();
            }
            catch (Exception exc)
            {
                logger.Warn(() => "Failed to retrieve platform information from device. " + exc);
                return null;
            }
        }

        public List<string> GetLogOutput()
        {
            try
            {
                var request = MethodCallFactory.CreateMethodCall("GetLog");
                var result = protocolChannel.Call(request, XmlRpcProtocolChannel.DefaultTimeout);
                return XmlRpcSerializer.ExtractStringArray(result);
            }
            catch (Exception exc)
            {
                // Every error is rewrapped in a plain Exception whose message contains the full
                // message chain of the original, which stays as the inner exception.
                throw new Exception(string.Format(MobileResources.ErrorRetrieveLogOutput1A, ExceptionHelper.GetExceptionFullMessage(exc)), exc);
            }
        }

        public T InvokeAction<T>(string name, params object[] arguments) where T : class
        {
            try
            {
                // A non-empty arguments array must hold at least two items; only the first two are
                // sent.
                var request = arguments == null || arguments.Length == 0
                    ? MethodCallFactory.CreateMethodCall("InvokeActionEx", name) 
                    : MethodCallFactory.CreateMethodCall("InvokeActionEx", name, arguments[0], arguments[1]);
                var result = protocolChannel.Call(request, XmlRpcProtocolChannel.DefaultTimeout);
                return XmlRpcSerializer.Extract<T>(result);
            }
            catch (Exception exc)
            {
                // Errors from building the request, making the call or extracting the result are
                // all rewrapped with the action name.
                throw new Exception("Failed to invoke action " + name, exc);
            }
        }

        public void CloseApplication(string platformAppName)
        {
            var request = MethodCallFactory.CreateMethodCall("CloseApp", platformAppName);
            var result = protocolChannel.Call(request, XmlRpcProtocolChannel.DefaultTimeout);
            // A fault response is only logged and no exception is raised, so the caller cannot
            // tell from this method that closing failed.
            if (result.ResponseType == MethodResponseType.Fault)
                logger.Warn("Close application RPC method finished as fault");
        }

        #endregion

        #region IDisposable

        ~DeviceLogicChannel()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose is invoked with true from Dispose and with false from Finalize.
        /// </summary>
        /// <param name="disposing">true when called from Dispose.</param>
        protected virtual void Dispose(bool disposing)
        {
            // When called from the finalizer nothing is released; only an explicit Dispose touches
            // the protocol channel.
            if (!disposing)
                return;   // Nothing to do

            try
            {
                protocolChannel.Dispose();
            }
            catch (Exception exc)
            {
                // A failing protocol Dispose is logged and swallowed, and the finally block still
                // marks this channel disposed.
                logger.Warn("Failed to cleanup device channel: " + exc);
            }
            finally
            {
                // Indicate that the channel has been disposed.
                IsDisposed = true;
            }
        }

        #endregion

        protected virtual void HandleProtocolChannelRemoteCallEvent(object sender, RemoteCallEventArgs e)
        {
            // Virtual so a subclass can intercept or filter remote-call events before they are
            // raised with this channel as sender.
            RaiseRemoteCallEvent(e);
        }

        protected void RaiseRemoteCallEvent(RemoteCallEventArgs e)
        {
            RemoteCallEvent(this, e);
        }

        /// <summary>
        /// The name, port, packet name and RxVersionKey entries are read unconditionally, and the
        /// port must be stored as an int. Version code and name are copied only when both are
        /// present, and every property, including those already mapped, is also copied as text into
        /// MetaData.
        /// </summary>
        private static AppInformation ToAppInformation(RpcStruct appInfoStruct)
        {
            var dic = XmlRpcSerializer.ExtractProperties(appInfoStruct);

            string appName = dic[AppInformation.AppNameKey].ToString();
            int appPort = (int)dic[AppInformation.AppPortKey];
            string appPath = dic[AppInformation.PacketNameKey].ToString();
            string rxVersion = dic[AppInformation.RxVersionKey].ToString();

            var appInfo = new AppInformation(appPath, appName, appPort, rxVersion, true, "", "");

            if (dic.ContainsKey(AppInformation.VersionCodeKey) && dic.ContainsKey(AppInformation.VersionNameKey))
            {
                appInfo.AppVersionCode = dic[AppInformation.VersionCodeKey].ToString();
                appInfo.AppVersionName = dic[AppInformation.VersionNameKey].ToString();
            }

            // Add all keys
            foreach (var pair in dic)
                appInfo.MetaData.Add((string)pair.Key, pair.Value.ToString());

            return appInfo;
        }

        /// <summary>
        /// Sends DiscoveryRequest and passes the returned property dictionary to Platform.Create;
        /// exceptions reach RetrievePlatformInformation, which turns them into null.
        /// </summary>
        private Core.Remoting.Platform GetPlatformInformationInternal()
        {
            var request = MethodCallFactory.CreateMethodCall("DiscoveryRequest");
            var result = protocolChannel.Call(request, XmlRpcProtocolChannel.DefaultTimeout);
            var dic = XmlRpcSerializer.ExtractProperties(result);

            return Core.Remoting.Platform.Create(dic);
        }

        private void RaiseFailureEvent(Exception e)
        {
            FailureEvent(this, new FailureEventArgs(e.Message, e));
        }
    }
}
