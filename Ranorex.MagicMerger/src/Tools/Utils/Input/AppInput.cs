/*
 * Holds the parsed command-line input in one of three forms, each built by a static factory
 * because the constructor is private. The forms are a valid set of absolute file paths, an invalid
 * result carrying option errors and help text, and a help request. Every property has a private
 * setter and is assigned only inside those factories.
 */
using System;
using System.Collections.Generic;
using Ranorex.Common.Types;
using Ranorex.Core.CmdLine;

namespace Ranorex.Tools.Utils.Input
{
    /// <summary>
    /// Holds validated application input
    /// </summary>
    internal class AppInput
    {
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        private AppInput()
        {}

        public static AppInput FromOptions(CommandLineOptions options)
        {
            // If converting any of the four required paths fails, the exception reaches the
            // caller, unlike the optional original path below.
            AppInput input = new AppInput()
            {
                BaseFile = FilePath.FromString(options.Base).ToAbsolute(),
                LeftFile = FilePath.FromString(options.Mine).ToAbsolute(),
                RightFile = FilePath.FromString(options.Theirs).ToAbsolute(),
                OutputFile = FilePath.FromString(options.Output).ToAbsolute(),
                IsValid = true,
                SilentMode = options.AdditionalOptions.ContainsKey("force")
            };

            try
            {
                // A bad optional path only logs a warning, and OriginalFilePath then falls back to
                // BaseFile.
                if (options.FilePath != null)
                {
                    input.OriginalFilePath = FilePath.FromString(options.FilePath).ToAbsolute();
                }
            }
            catch(Exception e)
            {
                logger.Warn(e, "Failed to get readable file name.");
            }

            return input;
        }

        /// <summary>
        /// Invalid and HelpNeeded leave every file path null. HelpNeeded also leaves IsValid false.
        /// </summary>
        public static AppInput Invalid(string commandLineHelpText, IEnumerable<OptionError> errors)
            => new AppInput()
            {
                CommandLineErrors = errors,
                IsValid = false,
                CommandLineHelpText = commandLineHelpText
            };

        public static AppInput HelpNeeded(string commandLineHelpText)
            => new AppInput()
            {
                HelpRequested = true,
                CommandLineHelpText = commandLineHelpText
            };

        /// <summary>
        /// Empty unless Invalid replaces it with the given errors.
        /// </summary>
        public IEnumerable<OptionError> CommandLineErrors { get; private set; } = new List<OptionError>();

        public bool HelpRequested { get; private set; }
        public AbsoluteFilePath BaseFile { get; private set; }
        public AbsoluteFilePath LeftFile { get; private set; }
        public AbsoluteFilePath RightFile { get; private set; }
        public AbsoluteFilePath OutputFile { get; private set; }

        /// <summary>
        /// Because of the BaseFile fallback, "unknown" appears only when both paths are null, as in
        /// Invalid or HelpNeeded instances.
        /// </summary>
        public FileName OriginalFileName => OriginalFilePath?.File ?? FileName.FromString("unknown");

        private AbsoluteFilePath originalFilePath;
        public AbsoluteFilePath OriginalFilePath 
        { 
            get => originalFilePath ?? BaseFile;
            private set => originalFilePath = value;
        }

        public bool SilentMode { get; private set; }
        public bool IsValid { get; private set; }
        public string CommandLineHelpText { get; private set; }
    }
}
