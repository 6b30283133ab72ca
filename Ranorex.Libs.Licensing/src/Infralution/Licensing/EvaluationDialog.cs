/*
 * Builds a modal WinForms dialog in code, showing the remaining evaluation days with Continue,
 * Install License, Exit and, optionally, About buttons. The days left come from the license's
 * validity date when a license is given, otherwise from the trial counter when a password is
 * given, and are 0 when neither is given. Each ShowDialog call builds a new form, and the button
 * clicked decides the returned result.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Core.License;

namespace Infralution.Licensing
{
    /// <summary>
    /// Tells the user how long the evaluation lasts and lets him continue it (while days are left),
    /// install a license or exit.
    /// </summary>
    internal class EvaluationDialog : IDisposable
    {
        private readonly string productName;
        private readonly string password;
        private readonly AuthenticatedLicense license;
        private Form form;

        public EvaluationDialog(string productName, string password, AuthenticatedLicense license)
        {
            this.productName = productName;
            this.password = password;
            this.license = license;
        }

        /// <summary>
        /// Optional about dialog, opened from the dialog's "About" button
        /// </summary>
        public Form AboutDialog { get; set; }

        public int DaysLeft
        {
            get
            {
                if (license != null)
                    return Math.Max(0, (LicenseHelper.SubscriptionValidUntil(license).Date - DateTime.Today).Days + 1);
                // With neither a license nor a password, the evaluation counts as having no days
                // left.
                return password == null ? 0 : LicenseHelper.GetTrialDaysLeft();
            }
        }

        public EvaluationDialogResult ShowDialog()
        {
            var daysLeft = DaysLeft;
            // With no days left, the invalid text is shown only when there is neither a license
            // nor a password; otherwise the expired text is shown.
            var message = daysLeft > 0
                ? string.Format("{0}: {1} day(s) of evaluation left.", productName, daysLeft)
                : (license == null && password == null ? LicenseResources.EvaluationInvalidMsg : LicenseResources.EvaluationExpiredMsg);

            // Exit stays the result when the window is closed without clicking a button.
            var result = EvaluationDialogResult.Exit;
            form = new Form { Text = productName, FormBorderStyle = FormBorderStyle.FixedDialog, MaximizeBox = false, MinimizeBox = false, StartPosition = FormStartPosition.CenterScreen, ClientSize = new Size(420, 130) };
            form.Controls.Add(new Label { Text = message, Location = new Point(12, 12), Size = new Size(396, 60) });
            // Continue is disabled once no evaluation days are left, so the user can only install
            // a license or exit.
            AddButton("Continue", 12, daysLeft > 0, () => result = EvaluationDialogResult.Continue);
            AddButton("Install License", 112, true, () => result = EvaluationDialogResult.InstallLicense);
            AddButton("Exit", 212, true, () => result = EvaluationDialogResult.Exit);
            if (AboutDialog != null)
                AddButton("About", 312, true, null);
            form.ShowDialog();
            return result;
        }

        public void Dispose()
        {
            // Releases only the form built by the most recent ShowDialog call.
            form?.Dispose();
            form = null;
        }

        private void AddButton(string text, int left, bool enabled, Action onClick)
        {
            var button = new Button { Text = text, Location = new Point(left, 90), Size = new Size(95, 25), Enabled = enabled };
            button.Click += (s, e) =>
            {
                // About opens its dialog owned by this form and leaves this form open. The other
                // buttons record their result and then close the form, which ends ShowDialog.
                if (onClick == null)
                {
                    AboutDialog.ShowDialog(form);
                    return;
                }
                onClick();
                form.Close();
            };
            form.Controls.Add(button);
        }
    }
}
