/*
 * Implements IAgentConfig on top of AutoConfig without storing any value itself. Each getter hands
 * a property selector to EnsureLoaded, and each setter hands an assignment to EnsureSaved, so
 * every read and write goes through the base class's handling of the manual config. The manual
 * config and root given to the constructor are passed straight to the base.
 */
using Ranorex.Common;
using Ranorex.Common.Data;
using Ranorex.Common.Types;
using Ranorex.Common.Util;
using Ranorex.Dex.Common;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Components;
using Ranorex.Dex.Infrastructure;
using Ranorex.Dex.Infrastructure.Config;
using System;
using System.Collections.Generic;

namespace Ranorex.Dex.Client.Agent.Logic
{
    internal sealed class AutoAgentConfig : AutoConfig<IAgentConfig>, IAgentConfig
    {
        public LaunchMode Launcher
        {
            get => EnsureLoaded(c => c.Launcher);
            set
            {
                // Unlike the other setters, this one reads the current value through ManualConfig
                // and discards it before EnsureSaved runs.
                _ = ManualConfig.Launcher;
                EnsureSaved(c => c.Launcher = value);
            }
        }

        public Name Name
        {
            get => EnsureLoaded(c => c.Name);
            set => EnsureSaved(c => c.Name = value);
        }

        public Port LauncherPort
        {
            get => EnsureLoaded(c => c.LauncherPort);
            set => EnsureSaved(c => c.LauncherPort = value);
        }

        /// <summary>
        /// Both arguments go straight to AutoConfig, which holds them.
        /// </summary>
        public AutoAgentConfig(IAgentConfig manualConfig, IAutoConfigRoot root) : base(manualConfig, root) { }

        public bool ShowMinimizeDialog
        {
            get => EnsureLoaded(c => c.ShowMinimizeDialog);
            set => EnsureSaved(c => c.ShowMinimizeDialog = value);
        }

        public bool ShowWizard
        {
            get => EnsureLoaded(c => c.ShowWizard);
            set => EnsureSaved(c => c.ShowWizard = value);
        }

        public bool StayOnTop
        {
            get => EnsureLoaded(c => c.StayOnTop);
            set => EnsureSaved(c => c.StayOnTop = value);
        }

        public bool KeepSessionConnected
        {
            get => EnsureLoaded(c => c.KeepSessionConnected);
            set => EnsureSaved(c => c.KeepSessionConnected = value);
        }

        public string CustomExecutionDir
        {
            get => EnsureLoaded(c => c.CustomExecutionDir);
            set => EnsureSaved(c => c.CustomExecutionDir = value);
        }

        public TimeSpan SessionReconnectTimeout
        {
            get => EnsureLoaded(c => c.SessionReconnectTimeout);
            set => EnsureSaved(c => c.SessionReconnectTimeout = value);
        }

        public TimeSpan KeepTempFilesAndFolders
        {
            get => EnsureLoaded(c => c.KeepTempFilesAndFolders);
            set => EnsureSaved(c => c.KeepTempFilesAndFolders = value);
        }

        public TimeSpan KeepFiles
        {
            get => EnsureLoaded(c => c.KeepFiles);
            set => EnsureSaved(c => c.KeepFiles = value);
        }

        public TimeSpan KeepReportFiles
        {
            get => EnsureLoaded(c => c.KeepReportFiles);
            set => EnsureSaved(c => c.KeepReportFiles = value);
        }

        public Port DiscoveryPort
        {
            get => EnsureLoaded(c => c.DiscoveryPort);
            set => EnsureSaved(c => c.DiscoveryPort = value);
        }

        public Port ApiPort
        {
            get => EnsureLoaded(c => c.ApiPort);
            set => EnsureSaved(c => c.ApiPort = value);
        }

        public bool DebugMode
        {
            get => EnsureLoaded(c => c.DebugMode);
            set => EnsureSaved(c => c.DebugMode = value);
        }

        /// <summary>
        /// Only assigning a new list goes through EnsureSaved; adding to or removing from the
        /// returned list calls no setter.
        /// </summary>
        public List<string> Tags
        {
            get => EnsureLoaded(c => c.Tags);
            set => EnsureSaved(c => c.Tags = value);
        }

        public string Protocol
        {
            get => EnsureLoaded(c => c.Protocol);
            set => EnsureSaved(c => c.Protocol = value);
        }

        /// <summary>
        /// Overridden with an empty body, so construction sets up no further auto configs.
        /// </summary>
        protected override void InitSubAutoConfigs(IAgentConfig manualConfig) { }
    }
}
