/*
 * Manages a copy of the license manager server settings, stored as RanorexLicenseManager.lic in
 * the solution's root directory. Server lines come from the local license file that
 * RanorexPathService locates, or from the solution copy, and only the leading lines that match the
 * license kind are kept. CreateOrUpdate copies the local settings into the solution file and adds
 * that file to a solution folder. Remove deletes the solution copy and the copy beside the startup
 * project's output assembly, then takes the file out of the solution.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Common.IO;
using Ranorex.Common.Types;
using Ranorex.Core.Utils.IO;
using Ranorex.Libs;
using Ranorex.Libs.IO;

namespace Ranorex.Addins
{
    internal class LicenseManagerSolutionFile : ISolutionLicenseManager
    {
        private const string Header = "License Manager Information";
        private const char PortSeperator = ':';
        private const string CommentChar = "#";
        private const string DefaultLicenseType = "a";
        private const string DefaultThing = "Default";
        private const string LicenseFile = "RanorexLicenseManager.lic";
        private const string FloatingLicenseMarker = "Floating";
        private const string SubscriptionLicenseMarker = "Subscription";

        private static readonly string[] DefaultServerLicenseLines = new string[] { "<host>", "<port>" };

        private readonly IFileSystemService fs;
        private readonly Func<Solution> getSolution;

        /// <summary>
        /// False when GetFilePath yields no value; otherwise true only if the file is listed in a
        /// solution folder.
        /// </summary>
        public bool IsAdded => GetFilePath(Solution).Map(f => SolutionFolderUtil.ExistsInSolutionFolder(Solution, f)).UnwrapOr(false);

        /// <summary>
        /// Adding requires both a solution file path and a readable local license file.
        /// </summary>
        public bool IsAddAllowed => GetFilePath(Solution).AndThen(_ => GetLocalLicenseServer(true)).HasValue;

        /// <summary>
        /// Example: a local file whose non-comment lines are host, 1234, a, Default yields
        /// "host:1234".
        /// </summary>
        public Opt<string> LocalServer => AggregateLicense(GetLocalLicenseServer(true));

        public Opt<string> SolutionServer => AggregateLicense(GetSolutionLicenseServer());

        private Solution Solution => getSolution();

        public LicenseManagerSolutionFile(Func<Solution> getSolution, IFileSystemService fs)
        {
            this.fs = fs;
            this.getSolution = getSolution;
        }

        public void CreateOrUpdate()
        {
            // The file is written before it is added to the solution folder. The local server is
            // read with its subscription key, so the key is copied into the solution file.
            AbsoluteFilePath @file = GetFilePath(Solution).UnwrapOrElse(() => throw new InvalidOperationException("Solution needs to be open to update 'RanorexLicenseManager.lic'."));
            string content = ToFileContent(GetLocalLicenseServer().UnwrapOrElse(() => throw new InvalidOperationException("No local license manager is configured.")));
            WriteSolutionLicenseFile(@file, content);
            EnsureFileIsInSolutionFolder(Solution, @file);
        }

        public void Remove()
        {
            if (IsAdded)
            {
                Opt<AbsoluteFilePath> opt = GetBinLicenseFile(Solution);
                AbsoluteFilePath @file = GetFilePath(Solution).UnwrapOrElse(() => throw new InvalidOperationException("Solution needs to be open to update 'RanorexLicenseManager.lic'."));
                // The deletions run inside try/finally, so the solution folder entry is removed
                // and the solution saved even when deleting a file throws.
                try
                {
                    if (fs.File.Exists(@file))
                    {
                        fs.File.Delete(@file);
                    }

                    if (fs.File.Exists(opt.Value))
                    {
                        fs.File.Delete(opt.Value);
                    }
                }
                finally
                {
                    SolutionFolderUtil.RemoveFileFromSolutionFolder(Solution, @file);
                    Solution.Save();
                }
            }
        }

        private static void EnsureFileIsInSolutionFolder(Solution s, AbsoluteFilePath file)
        {
            if (!SolutionFolderUtil.ExistsInSolutionFolder(s, file))
            {
                SolutionFolderUtil.AddToSolutionFolder(s, file);
                s.Save();
            }
        }

        private static Opt<string[]> GetServer(IFileSystemService fs, AbsoluteFilePath path, bool skipSubscriptionLicenseKey)
        {
            if (!fs.File.Exists(path))
            {
                return Opt<string[]>.None;
            }

            // A missing file yields no value. Reading runs inside OptEx.Try, so exceptions such as
            // the index error from a file with no non-comment lines are routed there.
            return OptEx.Try(() => ReadServerFromFile(fs, path, skipSubscriptionLicenseKey));
        }

        private static string[] ReadServerFromFile(IFileSystemService fs, AbsoluteFilePath path, bool skipSubscriptionLicenseKey)
        {
            // Lines are split on Environment.NewLine with empty entries dropped, and every line
            // that starts with # after trimming is discarded, so the header written by
            // ToFileContent never reaches the checks below.
            string[] source = (from l in fs.ReadTextFile(AbsoluteFilePath.FromString(path.Value)).Split(new string[1] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries)
                               where !l.Trim().StartsWith(CommentChar)
                               select l).ToArray();
            // A subscription file keeps the marker, the key unless skipSubscriptionLicenseKey is
            // set, and the third line if there is one. For example, Subscription, K, host with
            // skipping gives Subscription, host.
            if (source[0] == SubscriptionLicenseMarker)
            {
                List<string> list = new List<string> { source[0] };
                if (!skipSubscriptionLicenseKey)
                {
                    list.Add(source[1]);
                }

                if (source.Length >= 3)
                {
                    list.Add(source[2]);
                }

                source = list.ToArray();
            }
            else
            {
                // Floating files keep three lines (marker, host, port) and all others keep two
                // (host, port). This drops the two fixed trailing lines that ToFileContent writes.
                int num = ((source[0] == FloatingLicenseMarker) ? 3 : 2);
                source = (from l in source.Take(num)
                          select l).ToArray();
            }

            return source;
        }

        private static string ToFileContent(string[] serverLicenseLines)
        {
            // Null or empty input falls back to the <host> and <port> placeholder lines.
            if (serverLicenseLines == null || serverLicenseLines.Length == 0)
            {
                serverLicenseLines = DefaultServerLicenseLines;
            }

            List<string> list = new List<string> { "# License Manager Information" };
            list.AddRange(serverLicenseLines);
            // Non-subscription content gets two fixed trailing lines: the license type and
            // Default.
            if (serverLicenseLines[0] != SubscriptionLicenseMarker)
            {
                list.Add("a");
                list.Add(DefaultThing);
            }

            // Joining with Environment.NewLine matches the separator that ReadServerFromFile
            // splits on.
            return list.Aggregate((string a, string b) => a + Environment.NewLine + b);
        }

        private static Opt<AbsoluteDirPath> GetRootDir(Solution solution)
        {
            return Opt.From(solution).Map((Solution s) => AbsoluteDirPath.FromString(s.Directory));
        }

        private static Opt<AbsoluteFilePath> GetBinLicenseFile(Solution solution)
        {
            return Opt.From(solution).Map((Solution s) => AbsoluteFilePath.FromString(Path.GetDirectoryName(s.StartupProject.OutputAssemblyFullPath) + "\\" + "RanorexLicenseManager.lic"));
        }

        private void WriteSolutionLicenseFile(AbsoluteFilePath file, string content)
        {
            fs.WriteTextFile(file, content);
        }

        private Opt<AbsoluteFilePath> GetFilePath(Solution s)
        {
            return GetRootDir(s).Map((AbsoluteDirPath dir) => AbsoluteFilePath.WithPath(dir).AndFile(FileName.FromString(LicenseFile)));
        }

        private Opt<string[]> GetSolutionLicenseServer()
        {
            return GetFilePath(Solution).Map((AbsoluteFilePath p) => GetServer(fs, p, true)).UnwrapOr(Opt<string[]>.None);
        }

        /// <summary>
        /// Keeps the subscription key by default. Only CreateOrUpdate relies on that default;
        /// IsAddAllowed and LocalServer pass true.
        /// </summary>
        private Opt<string[]> GetLocalLicenseServer(bool skipSubscriptionLicenseKey = false)
        {
            return RanorexPathService.CreateDefault().TryGetExistingFilePath(RanorexFile.RanorexLicenseFile).Map((string p) => GetServer(fs, AbsoluteFilePath.FromString(p), skipSubscriptionLicenseKey))
                .UnwrapOr(Opt<string[]>.None);
        }

        private Opt<string> AggregateLicense(Opt<string[]> licenseParts)
        {
            // Parts are joined with ':'. For example, Floating, host, 1234 becomes
            // "Floating:host:1234".
            return licenseParts.Map((string[] parts) => parts.Aggregate((string a, string b) => $"{a}{PortSeperator}{b}"));
        }
    }
}
