namespace Ranorex.Plugin.Mobile.Device.Channels
{
    /// <summary>
    /// Interface to create new communication channels
    /// </summary>
    internal interface IChannelFactory
    {
        /// <summary>
        /// Creates a new device communication channel
        /// </summary>
        IDeviceLogicChannel CreateDeviceChannel(Discovery.EndpointInformation info, JalvaLor.ITechnologyLimitationSink limitationSink);

        /// <summary>
        /// Create a new app communication channel
        /// </summary>
        IAppLogicChannel CreateAppChannel(Discovery.EndpointInformation info, Core.Remoting.AppInformation appInfo, IDeviceLogicChannel deviceChannel);

        /// <summary>
        /// Retrieve a tool runner instance for current device
        /// </summary>
        PlatformComponents.Tools.IToolRunner GetToolRunner(Discovery.EndpointInformation info);
    }
}
