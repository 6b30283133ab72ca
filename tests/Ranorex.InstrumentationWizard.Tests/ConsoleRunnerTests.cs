/*
 * Runs the instrumentation wizard's ConsoleRunner on parsed command-line options with the user
 * profile redirected to a fresh temporary folder. The constructor saves four profile-related
 * environment variables and points them at that folder, and Dispose restores them and deletes the
 * preloader file and the folder. Each test parses a command line with the page's options type,
 * runs the runner with Console.Out captured, then checks the printed text and whether mm.cfg was
 * written. The environment and Console.Out are process-wide, so each test changes and restores
 * them around its run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ranorex.Controls;
using Ranorex.Core;
using Ranorex.Core.CmdLine;
using Ranorex.Core.Instrumentation;
using Ranorex.Libs;
using Xunit;

namespace Ranorex.InstrumentationWizard.Tests
{
    /// <summary>
    /// The wizard's console runner on the options its start parses from a command line: the Flex page, whose worker
    /// writes the Flash player's configuration into the user profile. The start's OptionsFactory.Init scans the
    /// core's types for the page switch; under Mono that scan stops at the core's WPF types, so the options type of
    /// the page is given to the factory here.
    /// </summary>
    public class ConsoleRunnerTests : IDisposable
    {
        private readonly string profile = Path.Combine(Path.GetTempPath(), "wizard-profile-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The preloader is looked for in the Ranorex assembly folder; only the success test
        /// creates it there, and File.Delete in Dispose does not throw when it is missing.
        /// </summary>
        private readonly string preloader = Path.Combine(RanorexEnvironment.GetRanorexAssemblyDir(), "RanorexAutomation.swf");
        private readonly Dictionary<string, string> savedVariables = new Dictionary<string, string>();

        public ConsoleRunnerTests()
        {
            Directory.CreateDirectory(profile);
            foreach (var name in new[] { "USERPROFILE", "HOMEDRIVE", "HOMEPATH", "XDG_CONFIG_HOME" })
                savedVariables[name] = Environment.GetEnvironmentVariable(name);
            Environment.SetEnvironmentVariable("USERPROFILE", profile);
            // An empty value removes HOMEDRIVE from the process, so HOMEPATH alone names the
            // profile folder.
            Environment.SetEnvironmentVariable("HOMEDRIVE", "");
            Environment.SetEnvironmentVariable("HOMEPATH", profile);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", profile);
        }

        public void Dispose()
        {
            foreach (var pair in savedVariables)
                Environment.SetEnvironmentVariable(pair.Key, pair.Value);
            File.Delete(preloader);
            Directory.Delete(profile, true);
        }

        private static CommonOptions ParseOptions(string commandLine, Type pageOptions, out IList<OptionError> errors)
        {
            // The page's options type is passed in so the factory recognizes the page's own
            // switches beside the common ones.
            return OptionsFactory.CreateOptions<CommonOptions>(new CommandLine(commandLine).Parameters, pageOptions, out errors);
        }

        private static string Run(CommonOptions options)
        {
            var output = new StringWriter();
            var console = Console.Out;
            // Output is captured by swapping Console.Out; the finally block puts the original back
            // even when Run throws, as the refused-page test expects.
            Console.SetOut(output);
            try
            {
                new ConsoleRunner().Run(options);
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        [Fact]
        public void FlexPageActivatesThePreloaderInTheProfilesFlashConfiguration()
        {
            // An empty file is enough, since the runner only needs the preloader to exist.
            File.WriteAllText(preloader, "");
            var options = ParseOptions("Ranorex.InstrumentationWizard.exe /p:flex /pl:true /ft:true", typeof(FlexOptions), out var errors);

            var output = Run(options);

            Assert.Empty(errors);
            Assert.StartsWith("SUCCESS: ", output);
            var configuration = File.ReadAllText(Path.Combine(profile, "mm.cfg"));
            // The file must hold exactly the preloader's full path and the trace switch, each line
            // ending in CRLF.
            Assert.Equal("PreloadSwf=" + Path.GetFullPath(preloader) + "\r\nTraceOutputFileEnable=1\r\n", configuration);
        }

        [Fact]
        public void FlexPageWithoutThePreloaderPrintsTheError()
        {
            // No preloader file is created, so the runner must report it missing.
            var options = ParseOptions("Ranorex.InstrumentationWizard.exe /p:flex /pl:true", typeof(FlexOptions), out _);

            var output = Run(options);

            Assert.StartsWith("ERROR: The Ranorex Flash/Flex Preloader could not be found.", output);
            // On that error, no configuration is written into the profile.
            Assert.False(File.Exists(Path.Combine(profile, "mm.cfg")));
        }

        [Fact]
        public void PageWithoutAWorkerIsRefused()
        {
            // The select page is parsed with only the common options, and the runner throws
            // ArgumentException for it.
            var options = ParseOptions("Ranorex.InstrumentationWizard.exe /p:select", typeof(CommonOptions), out _);

            var error = Assert.Throws<ArgumentException>(() => Run(options));
            Assert.StartsWith("Unknown page/technology specified.", error.Message);
        }
    }
}
