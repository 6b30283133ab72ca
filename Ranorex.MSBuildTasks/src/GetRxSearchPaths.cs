/*
 * Builds the list of folders to search for Ranorex assemblies. The Ranorex bin folder comes first
 * (RanorexRefBinPath when set, otherwise the installed one), then the plugin folder, then whatever
 * the caller passed. SearchPaths serves as both input and output, and on return holds the combined
 * list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Build.Framework;
using Microsoft.Build.Utilities;
using Ranorex.Core;
using Ranorex.Libs;

namespace Ranorex.MSBuildTasks
{
    /// <summary>
    /// Message Task for VS2010 project system.
    /// </summary>
    public class GetRxSearchPaths : Task
    {
        public GetRxSearchPaths()
        {
            // Ensure that the Ranorex Environment has been initialized properly.
            Util.Initialize();
        }

        [Output]
        public string[] SearchPaths { get; set; }

        public string RanorexRefBinPath { get; set; }

        public override bool Execute()
        {
            var sPaths = new List<string>();

            string ranorexPath = !string.IsNullOrEmpty(RanorexRefBinPath)
                                     ? RanorexRefBinPath
                                     : RanorexEnvironment.GetRanorexBinPath();

            AddPath(sPaths, ranorexPath);
            AddPath(sPaths, PluginManager.GetPluginDirectoryName());

            if (SearchPaths != null)
            {
                // A single item is treated as one semicolon-joined list, with "%3b", the MSBuild
                // escape for a semicolon, decoded first. For example, "a%3b b;;c" yields a, b and
                // c. Multiple items are appended as given, without trimming.
                if (SearchPaths.Length == 1)
                {
                    SearchPaths = SearchPaths[0].Replace("%3b", ";").Split(';');
                    foreach (var sPath in SearchPaths)
                    {
                        var tmpSPath = sPath.Trim();
                        if (!string.IsNullOrEmpty(tmpSPath) && tmpSPath != ";")
                            sPaths.Add(tmpSPath);
                    }
                }
                else
                    sPaths.AddRange(SearchPaths);
            }
            SearchPaths = sPaths.ToArray();

            return true;
        }

        private static void AddPath(List<string> sPaths, string dirPath)
        {
            // GetFullPath turns relative folders into absolute ones, and the separator check gives
            // every added folder a trailing separator, e.g. C:\Rx\Bin becomes C:\Rx\Bin\.
            dirPath = Path.GetFullPath(dirPath);
            if (!dirPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                dirPath += Path.DirectorySeparatorChar;
            sPaths.Add(dirPath);
        }
    }
}
