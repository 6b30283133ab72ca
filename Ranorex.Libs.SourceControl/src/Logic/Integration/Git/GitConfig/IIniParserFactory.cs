/*
 * Contract for creating IniParser parsers, either preset for Git config files or built from an
 * optional configuration.
 */
using IniParser.Model.Configuration;
using IniParser.Parser;
using Ranorex.Common.Types;

namespace Ranorex.Libs.SourceControl.Logic.Integration.Git.GitConfig
{
    internal interface IIniParserFactory
    {
        IniDataParser CreateForGitConfigFileParsing();
    
        IniDataParser Create(Opt<IniParserConfiguration> config);
    }
}
