using System.Runtime.CompilerServices;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Core.Remote;

namespace Ranorex.Plugin.Mobile.JalvaLor.Controls
{
    /// <summary>
    /// Extensions for working with mobile endpoint information.
    /// </summary>
    internal static class EndpointInfoExtensions
    {
        internal static readonly Readable ConnectionTypeKey = new Readable("ConnectionType");
        internal static readonly Readable PlatformKey = new Readable("Platform");

        /// <summary>
        /// Returns the connection type for an <see cref="IEndpointInfo"/>.
        /// </summary>
        /// <param name="info">The endpoint information.</param>
        /// <returns>The connection type.</returns>
        public static string GetConnectionType(this IEndpointInfo info)
        {
            info.CheckNotNull("info");

            return info.PluginData[ConnectionTypeKey];
        }

        /// <summary>
        /// Returns the platform for an <see cref="IEndpointInfo"/>.
        /// </summary>
        /// <param name="info">The endpoint information.</param>
        /// <returns>The platform.</returns>
        public static string GetPlatform(this IEndpointInfo info)
        {
            info.CheckNotNull("info");

            return info.PluginData[PlatformKey];
        }

        /// <summary>
        /// Sets the connection type for <see cref="MutableEndpointInfo"/>.
        /// </summary>
        /// <param name="info">The mutable endpoint information.</param>
        /// <param name="value">The connection type.</param>
        public static void SetConnectionType(this MutableEndpointInfo info, string value)
        {
            info.CheckNotNull("info");

            info.PluginData[ConnectionTypeKey] = value;
        }

        /// <summary>
        /// Sets the platform type for <see cref="MutableEndpointInfo"/>.
        /// </summary>
        /// <param name="info">The mutable endpoint information.</param>
        /// <param name="value">The platform type.</param>
        public static void SetPlatform(this MutableEndpointInfo info, string value)
        {
            info.CheckNotNull("info");

            info.PluginData[PlatformKey] = value;
        }
    }
}
