/*
 * Registers, checks and unregisters merge tools in a git repository by editing .git/config through
 * the config handler and .gitattributes through the attribute handler. The repository is the first
 * folder, going up from a given one, that holds a .git directory. Unregistering writes each file
 * only if something was removed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Ranorex.Common.Extensions;
using Ranorex.Common.IO;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Libs.SourceControl.Controls.Git;
using Ranorex.Libs.SourceControl.Logic.Extensions;
using Ranorex.Libs.SourceControl.Logic.Integration.Git.GitAttribute;
using Ranorex.Libs.SourceControl.Logic.Integration.Git.GitConfig;
using Ranorex.Libs.SourceControl.Logic.Integration.MergeTools;
using Ranorex.Libs.SourceControl.ViewModels.Git;

namespace Ranorex.Libs.SourceControl.Logic.Integration.Git
{
    /// <summary>
    /// Registers merge tools as git merge drivers: a <c>merge "name"</c> section in .git/config and one
    /// <c>*.ext merge=name</c> line per supported extension in the repository's .gitattributes.
    /// </summary>
    internal class GitSourceControl : ISourceControl
    {
        /// <summary>
        /// IsMergeToolRegistered counts a tool as registered only if this key exists in its merge
        /// section.
        /// </summary>
        private const string DriverKey = "driver";

        /// <summary>
        /// git's placeholders for the merge driver command: %O base, %A ours (also the result), %B theirs, %P path.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, string> DriverParams = new Dictionary<string, string>
        {
            { MergeToolParams.BaseFile, "%O" },
            { MergeToolParams.LeftFile, "%A" },
            { MergeToolParams.RightFile, "%B" },
            { MergeToolParams.OutputFile, "%A" },
            { MergeToolParams.FilePath, "%P" },
        };

        private readonly IFileSystemService fileSystemSvc;
        private readonly IGitConfigHandler gitConfigHandler;
        private readonly IGitAttributeHandler gitAttributeHandler;

        public virtual string Name
        {
            get { return "Git"; }
        }

        public GitSourceControl(IFileSystemService fileSystemSvc, IGitConfigHandler gitConfigHandler, IGitAttributeHandler gitAttributeHandler)
        {
            this.fileSystemSvc = fileSystemSvc.CheckNotNull();
            this.gitConfigHandler = gitConfigHandler.CheckNotNull();
            this.gitAttributeHandler = gitAttributeHandler.CheckNotNull();
        }

        public virtual UserControl CreateConfigurationControl()
        {
            return new GitConfigurationControl(new GitConfigurationVm());
        }

        public virtual Opt<IRepository> IsUnderSourceControl(AbsoluteDirPath dir)
        {
            // Starts at dir itself and walks upward; for example, dir C:\r\src with C:\r\.git
            // present gives a repository rooted at C:\r.
            var checkPath = fileSystemSvc.Directory.TraverseFromCurDirUpwards(dir,
                d => fileSystemSvc.Directory.GetDirectories(d, new Pattern(".git")).Any());
            return checkPath.HasValue ? new Repository(checkPath.Value, this).ToOpt<IRepository>() : Opt.From<IRepository>(null);
        }

        public virtual bool IsMergeToolRegistered(IMergeTool mergeTool, IRepository repository)
        {
            var attributesPath = GetAttributesPath(repository);
            // All three must hold: the merge section with a driver key, an existing .gitattributes
            // file, and every extension line of the tool.
            if (!gitConfigHandler.ContainsSection(GetConfigPath(repository), GetSectionName(mergeTool), DriverKey)
                || !gitAttributeHandler.FileExists(attributesPath))
            {
                return false;
            }

            // Lines are trimmed before comparing, so indentation or trailing spaces in the file do
            // not hide a match; for rx-tree-merge, both the *.rxtst and *.rxrep lines must appear.
            var lines = gitAttributeHandler.GetFile(attributesPath).Lines.Select(l => l.Trim()).ToList();
            return GetAttributeLines(mergeTool).All(lines.Contains);
        }

        public virtual void RegisterMergeTool(IMergeTool mergeTool, IRepository repository)
        {
            // The config section is written first and on every call, so registering again
            // refreshes the driver path.
            ConfigureForThisRanorexVersion(mergeTool, repository);

            var attributesPath = GetAttributesPath(repository);
            var file = gitAttributeHandler.FileExists(attributesPath)
                ? gitAttributeHandler.GetFile(attributesPath)
                : new GitAttributeFile(attributesPath, Enumerable.Empty<string>());
            // Only lines missing after trimming are appended, so repeated registration adds no
            // duplicates. The file is then written even when nothing was added, which creates it
            // if absent.
            foreach (var line in GetAttributeLines(mergeTool).Where(l => !file.Lines.Any(f => f.Trim() == l)))
            {
                file.Lines.Add(line);
            }

            gitAttributeHandler.WriteFile(file);
        }

        public virtual void UnregisterMergeTool(IMergeTool mergeTool, IRepository repository)
        {
            gitConfigHandler.RemoveSectionFromConfig(GetConfigPath(repository), GetSectionName(mergeTool));

            var attributesPath = GetAttributesPath(repository);
            if (gitAttributeHandler.FileExists(attributesPath))
            {
                var file = gitAttributeHandler.GetFile(attributesPath);
                var lines = GetAttributeLines(mergeTool).ToList();
                // Matching uses trimmed text, other tools' lines are kept, and the file is
                // rewritten only if at least one line was removed.
                if (file.Lines.RemoveAll(l => lines.Contains(l.Trim())) > 0)
                {
                    gitAttributeHandler.WriteFile(file);
                }
            }
        }

        public void ConfigureForThisRanorexVersion(IMergeTool mergeTool, IRepository repository)
        {
            // Points the driver at the merge tool of this installation.
            gitConfigHandler.UpdateSection(GetConfigPath(repository), new GitConfigSection(GetSectionName(mergeTool),
                new Dictionary<string, string>
                {
                    { "name", mergeTool.ConfigName },
                    { DriverKey, GetDriverCommand(mergeTool) },
                }));
        }

        /// <summary>
        /// For ConfigName rx-tree-merge this gives the section merge "rx-tree-merge", whose name
        /// matches the merge= value in the attribute lines.
        /// </summary>
        private static string GetSectionName(IMergeTool mergeTool) => $"merge \"{mergeTool.ConfigName}\"";

        private static IEnumerable<string> GetAttributeLines(IMergeTool mergeTool) =>
            mergeTool.SupportedExtensions.Select(e => $"*.{e} merge={mergeTool.ConfigName}");

        private static string GetDriverCommand(IMergeTool mergeTool)
        {
            // git reads \" as a quote that is kept in the command; forward slashes need no escaping.
            var args = mergeTool.ParamsTemplate.Select(p => DriverParams.TryGetValue(p.Key, out var gitParam)
                ? p.Value.Replace(MergeToolParams.ValPlaceHolder, gitParam)
                : p.Value);
            // For example, C:\Tools\m.exe becomes \"C:/Tools/m.exe\", followed by a space and the
            // joined arguments.
            return $"\\\"{mergeTool.Path.Value.Replace('\\', '/')}\\\" " + string.Join(" ", args);
        }

        private static AbsoluteFilePath GetConfigPath(IRepository repository) =>
            repository.LocalPath / DirName.FromString(".git") / FileName.FromString("config");

        private static AbsoluteFilePath GetAttributesPath(IRepository repository) =>
            repository.LocalPath / FileName.FromString(".gitattributes");
    }
}
