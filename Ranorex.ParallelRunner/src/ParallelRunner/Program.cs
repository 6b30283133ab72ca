/*
 * Entry point that picks one mode from the command line: show help, create a template workbook,
 * print the combinations, or run the suite in parallel for each combination. Help and template
 * creation are checked before the parse result, so they work even when parsing failed or other
 * required arguments are missing. Any exception ends in exit code 1 with a message on the console.
 * A FileFormatException tagged with a file path is reported as corrupted data in that file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ranorex.Common.Extensions;
using Ranorex.Tools;

namespace ParallelRunner
{
    internal class Program
    {
        /// <summary>
        /// 0 means success and 1 means error; ParallelExecutor also uses these values to combine
        /// the runs' exit codes.
        /// </summary>
        internal static class ExitCodes
        {
            public const int Success = 0;
            public const int Error = 1;
        }

        public static int Main(string[] args)
        {
            try
            {
                return Run(args);
            }
            catch (FileFormatException ex) when (ex.Data.Contains("file"))
            {
                object path = ex.Data["file"];
                Console.WriteLine($"{path} contains corrupted data");
                return ExitCodes.Error;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return ExitCodes.Error;
            }
        }

        private static int Run(string[] args)
        {
            bool parsed = CommandLineOptions.TryParse(args, out CommandLineOptions cmdOptions, out var errorMessage);

            // cmdOptions is assigned even when parsing failed, so these flags can be read before
            // parsed is checked.
            if (cmdOptions.ShowHelp)
            {
                Console.WriteLine(cmdOptions.GetHelp());
                return ExitCodes.Success;
            }

            if (cmdOptions.CreateTemplate)
            {
                CreateTemplate(cmdOptions.TemplateFile);
                return ExitCodes.Success;
            }

            if (!parsed)
            {
                Console.WriteLine(errorMessage);
                return ExitCodes.Error;
            }

            var combinations = CapabilitiesCombinator.CreateFrom(cmdOptions.CapabilitiesMatrixFilename.ToFilePath().ToAbsolute());
            // Print mode needs only the matrix; CheckOptionCombinations already accepted it
            // without a test suite or endpoint.
            if (cmdOptions.PrintCombinations)
            {
                PrintCombinations(combinations, cmdOptions.PrintCombinationsAsJson);
                return ExitCodes.Success;
            }

            var runOptions = CreateRunOptions(
                cmdOptions.TestSuiteFilename,
                cmdOptions.OutputDirectory,
                cmdOptions.TestExecutableOptions);

            var executor = new ParallelExecutor(
                Ranorex.Common.Time.Clock.Instance,
                new Ranorex.Common.IO.FileSystemService(),
                runOptions,
                combinations);

            // Start blocks until every run has finished and assigns Result and ExitCode before it
            // returns, so reading Value afterwards finds both set.
            executor.Start(cmdOptions.Endpoint.ToName());
            PrintRunSummary(executor.Result.Value);
            return executor.ExitCode.Value;
        }

        private static void PrintCombinations(
            IList<Ranorex.Tools.Data.IndexedCapabilityCombination> combinations,
            bool asJson)
        {
            foreach (var combination in combinations)
            {
                if (asJson)
                {
                    // The -7 alignment left-justifies the label in at least seven characters;
                    // "[1]:" gets three trailing spaces, and longer labels are not cut.
                    Console.WriteLine($"{"[" + combination.Name + "]:",-7}{combination.ToJson()}");
                }
                else
                {
                    Console.WriteLine($"{"[" + combination.Name + "]:",-7}{combination}");
                }
            }
        }

        private static void PrintRunSummary(string summary)
        {
            Console.WriteLine();
            Console.WriteLine("Run summary:");
            Console.WriteLine();
            Console.WriteLine(summary);
        }

        private static ParallelRunOptions CreateRunOptions(
            string testSuiteFileName,
            string outputDirectory,
            IList<string> testExecutableOptions)
        {
            // A blank or missing output directory becomes None rather than a path.
            var dirPath = outputDirectory.IsNullOrWhiteSpace()
                ? Ranorex.Common.Types.Opt<Ranorex.Common.Types.DirPath>.None
                : outputDirectory.ToDirPath().ToOpt();

            return new ParallelRunOptions(
                testSuiteFileName.ToFilePath().ToAbsolute(),
                dirPath,
                testExecutableOptions.Select(o => o.ToName()).ToList());
        }

        private static void CreateTemplate(string templateFile)
        {
            // A name without an extension gets .xlsx: "matrix" becomes "matrix.xlsx", while
            // "matrix.xls" is kept as given.
            string fileName = templateFile.IsNullOrWhiteSpace()
                ? "CapabilitiesMatrix.xlsx"
                : templateFile;

            if (Path.GetExtension(fileName).IsNullOrEmpty())
            {
                fileName = Path.ChangeExtension(fileName, ".xlsx");
            }

            // The template is embedded in this assembly. File.Create overwrites any existing file
            // of the same name, and the message shows the file stream's full path.
            using (Stream stream = typeof(Program).Assembly.GetManifestResourceStream(
                "Ranorex.Tools.Resources.CapabilitiesMatrixTemplate.xlsx"))
            using (FileStream fileStream = File.Create(fileName))
            {
                stream.Seek(0, SeekOrigin.Begin);
                stream.CopyTo(fileStream);
                Console.WriteLine($"'{fileStream.Name}' created.");
            }
        }
    }
}
