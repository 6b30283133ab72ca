using System.Linq;
using Ranorex.Controls.Instrumentation;
using Ranorex.Core.Instrumentation;
using Xunit;

namespace Ranorex.Controls.Tests
{
    /// <summary>
    /// Pages of the instrumentation wizard, as the wizard form holds them: it asks a page for its next page
    /// whenever the page reports a status change. (The iOS page itself needs the device service, which the
    /// licence refusal here stops, so only the report is checked.)
    /// </summary>
    public class WizardFormTests
    {
        [Fact]
        public void PickingIosOnTheMobilePageTellsTheWizardToAskForTheNextPage()
        {
            using (var page = new MobileSelectionPage(new CommonOptions(CommonOptions.Technologies.MobileUserSelect)))
            {
                var changes = 0;
                page.StatusChanged += (s, e) => changes++;
                Assert.Null(page.NextPage);

                ((System.Windows.Forms.RadioButton)page.Controls.Find("radioButtonIos", true).Single()).Checked = true;

                Assert.Equal(1, changes);
            }
        }
    }
}
