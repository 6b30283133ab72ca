/*
 * Shows a fixed-size modal window with the subscription-expired text and two buttons, and reports
 * which button closed it. The form is kept in a field so that Dispose can release it after
 * ShowDialog returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Infralution.Licensing
{
    /// <summary>
    /// Tells the user that his license has expired and lets him install another license or exit.
    /// </summary>
    internal class LicenseExpiredDialog : IDisposable
    {
        private readonly string productName;
        private Form form;

        public LicenseExpiredDialog(string productName, string password, AuthenticatedLicense license)
        {
            this.productName = productName;
        }

        public LicenseExpiredDialogResult ShowDialog()
        {
            // Starts as Exit, so closing the window through its title bar or the keyboard also
            // reports Exit.
            var result = LicenseExpiredDialogResult.Exit;
            form = new Form { Text = productName, FormBorderStyle = FormBorderStyle.FixedDialog, MaximizeBox = false, MinimizeBox = false, StartPosition = FormStartPosition.CenterScreen, ClientSize = new Size(320, 130) };
            form.Controls.Add(new Label { Text = LicenseResources.SubscriptionLicenseExpired, Location = new Point(12, 12), Size = new Size(296, 60) });
            var install = new Button { Text = "Install License", Location = new Point(12, 90), Size = new Size(95, 25) };
            // Each handler writes the captured local before closing the form, so ShowDialog below
            // returns that button's choice.
            install.Click += (s, e) => { result = LicenseExpiredDialogResult.InstallLicense; form.Close(); };
            var exit = new Button { Text = "Exit", Location = new Point(112, 90), Size = new Size(95, 25) };
            exit.Click += (s, e) => { result = LicenseExpiredDialogResult.Exit; form.Close(); };
            form.Controls.Add(install);
            form.Controls.Add(exit);
            form.ShowDialog();
            return result;
        }

        public void Dispose()
        {
            form?.Dispose();
            form = null;
        }
    }
}
