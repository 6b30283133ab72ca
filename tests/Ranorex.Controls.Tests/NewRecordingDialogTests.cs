using System.Linq;
using System.Windows.Forms;
using Ranorex.Controls.Presenter;
using Ranorex.Controls.Views.NewRecording;
using Ranorex.Controls.Views.NewRecording.Pages;
using Xunit;

namespace Ranorex.Controls.Tests
{
    /// <summary>
    /// The recorder's prompt when a recording is resumed on a host that cannot record: the new-recording dialog on the
    /// resume presenter, as the item recorder opens it.
    /// </summary>
    public class NewRecordingDialogTests
    {
        [Fact]
        public void ResumingOnAHostThatCannotRecordShowsTheWarningAndCancelKeepsTheRecordingStopped()
        {
            using (var form = new NewRecordingForm("Recording1", new ResumeRemoteRecordingPresenter()))
            {
                form.Show();
                Application.DoEvents();

                var page = form.Controls.Find("RemoteEndpointWarning", true).OfType<RemoteEndpointWarning>().Single();
                Assert.Equal("Recording1", form.Text);
                Assert.True(form.HideNavigation);

                ((System.Windows.Forms.Button)page.Controls.Find("btnCancel", true).Single()).PerformClick();

                Assert.Equal(DialogResult.Cancel, form.DialogResult);
                Assert.Equal(Models.Technology.None, form.State.ChoosenTechnology);
            }
        }
    }
}
