/*
 * Holds the agent's settings as plain mutable properties, each given a default in the constructor,
 * so a new instance is already a complete configuration. The TOML settings in AgentConfigFactory
 * create this type whenever an IAgentConfig has to be built.
 */
using Ranorex.Common.Types;
using Ranorex.Common.Util;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Components;
using System;
using System.Collections.Generic;

namespace Ranorex.Dex.Client.Agent.Logic
{
    internal class AgentConfig : IAgentConfig
    {
        /// <summary>
        /// Shared instance with the constructor defaults; its properties are settable, so a change
        /// made through it is seen by every caller using Default.
        /// </summary>
        public static readonly AgentConfig Default = new();
        public readonly ISystemIO io = BaseServices.SystemIO;

        public Name Name { get; set; }

        public List<string> Tags { get; set; }

        public string Protocol { get; set; }

        public LaunchMode Launcher { get; set; }

        public Port LauncherPort { get; set; }

        public Port DiscoveryPort { get; set; }

        public Port ApiPort { get; set; }

        public bool ShowWizard { get; set; }

        public bool ShowMinimizeDialog { get; set; }

        public bool StayOnTop { get; set; }

        public bool KeepSessionConnected { get; set; }

        public TimeSpan SessionReconnectTimeout { get; set; }

        public string CustomExecutionDir { get; set; }

        public TimeSpan KeepTempFilesAndFolders { get; set; }

        public TimeSpan KeepFiles { get; set; }

        public TimeSpan KeepReportFiles { get; set; }

        public bool DebugMode { get; set; }

        public AgentConfig()
        {
            Name = new Name("MyAgent");
            ShowMinimizeDialog = true;
            ShowWizard = true;
            StayOnTop = false;
            KeepSessionConnected = true;
            // Wait before reconnecting a session; the TOML file stores this as whole seconds, so
            // 5.
            SessionReconnectTimeout = TimeSpan.FromSeconds(5);
            LauncherPort = new Port(ConfigSharedWithAgent.DefaultPort);
            Launcher = LaunchMode.Both;
            // Retention periods: temp files and folders 1 hour, files 1 day, report files 10 days.
            KeepTempFilesAndFolders = TimeSpan.FromHours(1);
            KeepFiles = TimeSpan.FromDays(1);
            KeepReportFiles = TimeSpan.FromDays(10);
            ApiPort = NetworkConstants.DefaultApiPort;
            DiscoveryPort = NetworkConstants.DefaultDiscoveryPort;
            CustomExecutionDir = string.Empty;
            DebugMode = false;
            // Empty list rather than null, because AgentMetadata.UpdateTags calls Tags.Any() and
            // would throw on null.
            Tags = [];
            Protocol = NetworkConstants.Protocol;
        }
    }
}
