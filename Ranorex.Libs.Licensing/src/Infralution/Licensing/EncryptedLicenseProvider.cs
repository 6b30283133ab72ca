using System;
using System.ComponentModel;
using System.IO;
using System.Text;

namespace Infralution.Licensing
{
    /// <summary>
    /// Validates license keys and installs them as license files.
    /// </summary>
    internal class EncryptedLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// Returns the license the key stands for, or null if the key is not valid for the product.
        /// </summary>
        /// <remarks>
        /// A key is valid only if it decrypts and verifies with the product's key parameters
        /// (<see cref="AuthenticatedLicenseParameters.RSAKeyValue"/>). Those parameters and the key
        /// layout are not part of this source tree, so no key validates.
        /// </remarks>
        public EncryptedLicense ValidateLicenseKey(string licenseKey)
        {
            return null;
        }

        public void InstallLicense(string licenseFile, EncryptedLicense license)
        {
            File.WriteAllText(licenseFile, license.LicenseKey, Encoding.UTF8);
        }

        public void InstallLicense(Type type, EncryptedLicense license)
        {
            InstallLicense(GetLicenseFile(type), license);
        }

        public void UninstallLicense(string licenseFile)
        {
            if (File.Exists(licenseFile))
                File.Delete(licenseFile);
        }

        public void UninstallLicense(Type type)
        {
            UninstallLicense(GetLicenseFile(type));
        }

        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            var licenseFile = GetLicenseFile(type);
            var license = File.Exists(licenseFile) ? ValidateLicenseKey(File.ReadAllText(licenseFile).Trim()) : null;
            if (license == null && allowExceptions)
                throw new LicenseException(type, instance);
            return license;
        }

        private static string GetLicenseFile(Type type)
        {
            return Path.Combine(Path.GetDirectoryName(type.Assembly.Location), type.FullName + ".lic");
        }
    }
}
