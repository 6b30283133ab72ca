using Ranorex.Core;
using Xunit;

namespace Ranorex.Plugin.Java.Tests
{
    public class FxTableCellTests
    {
        static object TextOfCell(object cellValue)
        {
            // as AddTableRowCells builds a cell from the value the table's cell value callback returns
            using (FlavorElement.__ForTestingOnly__DisableFlavorCheck())
                return new FxTableCellFlavorElement(null, cellValue, null, null, null, 0, 0).GetAttributeValue(null, "text");
        }

        [Fact]
        public void AnEmptyCellHasNoTextAndAPlainValueGivesItsText()
        {
            Assert.Null(TextOfCell(null));
            Assert.Equal("42", TextOfCell(42));
        }
    }
}
