/*
 * Writes the generated entry-point source for a C# or VB project into the intermediate directory
 * and tells the build which startup object to use. The template comes from resources, and its
 * placeholders are filled only when the file is first created; an existing file is left as it is.
 * If RanorexMainHook parses as false, the file is deleted and StartupObject is left unchanged. Any
 * language other than the two exact strings throws NotSupportedException.
 */
using System;
using System.IO;
using Microsoft.Build.Framework;
using Microsoft.Build.Utilities;
using Ranorex.Common.Types;
using Ranorex.Libs;

namespace Ranorex.MSBuildTasks
{
    public class CreateRanorexEntryPointTask : Task
    {
        [Required]
        public string Language { private get; set; }

        [Required]
        public string RootNamespace { private get; set; }

        [Required]
        public string IntermediateDir { private get; set; }

        public string RanorexVersion { private get; set; }

        public string RanorexMainHook { private get; set; }

        /// <summary>
        /// Serves as input and output: the incoming value is written into the template, then
        /// replaced by the generated entry point's name.
        /// </summary>
        [Output]
        public string StartupObject { get; set; }

        [Output]
        public string GeneratedRxProgramFilePath { get; private set; }

        public override bool Execute()
        {
            string fileContent;
            string filename;

            // The comparison is exact and case-sensitive, so "c#" or "vb" reach the default branch
            // and throw.
            switch (Language)
            {
                case "C#":
                    fileContent = Properties.Resources.__RxProgram_g_cs;
                    filename = "__RxPrograms.g.cs";
                    break;

                case "VB":
                    fileContent = Properties.Resources.__RxProgram_g_vb;
                    filename = "__RxPrograms.g.vb";
                    break;

                default:
                    throw new NotSupportedException();
            }

            GeneratedRxProgramFilePath = Path.Combine(IntermediateDir, filename);

            using (FileTaskGuard.Enter(DirPath.FromString(IntermediateDir).ToAbsolute()))
            {
                bool useRxMain;
                // Only a parseable "false" disables the hook; a null, empty, "true" or unparseable
                // value keeps generation on.
                if (bool.TryParse(RanorexMainHook, out useRxMain) && !useRxMain)
                {
                    // emit nothing
                    IgnoreIOException(() => DeleteFile(GeneratedRxProgramFilePath));
                    // Returning here skips the StartupObject override at the end, so the project's
                    // own startup object remains.
                    return true;
                }

                // Because an existing file is never rewritten, a changed StartupObject or
                // RanorexVersion only takes effect after the file is removed, e.g. by
                // CleanGeneratedFiles.
                if (!File.Exists(GeneratedRxProgramFilePath))
                {
                    fileContent = fileContent.Replace("$(StartupObject)", StartupObject ?? string.Empty);
                    fileContent = fileContent.Replace("$(RanorexVersion)",
                                                      RanorexVersion ?? RanorexVersionInfo.Version.ToString(2));

                    IgnoreIOException(() => WriteFile(GeneratedRxProgramFilePath, fileContent));
                }
            }

            // VB needs the root namespace in front: RootNamespace MyApp gives
            // MyApp.__RxMain.__RxProgram, while C# keeps __RxMain.__RxProgram.
            StartupObject = "__RxMain.__RxProgram";
            if (Language == "VB")
                StartupObject = RootNamespace + "." + StartupObject;

            return true;
        }

        private static void WriteFile(string fileName, string fileContent)
        {
            File.WriteAllText(fileName, fileContent);
        }

        private static void DeleteFile(string fileName)
        {
            if (File.Exists(fileName))
                File.Delete(fileName);
        }

        /// <summary>
        /// Only IOException and its subclasses are swallowed; other exceptions still reach MSBuild.
        /// </summary>
        private static void IgnoreIOException(Action fileOperation)
        {
            try
            {
                fileOperation();
            }
            catch (IOException)
            {
            }
        }
    }
}
