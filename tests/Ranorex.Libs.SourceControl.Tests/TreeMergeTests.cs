/*
 * Checks the three-way tree merge on XML: three documents are built into trees, the changes from
 * base to mine are diffed and applied onto theirs, and conflicts are handed to a resolver the test
 * supplies. Merge uses the plain XML adapter with no processing and a fixed base; MergeFile also
 * takes a type-specific adapter and the repository or test suite processors run before and after
 * the merge. Results are rendered back to XML and parsed, and the tests check item names, the
 * conflicts recorded and the values the processors must preserve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge;
using Ranorex.Libs.Xml;
using Xunit;

namespace Ranorex.Libs.SourceControl.Tests
{
    public class TreeMergeTests
    {
        /// <summary>
        /// Two items, a and b, each named by its upper-case id; both sides in Merge are written as
        /// edits of this base.
        /// </summary>
        private const string Base = "<suite id='s'><item id='a' name='A'/><item id='b' name='B'/></suite>";

        // Diffs base against mine and applies the diff onto theirs, as the merge tool does.
        private static XElement Merge(string mine, string theirs, MergeConflictResolverDelegate<XmlNode> resolver) =>
            MergeFile(new XmlTreeAdapter(), t => t, t => t, Base, mine, theirs, resolver);

        // Merges a file as the merge tool does for its type: pre-process all three trees, diff base
        // against mine, apply onto theirs, post-process the result.
        private static XElement MergeFile(ITreeAdapter<XmlNode> adapter, Func<Tree<XmlNode>, Tree<XmlNode>> preProcess,
            Func<Tree<XmlNode>, Tree<XmlNode>> postProcess, string baseXml, string mine, string theirs,
            MergeConflictResolverDelegate<XmlNode> resolver)
        {
            var builder = new TreeBuilder<XmlNode>(adapter);
            // All three trees go through the same pre-processing, so the diff and the apply
            // compare trees in one form.
            var baseTree = preProcess(builder.Build(XmlDoc.CreateFromString(baseXml)));
            var mineTree = preProcess(builder.Build(XmlDoc.CreateFromString(mine)));
            var theirsTree = preProcess(builder.Build(XmlDoc.CreateFromString(theirs)));

            var diff = TreeDiff<XmlNode>.Diff(baseTree, mineTree);
            // The diff is applied onto theirs, not onto base, so changes made only on theirs stay
            // in the result unless the diff touches them.
            var result = postProcess(TreeDiff<XmlNode>.Apply(theirsTree, diff.ToList(), resolver, false));
            // Rendered without formatting and parsed again, so the tests can query the result with
            // LINQ to XML.
            return XElement.Parse(result.Render().ToXmlString(XmlFormattingMode.None));
        }

        /// <summary>
        /// Maps each item's id to its name; duplicate ids would make ToDictionary throw.
        /// </summary>
        private static Dictionary<string, string> Names(XElement root) =>
            root.Elements("item").ToDictionary(e => (string)e.Attribute("id"), e => (string)e.Attribute("name"));

        [Fact]
        public void CleanMergeKeepsBothSides()
        {
            var conflicts = new List<MergeConflict<XmlNode>>();
            var merged = Merge(
                "<suite id='s'><item id='a' name='A'/><item id='b' name='B'/><item id='c' name='C'/></suite>",
                "<suite id='s'><item id='a' name='A'/><item id='b' name='B2'/></suite>",
                c => { conflicts.Add(c); return ConflictResolution.Fail; });

            // Mine adds c and theirs renames b to B2; the changes touch different nodes, so no
            // conflict reaches the resolver and both changes appear.
            Assert.Empty(conflicts);
            Assert.Equal(new Dictionary<string, string> { { "a", "A" }, { "b", "B2" }, { "c", "C" } }, Names(merged));
        }

        [Fact]
        public void ConflictingEditsGoToTheResolver()
        {
            var conflicts = new List<MergeConflict<XmlNode>>();
            var merged = Merge(
                "<suite id='s'><item id='a' name='A'/><item id='b' name='Mine'/></suite>",
                "<suite id='s'><item id='a' name='A'/><item id='b' name='Theirs'/></suite>",
                c => { conflicts.Add(c); return ConflictResolution.TakeLeft; });

            // Both sides change b's name attribute, which gives exactly one conflict of type
            // AttributeModifyModify whose left node is b.
            var conflict = Assert.Single(conflicts);
            Assert.Equal(ConflictType.AttributeModifyModify, conflict.Type);
            Assert.Equal("b", conflict.RelatedLeftNode.Identity);
            // TakeLeft keeps the value from mine, so the left side of a conflict is the diffed
            // side.
            Assert.Equal("Mine", Names(merged)["b"]);
        }

        [Fact]
        public void RepositoryMergeKeepsPathsUnderFolderWithOwnAbsolutePath()
        {
            const string repo = "<repository id='r' name='Repo'><rootfolder id='root' name='Root'>"
                + "<appfolder id='app' name='App'><basepath>/form[@title='App']</basepath>"
                + "<appfolder id='dlg' name='Dialog'><basepath>/form[@title='Dialog']</basepath>"
                + "<item id='ok' name='{0}'>/form[@title='Dialog']//button[@text='OK']</item>"
                + "</appfolder></appfolder></rootfolder></repository>";

            var merged = MergeFile(new RepositoryXmlTreeAdapter(), RepositoryProcessor.ProcessBeforeMerge, RepositoryProcessor.ProcessAfterMerge,
                string.Format(repo, "Ok"), string.Format(repo, "OkButton"), string.Format(repo, "Ok"), c => ConflictResolution.Fail);

            // Only mine renames the item; its text, a full path under the nested folder that has
            // its own base path, must come out of the processors unchanged.
            var item = merged.Descendants("item").Single();
            Assert.Equal("OkButton", (string)item.Attribute("name"));
            Assert.Equal("/form[@title='Dialog']//button[@text='OK']", item.Value);
        }

        [Fact]
        public void TestSuiteMergeKeepsGlobalParameters()
        {
            const string suite = "<testsuitedoc rxversion='9.0'><testsuiteentryhierarchy><flatlistofchildren>"
                + "<testsuite id='s1' name='Suite'><parameters><param name='User' value='alice' /></parameters></testsuite>"
                + "<testcase id='c1' name='{0}' />"
                + "</flatlistofchildren><childhierarchy><testsuite id='s1'><testcase id='c1' /></testsuite></childhierarchy>"
                + "</testsuiteentryhierarchy></testsuitedoc>";

            var merged = MergeFile(new TestSuiteXmlTreeAdapter(), TestSuiteProcessor.ProcessBeforeMerge, TestSuiteProcessor.ProcessAfterMerge,
                string.Format(suite, "Login"), string.Format(suite, "LoginMine"), string.Format(suite, "Login"), c => ConflictResolution.Fail);

            // Only mine renames the test case; the rename is kept, and the suite's parameter must
            // still carry its value after the processors run.
            Assert.Equal("LoginMine", (string)merged.Descendants("testcase").First(e => e.Attribute("name") != null).Attribute("name"));
            Assert.Equal("alice", (string)merged.Descendants("param").Single().Attribute("value"));
        }
    }
}
