using System;
using Ranorex.Core.Recorder;
using Ranorex.Core.Repository;
using Ranorex.Core.Utils.Threading;

namespace Ranorex.Core.Remoting
{
	/// <summary>
	/// Represents a Ranorex.Core.Recorder.Recorder receiving events from an Ranorex.Core.Remoting.IRemoteEndpoint
	/// </summary>
	public class EndpointRecorderConnector
	{
		private readonly object statusChangedLock = new object();
        /// <summary>
		/// Manages all use EndpointConnector instances.
		/// </summary>
		private static readonly EndpointConnectorCollection allConnectors = new EndpointConnectorCollection();
		private readonly bool addRecordItem;
		private Ranorex.Core.Recorder.Recorder recorder;
        private DelayTask stopRecordingTask = new DelayTask(TimeSpan.Zero);

		/// <summary>
		/// Provides access to all instances of Ranorex.Core.Remoting.EndpointConnector
		/// </summary>
		public static EndpointConnectorCollection AllConnectors 
		{
			get { return allConnectors; }
		}

        /// <summary>
        /// Initializes a new instance of the Ranorex.Core.Remoting.EndpointRecorderConnector class.
        /// </summary>
        /// <param name="recorder">Recorder to send events to.</param>
        /// <param name="endpoint">Endpoint the Recorder should connect to.</param>
        /// <param name="addRecordItem">Record items in <paramref name="recorder"/> as well?</param>
        public EndpointRecorderConnector(Ranorex.Core.Recorder.Recorder recorder, IRemoteEndpoint endpoint, bool addRecordItem)
        {
            if (endpoint == null)
            {
                throw new ArgumentNullException("endpoint");
            }
            
            this.addRecordItem = addRecordItem;
			this.Recorder = recorder; 
			if (this.Recorder != null)
                this.Recorder.DesktopRecordingDisabled = true;
            remoteEndpoint = endpoint;
            RegisterEndpointEvents();

            // Add to managed collection
            allConnectors.Add(this);
        }

		/// <summary>
		/// Ranorex.Core.Recorder.Recorder instance to be notified of record events
		/// </summary>
		public Ranorex.Core.Recorder.Recorder Recorder 
		{
			get
			{
				return recorder;
			}
			set
			{
				recorder = value;

				if (recorder != null)
                {
					recorder.DesktopRecordingDisabled = true;
					RegisterRecorderEvents ();
				}
			}
		}

        /// <summary>
        /// Endpoint to connect to
        /// </summary>
        public IRemoteEndpoint Endpoint
        {
            get { return remoteEndpoint; }
        }

		/// <summary>
		/// Disconnects from the Ranorex.Core.Remoting.IRemoteEndpoint and from the Ranorex.Core.Recorder.Recorder.
		/// </summary>
		public void Dispose()
		{
			// Unregister from Endpoint.
			this.UnregisterEndpointEvents();
			this.UnregisterRecorderEvents();
			if (remoteEndpoint != null)
			{
				remoteEndpoint.EnableEventSynchronization(false);
			}

			// Clear all references
			recorder = null;
			remoteEndpoint = null;

			// Unregister from all connectors
			AllConnectors.Remove (this);
		}

		private void RegisterRecorderEvents()
		{
			if (recorder != null)
			{
				recorder.RecordingStopping += HandleRecorderRecordingStopping;
				recorder.RecordingStarted += this.HandleRecorderRecordingStarted;
                recorder.CaptureMouseMoveChanged += this.HandleCaptureMouseMoveChanged;
			}
		}

        private void HandleCaptureMouseMoveChanged(object sender, EventArgs e)
        {
            remoteEndpoint.EnableMovementCapture(recorder.CaptureMouseMove);
        }

		private void UnregisterRecorderEvents()
		{
			if (recorder != null)
			{
				recorder.RecordingStopping -= HandleRecorderRecordingStopping;
				recorder.RecordingStarted -= this.HandleRecorderRecordingStarted;
                recorder.CaptureMouseMoveChanged -= this.HandleCaptureMouseMoveChanged;
            }
		}

		private void HandleRecorderRecordingStarted(object sender, EventArgs e)
		{
		}

		private void HandleRecorderRecordingStopping(object sender, RecordingStoppedEventArgs e)
		{
			try
			{
				if (remoteEndpoint != null)
					this.Dispose();
				// Unregister from Endpoint to make sure we don't receive record events anymore
			}
			catch (Exception)
			{
			}
		}

		private void RegisterEndpointEvents()
		{
			if (remoteEndpoint != null)
			{
				remoteEndpoint.RecordItemEvent += OnRemoteEndpointRecordItemEvent;
				remoteEndpoint.StatusChangedEvent += this.HandleStatusChangedEvent;
			}
		}

		private void HandleStatusChangedEvent(object sender, EventArgs e)
		{
			lock (statusChangedLock)
			{
                if (this.NoAppRunning())
                {
                    // Allow the ui app to connect to a still running server behind
                    if (remoteEndpoint.IsCrossAppRecordingSupported)
                    {
                        /* Ignore server watchdog timeout and use a more permissive timeout */
                        TimeSpan timeout = RemoteServiceLocator.Service.ConnectTimeout;

                        /* Stop the potential running stopRecordingTask, if the connection was restored */
                        stopRecordingTask.Cancel();

                        stopRecordingTask = new DelayTask(timeout)
                                                {
                                                    Condition = this.NoAppRunning,
                                                    Task = () => recorder.Stop(new Exception(CoreResources.ErrorConnectionLost))
                                                };
                        stopRecordingTask.Start();
                    }
                    else /* No connection after ConnectTimeout, declare recording finished */
                    {
                        recorder.Stop(new Exception(CoreResources.ErrorConnectionLost));
                    }
				}
			}
		}

        private bool NoAppRunning()
        {
            return recorder != null && remoteEndpoint != null && remoteEndpoint.Status <=
                ChannelState.DeviceConnected;
        }

		private void UnregisterEndpointEvents()
		{
            if (remoteEndpoint != null)
            {
                remoteEndpoint.RecordItemEvent -= OnRemoteEndpointRecordItemEvent;
                remoteEndpoint.StatusChangedEvent -= this.HandleStatusChangedEvent;
            }
		}

		private void OnRemoteEndpointRecordItemEvent(object sender, RemoteRecordEventArgs e)
		{
			// Only add record items if recording is active
			if (recorder != null && recorder.RecMode == Ranorex.Core.Recorder.Recorder.RecordingMode.Normal)
			{
                if (e.RecordItem is ElementRecordItem)
                    this.Recorder.CurrentElementImage = CompressedImage.ToImage(((ElementRecordItem)e.RecordItem).HelperScreenshot);

				e.RecordItem.Owner = recorder.RecordTable;
				recorder.AddRecordItem(e.RecordItem);
			}
		}

		private IRemoteEndpoint remoteEndpoint;
    }
}
