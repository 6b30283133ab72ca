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
        private const string Base = "<suite id='s'><item id='a' name='A'/><item id='b' name='B'/></suite>";

        // Diffs base against mine and applies the diff onto theirs, as the merge tool does.
        private static XElement Merge(string mine, string theirs, MergeConflictResolverDelegate<XmlNode> resolver)
        {
            var builder = new TreeBuilder<XmlNode>(new XmlTreeAdapter());
            var baseTree = builder.Build(XmlDoc.CreateFromString(Base));
            var mineTree = builder.Build(XmlDoc.CreateFromString(mine));
            var theirsTree = builder.Build(XmlDoc.CreateFromString(theirs));

            var diff = TreeDiff<XmlNode>.Diff(baseTree, mineTree);
            var result = TreeDiff<XmlNode>.Apply(theirsTree, diff.ToList(), resolver, false);
            return XElement.Parse(result.Render().ToXmlString(XmlFormattingMode.None));
        }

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

            var conflict = Assert.Single(conflicts);
            Assert.Equal(ConflictType.AttributeModifyModify, conflict.Type);
            Assert.Equal("b", conflict.RelatedLeftNode.Identity);
            Assert.Equal("Mine", Names(merged)["b"]);
        }
    }
}
