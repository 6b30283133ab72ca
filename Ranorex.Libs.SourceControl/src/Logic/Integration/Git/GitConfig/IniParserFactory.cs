/*
 * Creates ini parsers: one set up for git config files, and a general one that uses the library
 * defaults when no configuration is given.
 */
using IniParser.Model.Configuration;
using IniParser.Parser;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;

namespace Ranorex.Libs.SourceControl.Logic.Integration.Git.GitConfig
{
    internal sealed class IniParserFactory : IIniParserFactory
    {
        public IniDataParser CreateForGitConfigFileParsing()
        {
            // git config comments start with '#', keys may repeat and lines without a value are skipped.
            return Create(new IniParserConfiguration
            {
                CommentString = "#",
                AllowDuplicateKeys = true,
                AllowDuplicateSections = true,
                ThrowExceptionsOnError = false,
            }.ToOpt());
        }

        public IniDataParser Create(Opt<IniParserConfiguration> config)
        {
            // An empty Opt gives a parser with the library's default configuration instead of
            // passing a missing configuration on.
            return config.HasValue ? new IniDataParser(config.Value) : new IniDataParser();
        }
    }
}
