using System;
using System.Collections.Generic;
using Ranorex.Core.Remoting;

namespace Ranorex.Plugin.Mobile.Device.Channels
{
    /// <summary>
    /// Interface describes methods which can be used to contact device.
    /// </summary>
    internal interface IDeviceLogicChannel : IDisposable
    {
        /// <summary>
        /// Event will be fired if any error occurs in XmlRpcChannel
        /// </summary>
        event EventHandler<FailureEventArgs> FailureEvent;

        /// <summary>
        /// Will be fired if a RemoteCall got requested/invoked
        /// </summary>
        event EventHandler<RemoteCallEventArgs> RemoteCallEvent;

        /// <summary>
        /// Connects the channel to the underlying service.
        /// </summary>
        /// <param name="timeout">Timeout for the connection process.</param>
        /// <exception cref="RxAggregateException">Can throw exceptions if multiple paths were tried to established the connection.</exception>
        void Connect(TimeSpan timeout);

        /// <summary>
        /// Get currently active Application
        /// </summary>
        string GetActiveApplication();

        /// <summary>
        /// Returns a list of installed Apps
        /// </summary>
        List<AppInformation> GetInstalledAppsList();

        /// <summary>
        /// Start a Mobile application.
        /// </summary>
        /// <param name="app">application information</param>
        /// <param name="resetInitialState">true if the app should be reset</param>
        /// <param name="url">url to be opened on init or null if nothing should be opened</param>
        /// <returns>time span which indincates how long the action took</returns>
        TimeSpan StartApplication(AppInformation app, bool resetInitialState, string url);

        /// <summary>
        /// Get platform information (Use <see cref="DiscoveryClient"/> to discovery platform information).
        /// This is not always possible (f.e Windows OS 7) or it will raise an exception (iOS) to avoid
        /// security warning. Therefore handle exceptions appropriately and use as last resort.
        /// </summary>
        Core.Remoting.Platform RetrievePlatformInformation();

        /// <summary>
        /// Get logging information from service application which is running on the given device.
        /// </summary>
        List<string> GetLogOutput();

        /// <summary>
        /// Invokes an action at the device which is not app specific. (e.g. for retrieving information about the running OS).
        /// </summary>
        /// <typeparam name="T">The action's return type.</typeparam>
        /// <param name="name">Name of the action.</param>
        /// <param name="arguments">Nullable additional arguments for the action.</param>
        /// <returns>Action specific type.</returns>
        /// <exception cref="Exception">Will be raised, if action not found or something was wrong with meta implementation. This is generally not recoverable.</exception>
        T InvokeAction<T>(string name, params object[] arguments)
            where T : class;

        /// <summary>
        /// Close the application and all related resources of the platform.
        /// </summary>
        /// <param name="platformAppName">Path of the application. f.e com.sampleapp, C:\samples\mobile\sampleapp.exe</param>
        void CloseApplication(string platformAppName);
    }
}
