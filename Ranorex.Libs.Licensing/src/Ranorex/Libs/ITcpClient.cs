using System;
using System.Net.Sockets;

namespace Ranorex.Libs {
    /// <summary>
    /// A interface for a tcp client.
    /// </summary>
    public interface ITcpClient : IDisposable {
        /// <summary>
        /// Begins a asynchronous request to connect to a remote host.
        /// </summary>
        /// <param name="host">The name of the remote host to connect to.</param>
        /// <param name="port">The port number of the remote host to connect to.</param>
        /// <param name="requestCallback">An <see cref="System.AsyncCallback"/> delegate that references the method to invoke when the operation is complete.</param>
        /// <param name="state">A user-defined object containing information about the connect operation. This object is passed to the requestCallback delegate when the operation is complete.</param>
        IAsyncResult BeginConnect(string host, int port, AsyncCallback requestCallback, Object state);

        /// <summary>
        /// Connects the Client to a remote TCP host.
        /// </summary>
        /// <param name="host">The name of the remote host to connect to.</param>
        /// <param name="port">The port number of the remote host to connect to.</param>
        void Connect(string host, int port);

        /// <summary>
        /// Closes the TCP connection.
        /// </summary>
        void Close();

        /// <summary>
        /// Gets the underlying <see cref="System.Net.Sockets.NetworkStream"/>.
        /// </summary>
        NetworkStream GetStream();

        /// <summary>
        /// Disabled the Nagle Algorithm for this tcp client.
        /// Sends data immediately upon calls to the NetworkStream.Write.
        /// </summary>
        bool NoDelay { get; set; }

        /// <summary>
        /// Ends a asynchronous request to connect to a remote host.
        /// </summary>
        void EndConnect(IAsyncResult ar);
    }  //ITcpClient
}  //Ranorex.Libs
