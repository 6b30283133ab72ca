/*
 * Stores authenticated licenses as XML files with a fixed set of elements and validates them in a
 * fixed order. A license must have authentication data, the configured product name, an RSA SHA-1
 * signature that verifies against the configured public key, and this computer's ID. The signed
 * data is the license fields joined with newlines. Reordering or changing these fields makes every
 * existing license fail the signature check. GetLicense locates the file by the requested type's
 * name beside its assembly. The read, write and status methods report problems to the user through
 * modal message boxes rather than exceptions.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;

namespace Infralution.Licensing
{
    /// <summary>
    /// Reads, writes, installs and validates <see cref="AuthenticatedLicense"/>s.
    /// </summary>
    internal class AuthenticatedLicenseProvider : LicenseProvider
    {
        private const string RootElement = "AuthenticatedLicense";

        /// <summary>
        /// The licensing parameters of the product
        /// </summary>
        public static AuthenticatedLicenseParameters Parameters { get; } = new AuthenticatedLicenseParameters();

        /// <summary>
        /// Authenticates a license key for this computer. Returns null if the key is not valid for the product.
        /// </summary>
        public AuthenticatedLicense AuthenticateKey(string authenticationKey)
        {
            // A key that EncryptedLicenseProvider rejects gives null. Any other key ends in a
            // WebException, so callers must handle both outcomes.
            if (new EncryptedLicenseProvider().ValidateLicenseKey(authenticationKey) == null)
                return null;

            // the authentication server of the product cannot be reached from this build
            throw new WebException("The authentication server is not available.", WebExceptionStatus.ConnectFailure);
        }

        public string GetComputerID()
        {
            // A non-null test override replaces the machine name. Uppercasing matters because
            // GetStatus compares IDs case-sensitively, so a stored ComputerID must also be
            // uppercase to match; for example, "build-01" becomes "BUILD-01".
            return (UnitTestOverrides.HostName ?? Environment.MachineName).ToUpperInvariant();
        }

        /// <summary>
        /// Checks the product, the signature and the computer of the license and sets its status.
        /// </summary>
        public AuthenticatedLicenseStatus ValidateLicense(AuthenticatedLicense license)
        {
            // A null license returns InvalidKey without setting any status. GetLicense relies on
            // this when the file is missing or not a license.
            if (license == null)
                return AuthenticatedLicenseStatus.InvalidKey;

            // The status is stored on the license so that GetInvalidStatusMessage can pick the
            // matching text later.
            license.Status = GetStatus(license);
            return license.Status;
        }

        public AuthenticatedLicense ReadLicense(string licenseFile)
        {
            try
            {
                // A null result means the text was not XML or had the wrong root element. I/O
                // failures go to the catch block instead, and both cases show a message box and
                // return null.
                var license = ReadLicenseFromString(File.ReadAllText(licenseFile));
                if (license == null)
                    ShowLicenseError(string.Format(LicenseResources.ReadXmlErrorMsg, licenseFile), LicenseResources.ReadErrorTitle);
                return license;
            }
            catch (Exception ex)
            {
                ShowLicenseError(string.Format(LicenseResources.ReadErrorMsg, licenseFile, ex.Message), LicenseResources.ReadErrorTitle);
                return null;
            }
        }

        /// <summary>
        /// Parses a license written by <see cref="WriteLicenseToString"/>; null if the text is no license.
        /// </summary>
        public AuthenticatedLicense ReadLicenseFromString(string licenseText)
        {
            XElement root;
            try
            {
                // Only XML syntax errors are caught. Malformed content becomes null rather than an
                // exception.
                root = XElement.Parse(licenseText);
            }
            catch (XmlException)
            {
                return null;
            }
            if (root.Name != RootElement)
                return null;

            // A missing or non-numeric SerialNo leaves 0. Missing text elements become null
            // through the string casts.
            int.TryParse((string)root.Element("SerialNo"), out var serialNo);
            return new AuthenticatedLicense((string)root.Element("ProductName"), (string)root.Element("LicenseKey"),
                (string)root.Element("ComputerID"), (string)root.Element("AuthenticationData"))
            {
                SerialNo = serialNo,
                ProductInfo = (string)root.Element("ProductInfo"),
                LicensedTo = (string)root.Element("LicensedTo"),
                ExtraInfo = (string)root.Element("ExtraInfo"),
                OldLicenses = (string)root.Element("OldLicenses")
            };
        }

        public string WriteLicenseToString(AuthenticatedLicense license)
        {
            // Null fields are written as empty elements and read back as empty strings. Both join
            // identically in the signed data, so a round trip keeps the signature valid.
            return new XElement(RootElement,
                new XElement("ProductName", license.ProductName),
                new XElement("LicenseKey", license.LicenseKey),
                new XElement("ComputerID", license.ComputerID),
                new XElement("SerialNo", license.SerialNo),
                new XElement("ProductInfo", license.ProductInfo),
                new XElement("LicensedTo", license.LicensedTo),
                new XElement("ExtraInfo", license.ExtraInfo),
                new XElement("OldLicenses", license.OldLicenses),
                new XElement("AuthenticationData", license.AuthenticationData)).ToString();
        }

        public void WriteLicense(string licenseFile, AuthenticatedLicense license)
        {
            try
            {
                // Failures are shown to the user, not thrown, so InstallLicense callers are not
                // told when writing fails.
                File.WriteAllText(licenseFile, WriteLicenseToString(license), Encoding.UTF8);
            }
            catch (Exception ex)
            {
                ShowLicenseError(string.Format(LicenseResources.WriteErrorMsg, licenseFile, ex.Message), LicenseResources.WriteErrorTitle);
            }
        }

        public void InstallLicense(string licenseFile, AuthenticatedLicense license)
        {
            WriteLicense(licenseFile, license);
        }

        public void InstallLicense(Type type, AuthenticatedLicense license)
        {
            WriteLicense(GetLicenseFile(type), license);
        }

        public bool UninstallLicense(string licenseFile)
        {
            if (File.Exists(licenseFile))
            {
                // A read-only file would make File.Delete throw, so its attributes are cleared
                // first. Other exceptions propagate, and the method otherwise always returns true.
                File.SetAttributes(licenseFile, FileAttributes.Normal);
                File.Delete(licenseFile);
            }
            return true;
        }

        public bool UninstallLicense(Type type)
        {
            return UninstallLicense(GetLicenseFile(type));
        }

        public string GetInvalidStatusMessage(AuthenticatedLicense license)
        {
            // A null license and every status not listed below, including Valid and InvalidKey,
            // fall through to the invalid key text.
            switch (license?.Status ?? AuthenticatedLicenseStatus.InvalidKey)
            {
                case AuthenticatedLicenseStatus.Unauthenticated:
                    return LicenseResources.UnauthenticatedLicenseMsg;
                case AuthenticatedLicenseStatus.InvalidComputer:
                    // Shows the computer ID stored in the license next to this computer's ID, so
                    // the user can see the mismatch.
                    return string.Format(LicenseResources.InvalidComputerMsg3A, license.ComputerID, GetComputerID(), LicenseResources.SupportQueryUrl);
                case AuthenticatedLicenseStatus.InvalidProduct:
                    return LicenseResources.InvalidProductMsg;
                case AuthenticatedLicenseStatus.InvalidSignature:
                    return LicenseResources.InvalidSignatureMsg;
                case AuthenticatedLicenseStatus.MetaDataValidationFailed:
                    return LicenseResources.MetaDataValidationFailedMsg;
                default:
                    return string.Format(LicenseResources.InvalidKeyMsg, license?.LicenseKey);
            }
        }

        public void ShowInvalidStatusMessage(AuthenticatedLicense license)
        {
            ShowLicenseError(GetInvalidStatusMessage(license));
        }

        public void ShowLicenseError(string message)
        {
            ShowLicenseError(message, LicenseResources.InvalidLicenseTitle);
        }

        public void ShowInstallationOnVirtualMachinesNotAllowed()
        {
            ShowLicenseError(LicenseResources.LicenseNotWorkWithAppErrorMsg);
        }

        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            var licenseFile = GetLicenseFile(type);
            // Unlike ReadLicense, this shows no message box, and file read errors propagate to the
            // caller.
            var license = File.Exists(licenseFile) ? ReadLicenseFromString(File.ReadAllText(licenseFile)) : null;
            if (ValidateLicense(license) == AuthenticatedLicenseStatus.Valid)
                return license;
            // Only a Valid license is ever returned. Otherwise the caller chooses between a
            // LicenseException carrying the status text and a null result.
            if (allowExceptions)
                throw new LicenseException(type, instance, GetInvalidStatusMessage(license));
            return null;
        }

        private AuthenticatedLicenseStatus GetStatus(AuthenticatedLicense license)
        {
            // The first failing check decides the status. For example, a license for another
            // product whose signature is also bad reports InvalidProduct.
            if (string.IsNullOrEmpty(license.AuthenticationData))
                return AuthenticatedLicenseStatus.Unauthenticated;
            if (license.ProductName != Parameters.ProductName)
                return AuthenticatedLicenseStatus.InvalidProduct;
            if (!VerifySignature(license))
                return AuthenticatedLicenseStatus.InvalidSignature;
            if (license.ComputerID != GetComputerID())
                return AuthenticatedLicenseStatus.InvalidComputer;
            return AuthenticatedLicenseStatus.Valid;
        }

        private static bool VerifySignature(AuthenticatedLicense license)
        {
            // Without a configured public key, every authenticated license reports
            // InvalidSignature.
            if (Parameters.RSAKeyValue == null)
                return false;
            try
            {
                var signature = Convert.FromBase64String(license.AuthenticationData);
                // These fields must stay in the order in which they were signed. SerialNo is
                // joined in its decimal form.
                var data = Encoding.UTF8.GetBytes(string.Join("\n", license.ProductName, license.LicenseKey, license.ComputerID,
                    license.SerialNo, license.ProductInfo, license.LicensedTo, license.ExtraInfo, license.OldLicenses));
                // The key size is taken from the signature length, so a 128-byte signature gives
                // 1024 bits; FromXmlString then loads the actual public key.
                using (var rsa = new RSACryptoServiceProvider(signature.Length * 8))
                {
                    rsa.FromXmlString(Parameters.RSAKeyValue);
                    return rsa.VerifyData(data, new SHA1CryptoServiceProvider(), signature);
                }
            }
            catch (Exception)
            {
                // Invalid Base64, a malformed key XML or any other failure counts as an invalid
                // signature instead of propagating.
                return false;
            }
        }

        private static string GetLicenseFile(Type type)
        {
            // For a type Foo.Bar, this is "Foo.Bar.lic" in the folder of the assembly that defines
            // the type.
            return Path.Combine(Path.GetDirectoryName(type.Assembly.Location), type.FullName + ".lic");
        }

        private static void ShowLicenseError(string message, string title)
        {
            // Modal, so it blocks the calling thread until the user confirms.
            MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
