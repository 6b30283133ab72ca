/*
 * Builds the agent's configuration object on top of a TOML file and copies a config file from its
 * legacy path to the current one. CreateConfig registers conversions that turn Uri, Name and
 * LaunchMode into TOML strings and Port and TimeSpan into TOML integers. It also makes the reader
 * create AgentConfig for IAgentConfig. These settings go into a TomlConfigStore, which
 * AutoAgentConfigRoot.Create wraps into the returned config.
 */
using Ranorex.Common.Data;
using Ranorex.Common.IO;
using Ranorex.Common.Types;
using Ranorex.Common.Util;
using Ranorex.Dex.Common;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Infrastructure;
using Ranorex.Dex.Infrastructure.Config;
using Nett;
using NLog;
using System;

namespace Ranorex.Dex.Client.Agent.Logic
{
    internal static class AgentConfigFactory
    {
        static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Copies only when the legacy file exists and the new one does not, so an existing new
        /// config is never overwritten. The legacy file is left in place. Returns true only after a
        /// copy; any exception is logged as a warning and yields false.
        /// </summary>
        public static bool MovePre5ConfigToNewLocation(IPathService pathService, IFileSystemService io)
        {
            try
            {
                var legacyFilePath = pathService.LegacyConfigFile;
                var newFilePath = pathService.ConfigFile;

                if(io.File.Exists(legacyFilePath) && !io.File.Exists(newFilePath))
                {
                    // The target folder may not exist yet, and the copy would fail without it.
                    io.EnsureDirectoryExists(newFilePath.Directory);
                    io.File.Copy(legacyFilePath, newFilePath);
                    logger.Info($"Copied config from {legacyFilePath.Value} to {newFilePath.Value}");
                    return true;
                }
            }
            catch(Exception ex)
            {
                logger.Warn(ex, "Failed to copy old config file.");
            }

            return false;
        }

        public static IAgentConfig CreateConfig(IPathService pathService)
        {
            IAgentConfig manualConfig;

            // TimeSpan is written as seconds cast to long, so the fraction is dropped: 90.7 s is
            // saved as 90 and 1 hour as 3600. LaunchMode is written by name and parsed back with
            // EnumEx.Parse.
            var tomlSettings = TomlSettings.Create(settings => settings
                .ConfigureType<Uri>(type => type
                    .WithConversionFor<TomlString>(conv => conv
                      .ToToml(uri => uri.ToString())
                      .FromToml(s => new Uri(s.Value))))
                .ConfigureType<Port>(type => type
                    .WithConversionFor<TomlInt>(conv => conv
                       .ToToml(p => p.Value)
                       .FromToml(l => new Port((int)l.Value))))
                .ConfigureType<Name>(type => type
                    .WithConversionFor<TomlString>(conv => conv
                      .ToToml(n => n.Value)
                      .FromToml(s => new Name(s.Value))))
                .ConfigureType<LaunchMode>(type => type
                    .WithConversionFor<TomlString>(conv => conv
                        .ToToml(lm => lm.ToString())
                        .FromToml(s => EnumEx.Parse<LaunchMode>(s.Value))))
                .ConfigureType<TimeSpan>(type => type
                    .WithConversionFor<TomlInt>(conv => conv
                        .ToToml(ts => (long)ts.TotalSeconds)
                        .FromToml(l => TimeSpan.FromSeconds(l.Value))))
                .ConfigureType<IAgentConfig>(type => type
                    .CreateInstance(() => new AgentConfig())));

            manualConfig = AutoAgentConfigRoot.Create(new TomlConfigStore<IAgentConfig>(
                BaseServices.FileSystem, pathService, tomlSettings));

            return manualConfig;
        }
    }
}
