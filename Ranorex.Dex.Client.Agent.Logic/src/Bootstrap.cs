/*
 * Registers the Agent's configuration, main window view model, metadata and agent factory settings
 * in the DI container. The config file is first moved from an older location when needed and then
 * loaded, and its launch mode gets the RecentAgentExited flag before registration. The factory
 * settings are copied from the loaded config once, at registration time, so later edits to the
 * config do not reach them.
 */
using LightInject;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Dex.Client.Agent.Logic.ViewModels;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Components;
using Ranorex.Dex.Components.Domain;
using Ranorex.Dex.Infrastructure;
using Ranorex.Dex.Infrastructure.Config;
using System;

namespace Ranorex.Dex.Client.Agent.Logic
{
    public static class Bootstrap
    {
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        public static void RegisterModels(IServiceRegistry reg, IServiceFactory fac)
        {
            var pathService = fac.GetInstance<IPathService>();
            var preNewConfig = AgentConfigFactory.MovePre5ConfigToNewLocation(pathService, BaseServices.FileSystem);

            var agentConfig = AgentConfigFactory.CreateConfig(pathService);
            // ModeToSaveAfterStart sets RecentAgentExited, the flag that
            // ShouldLaunch(LaunchReason.Restart) reads.
            agentConfig.Launcher = agentConfig.Launcher.ModeToSaveAfterStart();

            reg.RegisterInstance(agentConfig);

            // Applies only when the move step returned true and retention is still exactly 30
            // days; any other value is left as it is.
            if (preNewConfig && agentConfig.KeepReportFiles == TimeSpan.FromDays(30))
            {
                agentConfig.KeepReportFiles = TimeSpan.FromDays(10);
            }

            reg.Register<IAgentMainWindowViewModel,
                         AgentMainWindowViewModel>(new PerContainerLifetime());

            var info = new AgentMetadata(TimeSpan.FromMinutes(10), agentConfig);

            reg.RegisterInstance<IAgentMetadata>(info);

            // An empty CustomExecutionDir becomes None; any other text is parsed as an absolute
            // directory path.
            var agentFactoryConfig = new AgentFactoryConfig
            {
                SessionReconnectTimeout = agentConfig.SessionReconnectTimeout,
                CustomExecutionDir = agentConfig.CustomExecutionDir == string.Empty ?
                        Opt<AbsoluteDirPath>.None :
                        Opt.From(AbsoluteDirPath.FromString(agentConfig.CustomExecutionDir)),
                KeepReportFiles = agentConfig.KeepReportFiles,
                KeepFiles = agentConfig.KeepFiles,
                KeepTempFilesAndFolders = agentConfig.KeepTempFilesAndFolders
            };
            reg.RegisterInstance<IAgentFactoryConfig>(agentFactoryConfig);
            reg.Register<IAgentFactory, AgentFactory>();
        }
    }
}
