/*
 * Declares the agent's settings as read-write properties: its name, launch mode, window and wizard
 * behaviour, launcher port, session reconnection, discovery and API ports, an optional execution
 * directory, how long temporary, general and report files are kept, debug mode, tags and a
 * protocol string.
 */
using System;
using System.Collections.Generic;
using Ranorex.Common.Types;
using Ranorex.Dex.Common.Types;

namespace Ranorex.Dex.Client.Agent.Logic {
    public interface IAgentConfig {
        Name Name { get; set; }

        LaunchMode Launcher { get; set; }
        
        bool ShowWizard { get; set; }
        bool ShowMinimizeDialog { get; set; }
        bool StayOnTop { get; set; }
        Port LauncherPort { get; set; }

        bool KeepSessionConnected { get; set; }
        TimeSpan SessionReconnectTimeout { get; set; }

        Port DiscoveryPort { get; set; }
        
        Port ApiPort { get; set; }
        
        string CustomExecutionDir { get; set; }
        
        TimeSpan KeepTempFilesAndFolders { get; set; }
        TimeSpan KeepFiles { get; set; }
        TimeSpan KeepReportFiles { get; set; }
        
        bool DebugMode { get; set; }
        List<string> Tags { get; set; }

        String Protocol { get; set; }
    }
}
