using System;
using System.Collections.Generic;

namespace Ranorex.Core.Remoting
{
    /// <summary>
    /// Interface of RemoteEndpoint. A remote service is accessed through communication channel object.
    /// </summary>
    public interface IRemoteEndpoint : IScreenshotSource
    {
        /// <summary>
        /// Weak event handler raise when a recordevent has been triggered.
        /// </summary>
        event EventHandler<RemoteRecordEventArgs> RecordItemEvent;

        /// <summary>
        /// Weak event handler raised after connection to remote host lost.
        /// </summary>
        [Obsolete("Please use the new event Status Changed.")]
        event EventHandler<EventArgs> ConnectionLostEvent;

        /// <summary>
        /// Weak event handler raised after connection status of remote host changed.
        /// </summary>
        event EventHandler<EventArgs> StatusChangedEvent;

        /// <summary>
        /// Is Technology Supports Cross app recording
        /// </summary>
        bool IsCrossAppRecordingSupported { get; }

        /// <summary>
        /// Is synchronizing events
        /// </summary>
        bool IsSynchronizingEvents { get; }

        /// <summary>
        /// The remote platform information
        /// </summary>
        IRemoteEndpointInformation RemoteInfo { get; }

        /// <summary>
        /// The default port.
        /// </summary>
        int DefaultPort { get; }

        /// <summary>
        ///  Host of remote host.
        /// </summary>
        string Host { get; }

        /// <summary>
        ///  Port of remote host.
        /// </summary>
        int Port { get; }

        /// <summary>
        /// List of all Ranorex compatible application once RefreshRanorexCompatibleApps called
        /// </summary>
        IList<AppInformation> RanorexCompatibleApps { get; }

        /// <summary>
        ///  Connection status.
        /// </summary>
        ChannelState Status { get; }

        /// <summary>
        ///  Status of remote host according to connection procedure.
        /// </summary>
        string StatusMessage { get; }

        /// <summary>
        /// The currently runnig app if exists
        /// </summary>
        AppInformation RunningApp { get; }

        /// <summary>Enables/disables event synchronization</summary>
        void EnableEventSynchronization(bool enable);

        /// <summary>
        ///  Disconnect channel and disable all instrumentors.
        /// </summary>
        void DisconnectAndDisable();

        /// <summary>
        ///  Automatically re-establish.
        /// </summary>
        void ReconnectAsync();

        /// <summary>
        /// Reconnect synchronous.
        /// </summary>
        void Reconnect();

        /// <summary>
        /// Returns the element under the current mouse cursor position.
        /// The element is from the device on which the app/browser is running whereas
        /// the cursor position is from the Ranorex Studio host computer.
        ///
        /// This is useful for re-synchronizing the mouse position with the element
        /// under the cursor, e.g. for determining what is hovered over in a web browser.
        /// </summary>
        ElementInfo GetElementInfo();

        /// <summary>Checks whether the server is compatible.
        /// The list of errors is empty when it is compatible.</summary>
        IList<CompatibilityCheckError> CheckCompatibility();

        /// <summary>
        /// Verifying that the WebAgent is running and that the service
        /// on the mobile device works expectedly.
        /// </summary>
        void Synchronize();

        /// <summary>
        /// Deploying a package on a remote session
        /// </summary>
        /// <param name="binaryPackagePath">Application binary package path on the host computer</param>
        /// <param name="appId">Display name of application</param>
        /// <param name="progressChanged">callback method which is executed during the deployment process</param>
        void DeployApplication(
            string binaryPackagePath,
            string appId,
            DeployProcessChangedDelegate progressChanged = null);

        /// <summary>
        /// Enables or disables touch events in playback mode
        /// </summary>
        /// <param name="enable"></param>
        void EnableMovementCapture(bool enable);

        /// <summary>Start application with application info</summary>
        void StartApplication(
            AppInformation appInfo,
            bool resetInitialState = true,
            string url = "");

        /// <summary>Start application with platform application name</summary>
        void StartApplication(
            string platformAppName,
            bool resetInitialState = true);

        /// <summary>Start application with url</summary>
        void StartApplication(
            string platformAppName,
            bool resetInitialState = true,
            string url = "");

        /// <summary>
        /// Update the list of available Ranorex compatible apps
        /// </summary>
        ICollection<AppInformation> RefreshRanorexCompatibleApps(bool NotFetchStartableApp = true);

        /// <summary>Get the live platform info of remote endpoint</summary>
        Platform RetrieveLivePlatformInformation();

        /// <summary>
        /// Waits for the local endpoint to be in a specific state.
        /// </summary>
        void WaitFor(ChannelState state);
    }
}
