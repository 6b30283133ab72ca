/*
 * Carries the Agent's launch mode plus a default port constant.
 */
using Ranorex.Dex.Common.Types;

namespace Ranorex.Dex.Client.Agent.Logic
{
    public class ConfigSharedWithAgent
    {
        public const int DefaultPort = 44789;

        public LaunchMode Launcher { get; set; }
    }
}
