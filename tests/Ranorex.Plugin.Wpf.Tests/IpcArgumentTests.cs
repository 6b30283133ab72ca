/*
 * Checks that automation argument values survive a round trip through the JSON serializer of the
 * IPC formatter factory. Values are wrapped by AutomationArgumentInfo.From, written to text and
 * read back as an array, and the tests compare what comes back. A value of a type outside the
 * supported set comes back without its value but keeps its type name.
 */
using System;
using System.IO;
using Ranorex.Core.Contracts;
using Ranorex.Core.Ipc;
using StreamJsonRpc;
using Xunit;

namespace Ranorex.Plugin.Wpf.Tests
{
    public class IpcArgumentTests
    {
        // the JSON channel to the WPF process carries an argument's value in its serialized form
        static AutomationArgumentInfo[] AcrossTheJsonChannel(params object[] values)
        {
            // The cast throws InvalidCastException if the factory returns another kind of
            // formatter for false.
            var serializer = ((JsonMessageFormatter)FormatterFactory.GetFormatter(false)).JsonSerializer;
            var text = new StringWriter();
            serializer.Serialize(text, AutomationArgumentInfo.From(values));
            return (AutomationArgumentInfo[])serializer.Deserialize(new StringReader(text.ToString()), typeof(AutomationArgumentInfo[]));
        }

        [Fact]
        public void ArgumentValuesCrossTheJsonChannel()
        {
            var arguments = AcrossTheJsonChannel(48, "ok", true, DayOfWeek.Friday, new[] { 1, 2 }, new System.Drawing.Point(3, 4));

            // xUnit compares nested arrays element by element, so the int[] {1, 2} matches even
            // though it is a new array.
            Assert.Equal(new object[] { 48, "ok", true, DayOfWeek.Friday, new[] { 1, 2 }, new System.Drawing.Point(3, 4) },
                Array.ConvertAll(arguments, a => a.Value));
        }

        [Fact]
        public void AnArgumentValueOfATypeThatIsNoAutomationValueIsNotRead()
        {
            var arguments = AcrossTheJsonChannel(new Version(1, 2));

            Assert.Null(arguments[0].Value);
            Assert.Equal("Version", arguments[0].Type);
        }
    }
}
