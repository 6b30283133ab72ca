/*
 * Shows the licensing library's license installation dialog and, when it closes with OK, exits the
 * process unless a floating, local or subscription license can be found.
 */
using System;
using System.Windows.Forms;

using Infralution.Licensing;
using Ranorex;

namespace Ranorex.Controls
{
    /// <summary/>
    public static class LicenseInfo
    {
        /// <summary/>
        public static void ShowModal(IWin32Window owner)
        {
            AuthenticatedLicenseInstallForm licensingForm = CreateLicensingForm();

            // Closing with no result or with Cancel is turned into OK, so the license check below
            // still runs in those cases.
            licensingForm.FormClosing += (sender, e) =>
            {
                if (licensingForm.DialogResult == DialogResult.None || licensingForm.DialogResult == DialogResult.Cancel)
                {
                    licensingForm.DialogResult = DialogResult.OK;
                }
            };

            if (licensingForm.ShowDialog(owner) == DialogResult.OK)
            {
                PerformPostLicensingActivity();
            }
        }

        /// <summary/>
        public static void PerformPostLicensingActivity()
        {
            // Exits with code 1 only when all three lookups return null.
            if (Ranorex.Core.License.LicenseHelper.GetFloatingLicense() == null
                && Ranorex.Core.License.LicenseHelper.GetLocalLicense() == null
                && Ranorex.Core.License.LicenseHelper.GetSubscriptionLicense() == null)
            {
                // quit if user does not have a valid license.
                Environment.Exit(1);
            }
        }

        /// <summary>
        /// Pre-fills the dialog with the local license, the file it was read from and an about box.
        /// </summary>
        internal static AuthenticatedLicenseInstallForm CreateLicensingForm()
        {
            AuthenticatedLicense license = Ranorex.Core.License.LicenseHelper.GetLocalLicense(out string licenseFile);

            AuthenticatedLicenseInstallForm licensingForm = new AuthenticatedLicenseInstallForm();

            AboutBox about = new AboutBox();
            licensingForm.AboutDialog = about;
            licensingForm.ProductName = "Ranorex";
            licensingForm.LicenseFile = licenseFile;
            licensingForm.InstalledLicense = license;
            return licensingForm;
        }
    }
}
