/*
 * Holds the Delphi feature flags; both the constant and GetFeatureFlags give only the VCL flag.
 */
using Ranorex.DelphiInjector;
using Ranorex.Plugin;

namespace Ranorex.Plugin
{
    internal static class DelphiConfig
    {
        internal const DelphiFeatureFlags StaticFeatureFlags = DelphiFeatureFlags.DelphiVcl;
        internal static DelphiFeatureFlags GetFeatureFlags()
        {
            return DelphiFeatureFlags.DelphiVcl;
        }
    }
}
