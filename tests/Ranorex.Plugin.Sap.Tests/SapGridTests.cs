using Xunit;

namespace Ranorex.Plugin.Sap.Tests
{
    /// <summary>
    /// SAP GUI is not here, and the elements are created behind the licensing system (FlavorElement). A grid row's
    /// "selected" attribute is its index in the grid's SelectedRows text as <see cref="SapFlavorElement.ParseSelection"/>
    /// reads it.
    /// </summary>
    public class SapGridTests
    {
        [Fact]
        public void TheGridsSelectionTextListsSingleRowsAndRanges()
        {
            Assert.Equal(new[] { 0, 2, 3, 4, 7 }, SapFlavorElement.ParseSelection("0,2-4,,7"));
            Assert.Empty(SapFlavorElement.ParseSelection(""));
        }
    }
}
