using System.Collections.Generic;
using Ranorex.Core.Recorder;

namespace Ranorex.Core.Remoting
{
    /// <summary>
    /// Provides access to all Ranorex.Core.Remoting.EndpointConnector instances.
    /// </summary>
    public class EndpointConnectorCollection : List<EndpointRecorderConnector>
    {
        #region public methods

        /// <summary>
        /// Set the recorder on all connectors in this collection.
        /// </summary>
        /// <param name="recorder">Recorder to use.</param>
        /// <param name="currentRcordItemIndex">Current Recorditem Index while recording into an existing testreport.</param>
        public void SetRecorder(Ranorex.Core.Recorder.Recorder recorder, int currentRcordItemIndex)
        {
            foreach (EndpointRecorderConnector item in this)
            {
                item.Recorder = recorder;
            }
        }

        /// <summary>
        /// Disposes all recorder endpoints.
        /// 
        /// Use this method to dispose any remaining recorder endpoints that might
        /// still exist at the end of the current AppDomain.
        /// </summary>
        public void Dispose()
        {
            // Cleanup all remaining endpoints. Avoid exceptions during enumeration.
            foreach (EndpointRecorderConnector item in new List<EndpointRecorderConnector>(this))
            {
                item.Dispose();
            }

            this.Clear();
        }

        #endregion

        #region private methods

        private bool ContainsConnectorForEndpoint(RemotePlatform platform, RemoteConnectionType rct, string host, int port)
        {
            foreach (EndpointRecorderConnector item in new List<EndpointRecorderConnector>(this))
            {
                if (item.Endpoint.Host.Equals(host, System.StringComparison.InvariantCultureIgnoreCase)
                    && item.Endpoint.Port == port
                    && item.Endpoint.RemoteInfo.Platform.MobilePlatform == platform)
                    return true;
            }

            return false;
        }
        #endregion
    }
}
