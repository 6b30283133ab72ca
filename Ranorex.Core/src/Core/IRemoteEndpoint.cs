using System.Threading.Tasks;

namespace Ranorex.Core
{
    /// <summary>
    /// Interface of a client instance.
    /// </summary>
    public interface IRemoteEndpoint
    {
        /// <summary>
        /// Gets the display name.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Gets the display text.
        /// </summary>
        string DisplayText { get; }

        /// <summary>
        /// Gets a value indicating whether the remote client was disconnected.
        /// </summary>
        bool Disconnected { get; }

        /// <summary>
        /// Connects to this remote point.
        /// </summary>
        Task ConnectAsync();

        /// <summary>
        /// Makes this remote point the current host.
        /// </summary>
        Task MakeCurrentHostAsync();

        /// <summary>
        /// Activates the config file of the remote point.
        /// </summary>
        /// <param name="config">Config file.</param>
        void ActivateConfig(string config);
    }
}
