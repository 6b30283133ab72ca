/*
 * Builds a weight rule from XML whose one condition has a source and an attribute but no match
 * value. The test checks that the clone keeps that condition with Match still null.
 */
using Ranorex.Libs.Xml;
using Xunit;

namespace Ranorex.Core.Tests
{
    public class AttributeWeightConfigTests
    {
        [Fact]
        public void RuleWithAConditionWithoutMatchIsCloned()
        {
            var rule = new AttributeWeightConfig.WeightRule(XmlDoc.CreateFromString(
                "<rule name=\"No title\" capability=\"button\" attribute=\"text\" setweight=\"0\">" +
                "<condition source=\"parent\" attribute=\"title\" /></rule>"));

            var clone = rule.Clone();

            var condition = Assert.Single(clone.Conditions);
            Assert.Equal("parent", condition.Source);
            Assert.Equal("title", condition.Attribute);
            Assert.Null(condition.Match);
        }
    }
}
