/*
 * Builds the version compatibility rules for one endpoint. iOS endpoints get the iOS message
 * resources, and every other platform gets the Android ones. On both branches, the device service
 * rule and the instrumentation library rule use the same two version bounds and their own set of
 * three message resources.
 */
using System;
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.Discovery;

namespace Ranorex.Plugin.Mobile.Device.Compatibility
{
    /// <summary>
    /// The service and instrumentation library versions this release works with, per platform.
    /// </summary>
    internal sealed class ReleaseCompatibilityDefinition : ICompatibilityDefinitionProvider
    {
        /// <summary>
        /// These two bounds, 2.0.0 and 3.0.0, are shared by both platforms and by the service and
        /// library rules alike.
        /// </summary>
        internal static readonly Version MinVersion = new Version(2, 0, 0);
        internal static readonly Version ReleaseVersion = new Version(3, 0, 0);

        public CompatibilityDefinition GetCompatitiblityMap(EndpointInformation endpoint)
        {
            if (endpoint.Platform.MobilePlatform == RemotePlatform.Ios)
            {
                // The fluent chain starts from DefineAs, adds the service rule, then adds the
                // library rule to the same definition.
                return CompatibilityDefinition.DefineAs
                    .ServiceIsCompatible(MinVersion, ReleaseVersion, string.Empty, new MessageTemplates(MobileResources.MsgIosServiceIncompatibleHigh6A,
                        MobileResources.MsgIosServiceIncompatibleLow6A, MobileResources.MsgIosServiceNotLatest6A))
                    .LibraryIsCompatible(MinVersion, ReleaseVersion, string.Empty, new MessageTemplates(MobileResources.MsgIosLibIncompatibleHigh6A,
                        MobileResources.MsgIosLibIncompatibleLow6A, MobileResources.MsgIosLibNotLatest6A));
            }
            // Any platform other than iOS, including an unrecognised one, gets this Android
            // definition.
            return CompatibilityDefinition.DefineAs
                .ServiceIsCompatible(MinVersion, ReleaseVersion, string.Empty, new MessageTemplates(MobileResources.MsgAndroidServiceIncompatibleHigh6A,
                    MobileResources.MsgAndroidServiceIncompatibleLow6A, MobileResources.MsgAndroidServiceNotLatest6A))
                .LibraryIsCompatible(MinVersion, ReleaseVersion, string.Empty, new MessageTemplates(MobileResources.MsgAndroidLibIncompatibleHigh6A,
                    MobileResources.MsgAndroidLibIncompatibleLow6A, MobileResources.MsgAndroidLibNotLatest6A));
        }
    }
}
