using System.Linq;
using System.Net;

namespace Ranorex.Libs {
    /// <summary>
    /// Interface to control all network traffic that is responsible for broadcasting messages to all the ubctrl cluster.
    /// </summary>
    public interface INetBroadcaster {
        /// <summary>
        /// Sends data to all the ubctrl cluster.
        /// </summary>
        /// <param name="data">message that is wanted to be send.</param>
        /// <param name="port">port.</param>
        /// <returns>The number of bytes send.</returns>
        int Send(byte[] data, int port);

        /// <summary>
        /// Receive a answer from any ubctrl - it does not matter which ubctrl that it is (ip, hostname, port).
        /// </summary>
        /// <param name="remoteEndpoint">the answering dongle holding station / rgl</param>
        /// <returns>data that was send</returns>
        byte[] Receive(ref IPEndPoint remoteEndpoint);

        /// <summary>
        /// Closes the connection.
        /// </summary>
        void Close();
    }  //INetBroadcaster
}  //Ranorex.Libs
