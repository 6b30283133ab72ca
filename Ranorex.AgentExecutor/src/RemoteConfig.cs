/*
 * Deployment config whose JSON is loaded from UIConfig under ConfigKey, defaulting to an empty
 * string; saving throws NotSupportedException.
 */
using System;
using Ranorex.Core.Config;
using Ranorex.Dex.Client.Panel.Logic.Environment;

namespace Ranorex.AgentExecutor
{
    internal sealed class RemoteConfig : DeployConfigBase
    {
        public static readonly string ConfigKey = "DeploymentPadConfig";

        protected override void SaveJson(string json)
        {
            throw new NotSupportedException();
        }

        protected override string LoadJson()
        {
            return UIConfig.Instance.Load<string>(ConfigKey, string.Empty);
        }
    }
}
