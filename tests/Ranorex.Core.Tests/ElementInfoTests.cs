/*
 * Round-trips an ElementInfo through XML. The info is written into an item node, that node's text
 * is parsed into a fresh document, and both paths are compared after loading.
 */
using System;
using Ranorex.Libs.Xml;
using Xunit;

namespace Ranorex.Core.Tests
{
    public class ElementInfoTests
    {
        [Fact]
        public void SavedRobustPathIsLoadedAgain()
        {
            var info = new ElementInfo(null, new RxPath("/form[@title='Calculator']/button[@text='1']"),
                new RxPath("/form[@title='Calculator']//button[@text='1']"), null, "Recording1", Guid.NewGuid());
            var node = XmlDoc.CreateFromString("<item />");
            info.AddToXmlNode(node);

            // Parsing node.ToXmlString() again, instead of reusing node, shows the paths survive
            // as text and not only as objects held in memory.
            var loaded = ElementInfo.FromParentNode(XmlDoc.CreateFromString(node.ToXmlString()));

            Assert.Equal(info.Path.ToString(), loaded.Path.ToString());
            // RobustPath is read with ?., so a load that drops it fails this equality instead of
            // throwing.
            Assert.Equal(info.RobustPath.ToString(), loaded.RobustPath?.ToString());
        }
    }
}
