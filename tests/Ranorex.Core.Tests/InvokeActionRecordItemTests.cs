/*
 * Loads a record item through the factory from an element that has only an action name and a
 * duration, with no argument children.
 */
using Ranorex.Core.Recorder;
using Ranorex.Libs.Xml;
using Xunit;

namespace Ranorex.Core.Tests
{
    public class InvokeActionRecordItemTests
    {
        [Fact]
        public void LegacyItemWithoutArgumentsLoads()
        {
            var node = XmlDoc.CreateFromString("<invokeactionrecorditem action=\"Focus\" duration=\"100ms\" />");

            var item = (InvokeActionRecordItem)RecordItemFactory.Create(node, null);

            Assert.Equal("Focus", item.ActionName);
            // The item is read through its IArguments view, which must report zero arguments
            // instead of failing.
            Assert.Equal(0, ((IArguments)item).ArgumentCount);
        }
    }
}
