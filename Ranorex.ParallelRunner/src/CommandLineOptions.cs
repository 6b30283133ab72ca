/*
 * Splits the raw arguments into options for this tool and pass-through options for the test
 * executable. The tool's own options are parsed with the CommandLine library into the attributed
 * properties. TryParse then checks that the selected mode has the files and endpoint it needs.
 * TryParse assigns an options instance even when it returns false, so callers can still read the
 * help and template flags.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CommandLine;
using CommandLine.Text;
using Ranorex.Common.Extensions;
using Ranorex.Common.Validation;

namespace Ranorex.Tools
{
    internal sealed class CommandLineOptions
    {
        /// <summary>
        /// Any argument that begins with this prefix is forwarded to the test executable and never
        /// reaches the parser.
        /// </summary>
        private const string TestExeOptionChar = "/";

        public static bool TryParse(
            string[] args,
            out CommandLineOptions options,
            out string errorMessage)
        {
            args.CheckNotNull(nameof(options));
            // Both filters keep the original order; for "-t a.exe /pa:x -e ep" the parser gets "-t
            // a.exe -e ep" and the test executable gets "/pa:x". A value starting with "/" is
            // diverted even when it follows an option that expects a value.
            string[] options2parse = args.Where(o => !o.StartsWith(TestExeOptionChar)).ToArray();
            string[] testSuiteOptions = args.Where(o => o.StartsWith(TestExeOptionChar)).ToArray();

            options = new CommandLineOptions(testSuiteOptions);
            // With IgnoreUnknownArguments false, any unrecognised dash option makes parsing fail.
            Parser parser = new Parser(s => { s.IgnoreUnknownArguments = false; });

            // The parser fills the properties of the existing options instance, which already
            // holds the pass-through arguments.
            bool parsed = parser.ParseArguments(options2parse, options);

            if (!parsed)
            {
                // On a parse failure, the error message is the complete help text rather than a
                // specific complaint.
                errorMessage = options.GetHelp();
                return false;
            }

            return options.CheckOptionCombinations(out errorMessage);
        }

        [Option('t', "testsuite", Required = false, HelpText =
            "The .exe file of the test suite to be executed in parallel for the given capability sets.")]
        public string TestSuiteFilename { get; set; }

        [Option('m', "matrix", Required = false, HelpText =
            "Excel file containing the capability sets.")]
        public string CapabilitiesMatrixFilename { get; set; }

        [Option('h', "help", HelpText = "Displays this command list.")]
        public bool ShowHelp { get; set; }

        [Option('e', "endpoint", Required = false, HelpText =
            "Name of the endpoint where the test suite is being executed.")]
        public string Endpoint { get; set; }

        [Option('p', "print", Required = false, HelpText =
            "Prints all capability combinations from the Excel file to the console.")]
        public bool PrintCombinations { get; set; }

        [Option('j', "json", Required = false, HelpText =
            "In combination with the print command, the capabilities are displayed in JSON format.")]
        public bool PrintCombinationsAsJson { get; set; }

        [Option('o', "output", Required = false, HelpText =
            "Relative or absolute output directory for JSON config and report files.")]
        public string OutputDirectory { get; set; }

        [Option('c', "create", Required = false, HelpText =
            "Creates a template Excel for defining capability sets.")]
        public bool CreateTemplate { get; set; }

        /// <summary>
        /// The first positional argument, used as the file name when a template is created.
        /// </summary>
        [ValueOption(0)]
        public string TemplateFile { get; set; }

        /// <summary>
        /// Callers get a read-only view, so the forwarded arguments cannot be changed after
        /// parsing.
        /// </summary>
        public IList<string> TestExecutableOptions
        {
            get { return testExecutableOptions.AsReadOnly(); }
        }

        private List<string> testExecutableOptions = new List<string>();

        /// <summary>
        /// The constructor is private, so instances come only from TryParse.
        /// </summary>
        private CommandLineOptions(IList<string> testExecutableOptions)
        {
            this.testExecutableOptions.AddRange(testExecutableOptions);
        }

        /// <summary>
        /// Builds the option list from this type's Option attributes through the library's
        /// HelpText, then appends fixed usage lines for the run, create and print modes.
        /// </summary>
        public string GetHelp()
        {
            HelpText help = new HelpText();
            help.MaximumDisplayWidth = 100;
            help.AdditionalNewLineAfterOption = false;
            help.AddDashesToOption = true;
            help.Heading = "Ranorex Parallel Runner";
            help.Copyright = "Copyright © 2017 Ranorex GmbH";
            help.AddPreOptionsLine("\nArguments:");
            help.AddOptions(this);

            var sb = new StringBuilder();
            sb.Append(help.ToString());
            sb.AppendLine();

            sb.AppendLine("Usage:");
            sb.AppendLine();
            sb.AppendLine("   Ranorex.ParallelRunner.exe -t <file> -m <file> -e <endpoint> [-o <path>]");
            sb.AppendLine("   Ranorex.ParallelRunner.exe -c [<file>]");
            sb.AppendLine("   Ranorex.ParallelRunner.exe -m <file> -p [-j]");

            return sb.ToString();
        }

        private void Help_FormatOptionHelpText(object sender, FormatOptionHelpTextEventArgs e)
        {
            Console.WriteLine();
        }

        /// <summary>
        /// Checks run in a fixed order, and the first failure supplies the message. A matrix file
        /// is required in every mode, print mode needs nothing more, and a run also needs an
        /// existing test suite and a non-blank endpoint. The help and create flags are not
        /// considered here; Program checks them before it looks at this result.
        /// </summary>
        private bool CheckOptionCombinations(out string message)
        {
            message = string.Empty;

            // File.Exists resolves a relative name against the current working directory and
            // returns false for a blank name.
            if (CapabilitiesMatrixFilename.IsNullOrWhiteSpace() || !File.Exists(CapabilitiesMatrixFilename))
            {
                message = CapabilitiesMatrixFilename.IsNullOrWhiteSpace()
                    ? "No capabilites file specified."
                    : $"Capabilities file '{CapabilitiesMatrixFilename}' does not exist.";
                return false;
            }

            if (PrintCombinations)
            {
                return true;
            }

            if (TestSuiteFilename.IsNullOrWhiteSpace() || !File.Exists(TestSuiteFilename))
            {
                message = TestSuiteFilename.IsNullOrWhiteSpace()
                    ? "No test suite specified."
                    : $"Test suite '{TestSuiteFilename}' does not exist.";
                return false;
            }

            // The endpoint is only checked for being blank; no lookup of the name takes place.
            if (string.IsNullOrWhiteSpace(Endpoint))
            {
                message = $"No Endpoint specified.";
                return false;
            }

            return true;
        }
    }
}
