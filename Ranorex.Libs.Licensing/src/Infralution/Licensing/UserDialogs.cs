using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Infralution.Licensing
{
    /// <summary>
    /// Opens licensing web pages in the default browser. If a launch fails, the user is shown the
    /// URL instead.
    /// </summary>
    internal static class UserDialogs
    {
        /// <summary>
        /// Show the Eula link 
        /// </summary>
        internal static void ShowEula(IWin32Window owner)
        {
            OpenBrowser(LicenseResources.EulaLink, owner,
                LicenseResources.EulaInstructionText,
                LicenseResources.EulaTitle);
        }

        /// <summary>
        /// Show the Privacy Statement link
        /// </summary>
        /// <param name="owner"></param>
        internal static void ShowPrivacyStatement(IWin32Window owner)
        {
            OpenBrowser(LicenseResources.PrivacyStatementLink, owner,
                LicenseResources.PrivacyStatementInstructionText,
                LicenseResources.PrivacyStatementTitle);
        }

        /// <summary>
        /// Show the Buy Now link
        /// </summary>
        internal static void BuyNow(IWin32Window owner)
        {
            OpenBrowser(LicenseResources.BuyNowLink, owner,
                LicenseResources.BuyNowInstructionText,
                LicenseResources.BuyNowTitle);
        }

        /// <summary>
        /// Show the help link with specified url
        /// </summary>
        /// <param name="owner">The form that should own any dialog boxes sot hat they are modal</param>
        internal static void ShowHelp(IWin32Window owner, string url)
        {
            // Unlike the other instruction texts, HelpInstructionText is a format string whose {0}
            // receives the url.
            OpenBrowser(url, owner,
                String.Format(LicenseResources.HelpInstructionText, url),
                LicenseResources.HelpTitle);
        }

        /// <summary>
        /// Contact support
        /// </summary>
        internal static void ContactSupport(IWin32Window owner)
        {
            OpenBrowser(LicenseResources.SupportQueryUrl, owner,
                LicenseResources.ContactSupportInstructions,
                LicenseResources.ContactSupportTitle);
        }

        internal static void OfflineSubscriptionManager(IWin32Window owner, string url)
        {
            // There is no fallback here, unlike OpenBrowser. A launch failure propagates to the
            // caller.
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true }); // will use default browser as program filename
        }



        #region Private Members

        // Opens url in browser or displays error message with url in case of error
        private static void OpenBrowser(string url, IWin32Window owner, string failText, string failTitle)
        {
            // Launch process 
            try
            {
                // UseShellExecute must be true to open a URL. On .NET its default is false, and
                // starting a URL then throws.
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch
            {
                //// Could not launch it, try to copy it to clipboard
                Misc.TryClipboardSetText(url);
                {
                    // The url is repeated in the message so the page can still be reached by hand.
                    // Passing owner keeps the box modal to that window.
                    MessageBox.Show(owner, $"{failText} ({LicenseResources.UrlCopiedToClipboardText}):\r\n{url}", failTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }
        #endregion

    }
}
