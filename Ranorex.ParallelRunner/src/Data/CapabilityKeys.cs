/*
 * Defines the three main capability key names shared by the combination and desired-capability
 * types.
 */
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;

namespace Ranorex.Tools.Data;

internal sealed class CapabilityKeys
{
    public static readonly Name BrowserKey = "browserName".ToName();
    public static readonly Name VersionKey = "version".ToName();
    public static readonly Name PlatformKey = "platform".ToName();
}
