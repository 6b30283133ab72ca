namespace Ranorex.Core.Config
{
    using System;
    using Ranorex.Common.Types;
    using Ranorex.Libs;
    using Ranorex.Libs.Domain;

    /// <summary>
    /// Handles the Solution Settings File, which represents the settings for a Ranorex-Project or setting overrides
    /// for a specific Ranorex Solution.
    /// </summary>
    /// <remarks>
    /// At most one settings file can exist per Ranorex Solution.
    /// Note that the file - if existing - is not created until a save operation is triggered - since we should
    /// not pollute the user's hard disc with empty solution files.
    /// This type is supposed to take care of keeping the state about the solution settings file, along with handling IO-actions that should trigger
    /// the creation of the config file if it didn't exist prior to the save operation.
    /// </remarks>
    internal class SolutionSettingsContext
    {
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        private readonly Action<Opt<AbsoluteFilePath>> onNewSolutionSettingsFile;
        private readonly Action<AbsoluteFilePath> onSaveSolutionSettings;
        private readonly IConfigIO cio;

        /// <summary>
        /// The current SolutionSettings file, if any.
        /// </summary>
        public Opt<AbsoluteFilePath> File { get; private set; } = Opt<AbsoluteFilePath>.None;

        /// <summary>
        /// Initializes an instance. Provides no initial file.
        /// It is highly recommended to set an inital file after the initialization.
        /// Perferrablly using <see cref="RegisterSolutionSettingsFile(string)"/>.
        /// </summary>
        public SolutionSettingsContext(IConfigIO cio, Action<Opt<AbsoluteFilePath>> onNewSolutionSettingsFile, Action<AbsoluteFilePath> onSaveSolutionSettings)
        {
            this.cio = cio;
            this.onNewSolutionSettingsFile = onNewSolutionSettingsFile;
            this.onSaveSolutionSettings = onSaveSolutionSettings;
        }

        /// <summary>
        /// File is set before the save callback runs, so the callback sees the new file. Errors are
        /// logged, not rethrown, and File stays set even if saving failed. The new-file handler is
        /// not invoked here.
        /// </summary>
        public void Create(AbsoluteFilePath file)
        {
            try
            {
                this.File = Opt.From(file);
                logger.Info($"Creating solution config {file}");
                this.onSaveSolutionSettings.Invoke(file);
            }
            catch (Exception e)
            {
                logger.Warn(e);
            }
        }

        /// <summary>
        /// Only in the runtime environment are solution settings looked up next to the executing
        /// assembly; otherwise nothing changes.
        /// </summary>
        public void RegisterDirectoryForTestExecutionMode()
        {
            if (RanorexEnvironment.IsRanorexRuntime)
            {
                this.RegisterFolder(cio.ExecutingAssemblyDirectory);
            }
        }

        public void RegisterFolder(AbsoluteDirPath folder)
        {
            logger.Debug($"Search solution config file in {folder}.");
            // When no file is found this registers None, which clears any earlier file.
            Opt<AbsoluteFilePath> solutionFile = this.cio.FindSolutionConfigFile(folder);

            this.RegisterSolutionSettingsFile(solutionFile);
        }

        /// <summary>
        /// Completely clears any state related to solution setting files.
        /// Semantically, opting-out of using a solution settings file is similar, which is why this method is provided as a more readable abstraction to users.
        /// </summary>
        public void Unregister()
        {
            this.RegisterSolutionSettingsFile(Opt<AbsoluteFilePath>.None);
        }

        /// <summary>
        /// Registers the given path as the current solution settings file and notifies the registered handler.
        /// </summary>
        public void RegisterSolutionSettingsFile(string file)
        {
            // Parsing happens before the guarded call, so an invalid path throws to the caller.
            // Only handler failures are logged and swallowed.
            this.RegisterSolutionSettingsFile(Opt.From(AbsoluteFilePath.FromString(file)));
        }

        /// <summary>
        /// Registers the given file, if any, as the current solution settings file and notifies the registered handler.
        /// </summary>
        public void RegisterSolutionSettingsFile(Opt<AbsoluteFilePath> solutionFile)
        {
            try
            {
                logger.Info($"Register solution config file {(solutionFile.HasValue ? solutionFile.Value.Value : "(none)")}");
                // File is set before the handler runs and stays set even if the handler throws;
                // the exception is only logged.
                this.File = solutionFile;

                this.onNewSolutionSettingsFile.Invoke(this.File);
            }
            catch (Exception e)
            {
                logger.Warn(e);
            }
        }
    }
}
