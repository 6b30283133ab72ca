using System.Collections.Generic;
using System.ComponentModel;
using Ranorex.Core.Recorder;
using Xunit;

namespace Ranorex.Controls.Tests
{
    /// <summary>
    /// The recorder's property grid shows a recording item through the description provider the core names: a
    /// property bound to a module variable shows the variable, and as sub-properties the variable's default value
    /// and the bound variable.
    /// </summary>
    public class RecordItemPropertiesTests
    {
        private static RecordItem DelayBoundTo(string defaultValue)
        {
            var table = new RecordTable("Login", new List<RecordItem>());
            table.VariableStore.AddVariable("Wait", defaultValue);
            var item = new ExplicitDelayRecordItem(Duration.FromMilliseconds(500), "", table);
            item.Bind(ExplicitDelayRecordItem.DurationTarget, "Wait");
            return item;
        }

        [Fact]
        public void BoundPropertyShowsItsVariableAndTheVariablesDefaultValue()
        {
            var item = DelayBoundTo("2s");
            var duration = TypeDescriptor.GetProperties(item)["Duration"];
            var value = duration.GetValue(item);

            Assert.Equal("$Wait", duration.Converter.ConvertToString(value));
            var parts = duration.Converter.GetProperties(value);
            Assert.Equal(new[] { "Default value ($Wait)", "Bound Variable" }, new[] { parts[0].DisplayName, parts[1].DisplayName });
            Assert.Equal(Duration.Parse("2s"), parts[0].GetValue(item));
        }

        [Fact]
        public void VariableWhoseDefaultIsNoValidValueIsShownAsInvalid()
        {
            var item = DelayBoundTo("soon");
            var duration = TypeDescriptor.GetProperties(item)["Duration"];

            Assert.Equal("Property value is not valid", duration.Converter.ConvertToString(duration.GetValue(item)));
        }
    }
}
