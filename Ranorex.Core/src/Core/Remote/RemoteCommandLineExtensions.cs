/*
 * Appends the WebDriver feature flag and an endpoint switch carrying the active remote endpoint's
 * display name, quoted when needed, to a command line; without an active remote the input is
 * returned unchanged.
 */
using Ranorex.Core.Remote.Service;
using System.ComponentModel;
using Ranorex.Libs.Linq;

namespace Ranorex.Core.Remote
{
    static class RemoteCommandLineExtensions
    {
        public const string EndpointArgName = "endpoint";
        public const string EndpointArgShortName = "ep";

        public static bool FetureFlags { get; private set; }

        public static string WithRanorexTestExecCommandLineSwitches(this string input)
        {
            var runtimeRemote = RemotePluginService.Instance.ActiveRemote;
            if (!runtimeRemote.HasValue)
            {
                return input;
            }

            return $"{input} /FeatureFlags:WebDriver /{EndpointArgName}:{runtimeRemote.Value.Info.DisplayName.Value.QuoteIfNeeded()}";
        }
    }
}
