/*
 * Lets code that only knows the core IIosUtil interface use the static IosUtil helpers: each
 * member passes its arguments straight to the IosUtil method of the same name and returns that
 * result unchanged, with no checks or state of its own.
 */
using System.Security;

using Ranorex.Core;
using Ranorex.Core.Instrumentation;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    /// <summary>
    ///     An Ios Util wrapper in order to use the interface which is defined in core assembly
    /// </summary>
    class IosUtilWrapper : IIosUtil
    {
        #region IIosUtil Members

        /// <inheritdoc />
        public byte[] GetProtectedData(string plainText)
        {
            return IosUtil.GetProtectedData(plainText);
        }

        /// <inheritdoc />
        public string GetUnprotectedData(byte[] data)
        {
            return IosUtil.GetUnprotectedData(data);
        }

        /// <inheritdoc />
        public SecureString GetSecureString(string data)
        {
            return IosUtil.GetSecureString(data);
        }

        /// <inheritdoc />
        public string GetCertificateAndMobileProvisionWarningText(string certificateFileName, SecureString password, string provisionFileName)
        {
            // The password SecureString is handed on by reference; this wrapper neither copies nor
            // disposes it, so the caller keeps ownership.
            return IosUtil.GetCertificateAndMobileProvisionWarningText(certificateFileName, password, provisionFileName);
        }

        /// <inheritdoc />
        public bool IsCorrectPassword(string p12Path, System.Security.SecureString pwd)
        {
            return IosUtil.IsCorrectPassword(p12Path, pwd);
        }

        /// <inheritdoc />
        public string IpaStore
        {
            // A fixed name: every instance reports the same value, and nothing here reads
            // configuration.
            get { return "InstrumentedIpa"; }
        }

        #endregion
    }
}
