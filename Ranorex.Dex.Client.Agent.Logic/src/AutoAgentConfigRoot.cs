/*
 * Loads, exposes and saves the Agent's configuration through an injected config store. Create
 * builds the object and runs Init. Init writes default settings when the store cannot load, falls
 * back to in-memory defaults if that write fails, and otherwise calls Load. Load first scans the
 * raw TOML for a double-quoted CustomExecutionDir with lone backslashes, then wraps the loaded
 * settings in an AutoAgentConfig that every IAgentConfig property reads and writes. Save writes
 * config.ManualConfig back and keeps changes in memory only when the file is not writable.
 */
using Nett;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Dex.Client.Agent.Logic;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Infrastructure.Config;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Ranorex.Dex.Client.Agent.Logic
{
    internal sealed class AutoAgentConfigRoot : IAutoConfigRoot, IAgentConfig
    {
        private readonly IConfigStore<IAgentConfig> store;
        /// <summary>
        /// Wrapper that every public property delegates to; it is null until Init assigns it, so
        /// instances are only usable once Create has returned.
        /// </summary>
        private AutoAgentConfig config;

        #region Singleton

        private AutoAgentConfigRoot(IConfigStore<IAgentConfig> store)
        {
            this.store = store.CheckNotNull(nameof(store));
        }

        public static AutoAgentConfigRoot Create(IConfigStore<IAgentConfig> store)
        {
            var x = new AutoAgentConfigRoot(store);
            x.Init();
            return x;
        }

        #endregion

        #region Public API - IAgentConfig

        /// <summary>
        /// Each property is a plain pass-through to the current AutoAgentConfig, and Load replaces
        /// that object, so unsaved values set before a reload are dropped.
        /// </summary>
        public Name Name
        {
            get => config.Name;
            set => config.Name = value;
        }

        public LaunchMode Launcher
        {
            get => config.Launcher;
            set => config.Launcher = value;
        }

        public Port LauncherPort
        {
            get => config.LauncherPort;
            set => config.LauncherPort = value;
        }

        public bool ShowWizard
        {
            get => config.ShowWizard;
            set => config.ShowWizard = value;
        }

        public bool ShowMinimizeDialog
        {
            get => config.ShowMinimizeDialog;
            set => config.ShowMinimizeDialog = value;
        }

        public bool StayOnTop
        {
            get => config.StayOnTop;
            set => config.StayOnTop = value;
        }

        public bool KeepSessionConnected
        {
            get => config.KeepSessionConnected;
            set => config.KeepSessionConnected = value;
        }

        public string CustomExecutionDir
        {
            get => config.CustomExecutionDir;
            set => config.CustomExecutionDir = value;
        }

        public TimeSpan SessionReconnectTimeout
        {
            get => config.SessionReconnectTimeout;
            set => config.SessionReconnectTimeout = value;
        }

        public TimeSpan KeepTempFilesAndFolders
        {
            get => config.KeepTempFilesAndFolders;
            set => config.KeepTempFilesAndFolders = value;
        }

        public TimeSpan KeepFiles
        {
            get => config.KeepFiles;
            set => config.KeepFiles = value;
        }

        public TimeSpan KeepReportFiles
        {
            get => config.KeepReportFiles;
            set => config.KeepReportFiles = value;
        }

        public Port DiscoveryPort
        {
            get => config.DiscoveryPort;
            set => config.DiscoveryPort = value;
        }

        public Port ApiPort
        {
            get => config.ApiPort;
            set => config.ApiPort = value;
        }

        public bool DebugMode
        {
            get => config.DebugMode;
            set => config.DebugMode = value;
        }

        public List<string> Tags
        {
            get => config.Tags;
            set => config.Tags = value;
        }

        public string Protocol
        {
            get => config.Protocol;
            set => config.Protocol = value;
        }

        #endregion

        /// <summary>
        /// The raw-text check runs before store.Load, so an unescaped path surfaces as
        /// ConfigValidationException; config is replaced only after both steps succeed, and a
        /// failure leaves the previous object in place.
        /// </summary>
        public void Load()
        {
            ValidateCustomExecutionDirEscaping(store.ReadRawText());
            var cfg = store.Load();
            config = new AutoAgentConfig(cfg, this);
        }

        /// <summary>
        /// Wirft eine Exception, wenn der Pfad im TOML nicht funktionieren kann.
        /// Ein in Anführungszeichen geschriebener Pfad (z.B. CustomExecutionDir = "C:\repos\MyRanorex8\Data\ExecutionFramework") ist NICHT gültig.
        /// </summary>
        private static readonly Regex CustomExecutionDirPattern = new Regex(@"CustomExecutionDir\s*=\s*""([^""]*)""",
            RegexOptions.IgnoreCase);

        /// <summary>
        /// Only the first match is examined, and only double-quoted values are matched; empty text
        /// or no match passes. Example: C:/Data and C:\\Data pass, while C:\Data throws.
        /// </summary>
        private static void ValidateCustomExecutionDirEscaping(string rawToml)
        {
            if (string.IsNullOrEmpty(rawToml)) return;
            var match = CustomExecutionDirPattern.Match(rawToml);
            if (!match.Success) return;

            if (HasUnescapedBackslash(match.Groups[1].Value))
            {
                throw new ConfigValidationException("Path contains unescaped backslashes. Use forward slashes (C:/Users/...) or escaped backslashes (C:\\\\Users\\\\...) in TOML.");
            }
        }

        /// <summary>
        /// Consumes backslashes in pairs: two adjacent ones count as one escape and are skipped
        /// together, while any backslash without a partner returns true. Example: a\\b gives false,
        /// a\b gives true, and three in a row give true because the third is left alone; a trailing
        /// backslash also gives true.
        /// </summary>
        private static bool HasUnescapedBackslash(string value)
        {
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '\\')
                {
                    if (i + 1 < value.Length && value[i + 1] == '\\')
                    {
                        i++; // skip escaped backslash
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Only UnauthorizedAccessException is swallowed, leaving edits in memory; any other
        /// failure from store.Save reaches the caller.
        /// </summary>
        public void Save()
        {
            try
            {
                store.Save(config.ManualConfig);
            }
            catch (UnauthorizedAccessException)
            {
                logger.Warn("Config file is read-only; changes kept in memory only.");
            }
        }

        #region Init

        /// <summary>
        /// When writing the default file throws anything, config becomes a fresh AgentConfig in
        /// memory and Load is skipped, so the raw-text check does not run in that case.
        /// </summary>
        private void Init()
        {
            if (!store.CanLoad())
            {
                try
                {
                    WriteNewDefaultConfigToDisk();
                }
                catch (Exception ex)
                {
                    logger.Warn(ex, "Config file is read-only; continuing with in-memory defaults.");
                    config = new AutoAgentConfig(new AgentConfig(), this);
                    return;
                }
            }

            // Load failures are logged and rethrown, so Create fails instead of returning an
            // object with a null config; validation errors keep their own message, and everything
            // else is logged as a corrupt file.
            try
            {
                Load();
            }
            catch (ConfigValidationException e)
            {
                logger.Error(e, e.Message);
                throw;
            }
            catch (Exception e)
            {
                logger.Error(e, "Config file is corrupt.");
                throw;
            }
        }

        private void WriteNewDefaultConfigToDisk()
        {
            store.Save(AgentConfig.Default);
        }

        #endregion
    }

    /// <summary>
    /// Thrown by the raw-text check in Load; Init logs it with its own message before rethrowing.
    /// </summary>
    [Serializable]
    internal class ConfigValidationException : Exception
    {
        public ConfigValidationException()
        { }

        public ConfigValidationException(string message)
            : base(message)
        { }

        public ConfigValidationException(string message, Exception inner)
            : base(message, inner)
        { }
    }
}
