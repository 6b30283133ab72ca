/*
 * Design-time login panel prefilled with a protocol, a server path, a user name, a password held
 * as a SecureString and a checked save-credentials box, so the designer shows a filled form.
 */
namespace Ranorex.Integrations.TestRail.Controls.ViewModels.DesignTime
{
    using System.Linq;
    using System.Security;
    using Connection;

    internal sealed class ConnectionLoginDesignTimeViewModel : ConnectionLoginViewModel
    {
        public ConnectionLoginDesignTimeViewModel()
        {
            this.SelectedProtocolItem     = "http://";
            this.ServerUrl                = "localhost/testrail";
            this.UserName                 = "tester@company.example";
            this.Password                 = GetTestPassword();
            this.SaveCredentialsIsChecked = true;
            this.IsImportExportWizard     = false;
        }

        /// <summary>
        /// Builds the SecureString by folding the literal's characters into it one at a time with
        /// AppendChar. Aggregate returns the instance it was seeded with, so the caller gets one
        /// SecureString holding every character in order.
        /// </summary>
        private static SecureString GetTestPassword()
        {
            var securePassword = "dumbpasswd".Aggregate(new SecureString(), (s, c) =>
                                                                             {
                                                                                 s.AppendChar(c);
                                                                                 return s;
                                                                             });
            return securePassword;
        }
    }
}
