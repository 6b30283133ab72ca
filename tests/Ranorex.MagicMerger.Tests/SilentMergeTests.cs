/*
 * Runs the merge program's silent merge in process, writing a base, a mine and a theirs version of
 * a file into a per-test folder. RunSilentMerge builds the command line, parses it into options
 * and input, then calls the XML merge with a resolver that records the conflict and throws. It
 * turns a merge error or any exception into exit code 1 and saves only on success, so a failed
 * merge leaves no output file. Tests check the exit code, the merged output, and the conflict or
 * exception the helper stored in its fields.
 */
using System;
using System.IO;
using Ranorex.Common.IO;
using Ranorex.Core;
using Ranorex.Core.CmdLine;
using Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge;
using Ranorex.Libs.Xml;
using Ranorex.Tools.Logic.Merging;
using Ranorex.Tools.Utils.Input;
using Ranorex.Tools.ViewModels.Implementations.Runtime.Utils;
using Xunit;

namespace Ranorex.MagicMerger.Tests
{
    /// <summary>
    /// The merge program's silent merge (-base: -mine: -theirs: -output: -force), as the version-control tools start
    /// it: the command line read into the program's input, the XML merge of the three versions, then the result saved
    /// or the merge refused. The program's window part is WPF; its exit codes: 0 merged, 1 failure.
    /// </summary>
    public class SilentMergeTests : IDisposable
    {
        /// <summary>
        /// {0} goes after the last entry of the flat child list and {1} after the last child in the
        /// hierarchy, so one test case is added in both places at once.
        /// </summary>
        const string Suite = @"<?xml version=""1.0"" encoding=""utf-8""?>
<testsuitedoc rxversion=""9.0"">
	<testsuiteentryhierarchy>
		<flatlistofchildren>
			<testsuite id=""b6a1f6a0-0000-4000-8000-000000000001"" name=""Suite"" />
			<testcase id=""b6a1f6a0-0000-4000-8000-000000000002"" name=""Smoke"" />
			<testcase id=""b6a1f6a0-0000-4000-8000-000000000003"" name=""Login"">
				<parameters>
					<param name=""User"" value=""alice"" />
				</parameters>
			</testcase>{0}
		</flatlistofchildren>
		<childhierarchy>
			<testsuite id=""b6a1f6a0-0000-4000-8000-000000000001"">
				<testcase id=""b6a1f6a0-0000-4000-8000-000000000002"" />
				<testcase id=""b6a1f6a0-0000-4000-8000-000000000003"" />{1}
			</testsuite>
		</childhierarchy>
	</testsuiteentryhierarchy>
</testsuitedoc>";

        /// <summary>
        /// {0} is the Buy button's text, {1} adds further items to the App folder after Buy.
        /// </summary>
        const string Repository = @"<?xml version=""1.0"" encoding=""utf-8""?>
<repository name=""ShopRepository"" id=""c0000000-0000-4000-8000-000000000000"" rxversion=""9.0"">
	<folder name=""App"" id=""c0000000-0000-4000-8000-000000000001"">
		<basepath>/form[@title='Shop']</basepath>
		<item name=""Buy"" id=""c0000000-0000-4000-8000-000000000002"" rxclass=""Button"">button[@text='{0}']</item>{1}
	</folder>
</repository>";

        // relative to the working folder: the program's path types take only drive-rooted paths as absolute
        readonly string folder = "merge-" + Guid.NewGuid().ToString("N");

        // what the program logs when it refuses a silent merge
        Exception failure;

        // the conflict that the merge left to the user
        MergeConflict<XmlNode> conflict;

        public SilentMergeTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// The flat-list entry and the hierarchy child go together: the same id, one filled into
        /// each placeholder of Suite.
        /// </summary>
        const string CheckoutEntry = @"
			<testcase id=""b6a1f6a0-0000-4000-8000-000000000004"" name=""Checkout"" />";
        const string CheckoutChild = @"
				<testcase id=""b6a1f6a0-0000-4000-8000-000000000004"" />";

        [Fact]
        public void TestSuiteChangedOnBothSidesMergesAndIsSaved()
        {
            // Mine adds a test case and theirs renames another, so the changes touch different
            // nodes and both must appear in the output.
            var exitCode = RunSilentMerge(".rxtst",
                string.Format(Suite, "", ""),
                string.Format(Suite, CheckoutEntry, CheckoutChild),
                string.Format(Suite, "", "").Replace("name=\"Smoke\"", "name=\"Smoke test\""));

            Assert.Equal(0, exitCode);
            var merged = File.ReadAllText(Path.Combine(folder, "output.rxtst"));
            Assert.Contains("name=\"Checkout\"", merged);
            Assert.Contains("name=\"Smoke test\"", merged);
        }

        [Fact]
        public void RepositoryChangedOnBothSidesMergesAndIsSaved()
        {
            // Mine adds a Cart item and theirs changes Buy's text; both changes must survive.
            var exitCode = RunSilentMerge(".rxrep",
                string.Format(Repository, "Buy", ""),
                string.Format(Repository, "Buy", @"
		<item name=""Cart"" id=""c0000000-0000-4000-8000-000000000003"" rxclass=""Button"">button[@text='Cart']</item>"),
                string.Format(Repository, "Buy now", ""));

            Assert.Equal(0, exitCode);
            var merged = File.ReadAllText(Path.Combine(folder, "output.rxrep"));
            Assert.Contains("name=\"Cart\"", merged);
            Assert.Contains("Buy now", merged);
        }

        [Fact]
        public void SameValueChangedDifferentlyOnBothSidesFailsAndWritesNothing()
        {
            // Both sides change the same parameter value from alice to different values; the
            // conflict reaches the resolver, which throws, so the helper returns 1 before Save.
            var exitCode = RunSilentMerge(".rxtst",
                string.Format(Suite, "", ""),
                string.Format(Suite, "", "").Replace("value=\"alice\"", "value=\"bob\""),
                string.Format(Suite, "", "").Replace("value=\"alice\"", "value=\"carol\""));

            Assert.Equal(1, exitCode);
            Assert.False(File.Exists(Path.Combine(folder, "output.rxtst")));
        }

        [Fact]
        public void ConflictInTheTestSuiteHierarchyIsShownAsSuch()
        {
            // Appends a hierarchy element with the given mode just before the root's closing tag;
            // the id stays the same, so only the mode differs between the versions.
            string WithHierarchy(string mode) => string.Format(Suite, "", "").Replace("</testsuitedoc>",
                "\t<testsuitehierarchy id=\"b6a1f6a0-0000-4000-8000-000000000009\" mode=\"" + mode + "\" />\n</testsuitedoc>");

            // Three different modes give a conflict on the same node, which the resolver stores in
            // the conflict field.
            var exitCode = RunSilentMerge(".rxtst", WithHierarchy("flat"), WithHierarchy("tree"), WithHierarchy("list"));

            Assert.Equal(1, exitCode);
            Assert.Equal("testsuitehierarchy", conflict.RelatedLeftNode.Name);
            // The stored left node must be classified as the suite hierarchy category.
            Assert.Equal(ConflictedNodeTypeCategory.Ts_TestSuiteHierarchy, ConflictedNodeInfo.FromNode(conflict.RelatedLeftNode).Value.NodeTypeCategory);
        }

        [Fact]
        public void UnknownFileTypeIsRefusedWithItsMessage()
        {
            const string Settings = @"<?xml version=""1.0"" encoding=""utf-8""?>
<settings><value name=""Browser"">chrome</value></settings>";

            // Only mine changes the value, yet the file type is not one the merge can read.
            var exitCode = RunSilentMerge(".xml", Settings, Settings.Replace("chrome", "edge"), Settings);

            Assert.Equal(1, exitCode);
            Assert.IsType<InvalidOperationException>(failure);
            // The message names the root element of the unreadable file.
            Assert.Equal("Could not read: `settings`", failure.Message);
            Assert.False(File.Exists(Path.Combine(folder, "output.xml")));
        }

        /// <summary>
        /// What the program does for a silent merge: its input from the command line, the XML merge with a resolver
        /// that refuses every conflict left to the user, the result saved unless the merge reports an error.
        /// </summary>
        int RunSilentMerge(string extension, string baseText, string mineText, string theirsText)
        {
            // Writes one version as base, mine or theirs plus the extension under the test folder
            // and returns its relative path.
            string Write(string name, string text)
            {
                var path = Path.Combine(folder, name + extension);
                File.WriteAllText(path, text);
                return path;
            }

            // The output path is only named here; nothing writes it unless Save runs.
            var commandLine = string.Format("-base:\"{0}\" -mine:\"{1}\" -theirs:\"{2}\" -output:\"{3}\" -force",
                Write("base", baseText), Write("mine", mineText), Write("theirs", theirsText), Path.Combine(folder, "output" + extension));
            // Any parse error fails the test, so a wrong option can't pass as a merge failure.
            var options = OptionsFactory.CreateOptions<CommandLineOptions>(new CommandLine(commandLine).Parameters, out var errors);
            Assert.Empty(errors);
            var input = AppInput.FromOptions(options);
            // The parsed input must be in silent mode, the mode that the resolver below takes part
            // in.
            Assert.True(input.SilentMode);

            try
            {
                // The resolver records the conflict and then throws, so any conflict left to the
                // user ends the merge; the progress and message callbacks ignore what they get.
                var result = new MergerLogicXml(new FileSystemService()).MergeFiles(
                    input,
                    c => { conflict = c; throw new Exception("Non trivial merge issue encountered"); },
                    value => { },
                    _ => { });
                // A reported merge error returns 1 without saving, which keeps the output file
                // absent.
                if (result.MergeError.HasValue)
                    return 1;
                result.Save();
                return 0;
            }
            catch (Exception ex)
            {
                // The exception is kept so a test can check its type and message.
                failure = ex;
                return 1;
            }
        }
    }
}
