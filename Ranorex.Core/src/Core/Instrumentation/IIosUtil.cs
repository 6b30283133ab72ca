using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Pkcs;

namespace Ranorex.Core.Instrumentation
{
    /// <summary>
    /// Provides common IOS related things.
    /// </summary>
    internal interface IIosUtil
    {
        /// <summary>
        /// Returns the encoded string passed the password hash.
        /// </summary>
        byte[] GetProtectedData(string plainText);

        /// <summary>
        /// Returns the decoded data passed the password hash.
        /// </summary>
        string GetUnprotectedData(byte[] data);

        /// <summary>
        /// Gets the data as SecureString.
        /// </summary>
        SecureString GetSecureString(string data);

        /// <summary>
        /// Checks if the certificate password is correct.
        /// </summary>
        bool IsCorrectPassword(string p12Path, SecureString pwd);

        /// <summary>
        /// Gets the warnings as HTML bullet list.
        /// </summary>
        string GetCertificateAndMobileProvisionWarningText(string certificateFileName, SecureString password, string provisionFileName);

        /// <summary>
        /// Returns the IpaStore directory.
        /// </summary>
        string IpaStore { get; }
    }
}
